/*
 * Starts a two-basket futures trading run when the start button is clicked. It saves the form
 * settings to an INI file and reads symbols from two grids into FirstBasket and SecondBasket,
 * setting leverage for each symbol. It then sets fixed run parameters, fetches futures order books
 * and fills BookGrid plus the bid and ask lookups for basket symbols only. Finally it locks the
 * form and starts the refresh timer and the trading routine, plus the poll timer when quotes are
 * enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Strings = BasketTrader.StringTable.StringResolver;

namespace BasketTrader
{
    public partial class Form1 : Form
    {
        #region Event

        #region Button Click

        /// <summary>
        /// Any failed check logs a red message and returns, leaving the form unlocked. Steps that
        /// already ran stay done: settings written, leverage set, symbols added to the baskets.
        /// </summary>
        private async void BtnStart_Click(object sender, EventArgs e)
        {
            // The settings are written before any validation, so they are saved even when the
            // start is refused.
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(8932), ShortCheck.Checked ? Strings.Get(4142) : Strings.Get(6324), IniFilePath);
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(8956), AutoCheck.Checked ? Strings.Get(4142) : Strings.Get(6324), IniFilePath);
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(9148), IntervalBox.Value.ToString(), IniFilePath);
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(8972), AmountBox.Text, IniFilePath);
            DepthLimit = 50;

            if (FirstBasket != null)
                FirstBasket.Clear();

            if (OrdersGrid.Rows.Count <= 0)
            {
                Savelog(Strings.Get(9164), Color.Red);
                return;
            }

            string firstSymbols = "";
            // Rows whose first cell is null are skipped. For every other row the first cell is the
            // symbol.
            for (int row = 0; row < OrdersGrid.Rows.Count; row++)
            {
                if (OrdersGrid[0, row].Value == null)
                    continue;

                // A repeated symbol stops the whole start. For rows A, B, A, the third row logs
                // and returns, and FirstBasket holds {A, B}.
                if (FirstBasket.Contains(OrdersGrid[0, row].Value.ToString()))
                {
                    Savelog(Strings.Get(9354) + OrdersGrid[0, row].Value.ToString() + Strings.Get(9428), Color.Red);
                    return;
                }

                FirstBasket.Add(OrdersGrid[0, row].Value.ToString());
                // The symbol is already in FirstBasket at this point, so a symbol whose leverage
                // call fails stays in the basket. A result of zero or less counts as failure, and
                // the error comes from Binance.ErrorString.
                int leverage = await Binance.SetLeverageFutures(OrdersGrid[0, row].Value.ToString(), 50);
                if (leverage <= 0)
                {
                    Savelog(Strings.Get(9252) + OrdersGrid[0, row].Value.ToString() + Strings.Get(9276) + Binance.ErrorString + Strings.Get(1238), Color.Red);
                    return;
                }

                // Every symbol is followed by the separator, including the last. For A and B this
                // gives A, separator, B, separator.
                firstSymbols = firstSymbols + OrdersGrid[0, row].Value.ToString() + Strings.Get(9460);
            }
            // This is only reached when every row passed, so the INI never holds a partial list.
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(8988), firstSymbols, IniFilePath);

            if (SecondBasket != null)
                SecondBasket.Clear();

            if (PositionsGrid.Rows.Count <= 0)
            {
                Savelog(Strings.Get(9466), Color.Red);
                return;
            }

            string secondSymbols = "";
            for (int row = 0; row < PositionsGrid.Rows.Count; row++)
            {
                if (PositionsGrid[0, row].Value == null)
                    continue;

                if (SecondBasket.Contains(PositionsGrid[0, row].Value.ToString()))
                {
                    Savelog(Strings.Get(9354) + PositionsGrid[0, row].Value.ToString() + Strings.Get(9554), Color.Red);
                    return;
                }

                // Unlike the first loop, this symbol is added only after leverage succeeds.
                int leverage = await Binance.SetLeverageFutures(PositionsGrid[0, row].Value.ToString(), 50);
                if (leverage <= 0)
                {
                    Savelog(Strings.Get(9252) + PositionsGrid[0, row].Value.ToString() + Strings.Get(9276) + Binance.ErrorString + Strings.Get(1238), Color.Red);
                    return;
                }

                SecondBasket.Add(PositionsGrid[0, row].Value.ToString());
                secondSymbols = secondSymbols + PositionsGrid[0, row].Value.ToString() + Strings.Get(9460);
            }
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(9130), secondSymbols, IniFilePath);

            // The baskets can still be empty here if every row had a blank first cell.
            if (FirstBasket == null || FirstBasket.Count <= 0)
            {
                Savelog(Strings.Get(9586), Color.Red);
                return;
            }

            if (SecondBasket == null || SecondBasket.Count <= 0)
            {
                Savelog(Strings.Get(9708), Color.Red);
                return;
            }

            // These run parameters are fixed values. The interval, file name and both check states
            // come from the controls.
            TotalValue = 100d;
            Attempts = 1;
            TakeProfitPercent = 1.25;
            StopLossPercent = 0.75;
            Entries = 0;
            EntrySpread = 0d;
            QuotesPeriod = (int)IntervalBox.Value;
            StopSpread = 0d;
            QuotesFileName = AmountBox.Text;
            AutoTrade = ShortCheck.Checked;
            ShowDetails = false;
            UseMargin = false;
            QuotesEnabled = AutoCheck.Checked;

            // More than three symbols in either basket is refused with a message box. Leverage has
            // already been set by this point.
            if (FirstBasket.Count > 3 || SecondBasket.Count > 3)
            {
                MessageBox.Show(Strings.Get(9830));
                return;
            }

            // A null or empty book list aborts the start before any grid or lookup is touched.
            OrderBooks = await Binance.GetBookFut();
            if (OrderBooks == null || OrderBooks.Count <= 0)
            {
                Savelog(Strings.Get(9978) + Binance.ErrorString + Strings.Get(1238), Color.Red);
                return;
            }

            if (BookGrid.RowCount > 0)
                BookGrid.Rows.Clear();

            if (AskBySymbol != null)
                AskBySymbol.Clear();

            if (BidBySymbol != null)
                BidBySymbol.Clear();

            int bookRow = 0;
            // Only books for symbols in either basket are kept. Each one gets an entry in
            // AskBySymbol and BidBySymbol and a BookGrid row holding the symbol, bid and ask.
            for (int i = 0; i < OrderBooks.Count; i++)
            {
                if (!FirstBasket.Contains(OrderBooks[i].Symbol) && !SecondBasket.Contains(OrderBooks[i].Symbol))
                    continue;

                AskBySymbol.Add(OrderBooks[i].Symbol, OrderBooks[i].AskPrice);
                BidBySymbol.Add(OrderBooks[i].Symbol, OrderBooks[i].BidPrice);
                bookRow = BookGrid.Rows.Add();
                BookGrid.Rows[bookRow].Cells[0].Value = OrderBooks[i].Symbol;
                BookGrid.Rows[bookRow].Cells[1].Value = OrderBooks[i].BidPrice.ToString(Strings.Get(1166) + new string('#', 339));
                BookGrid.Rows[bookRow].Cells[2].Value = OrderBooks[i].AskPrice.ToString(Strings.Get(1166) + new string('#', 339));
            }

            // The error count and spread are reset so the new run starts from zero.
            ErrorCount = 0;
            Spread = 0d;

            // This message only informs the user and does not stop the start.
            if (IsBusy)
                MessageBox.Show(Strings.Get(10036));

            // Editing controls are disabled for the run, and ClearButton is the one control left
            // enabled.
            OrdersGrid.Enabled = false;
            PositionsGrid.Enabled = false;
            AmountBox.Enabled = false;
            ShortCheck.Enabled = false;
            AutoCheck.Enabled = false;
            SymbolLabel.Enabled = false;
            MarketLabel.Enabled = false;
            StatusLabel.Enabled = false;
            TotalLabel.Enabled = false;
            QuantityLabel.Enabled = false;
            PriceLabel.Enabled = false;
            BalanceLabel.Enabled = false;
            AmountLabel.Enabled = false;
            IntervalLabel.Enabled = false;
            RefreshButton.Enabled = false;
            StopButton.Enabled = false;
            StartButton.Enabled = false;
            ClearButton.Enabled = true;
            ControlGroup.Enabled = false;
            EquityLabel.Enabled = false;
            UpdatedLabel.Enabled = false;
            DepthLabel.Enabled = false;
            SpreadLabel.Enabled = false;
            VolumeLabel.Enabled = false;
            LowLabel.Enabled = false;
            HighLabel.Enabled = false;
            IndicatorLabel.Enabled = false;
            PnlLabel.Enabled = false;
            MarginLabel.Enabled = false;
            IntervalBox.Enabled = false;
            // IsRunning is cleared before the timer and trading routine start. The routine is
            // called directly with a null sender.
            IsRunning = false;
            RefreshTimer.Start();
            StartTradingThread(null, EventArgs.Empty);
            Savelog(Strings.Get(10118), Color.Black);

            if (QuotesEnabled)
            {
                // The quotes file path is the startup folder, a resolved separator, QuotesFileName
                // and a resolved suffix. The interval is given in seconds and converted to
                // milliseconds, so 5 becomes 5000.
                QuotesFilePath = Application.StartupPath + Strings.Get(604) + QuotesFileName + Strings.Get(10150);
                PollTimer.Interval = QuotesPeriod * 1000;
                IsConnected = false;
                PollTimer.Start();
                Savelog(Strings.Get(10162) + QuotesFilePath + Strings.Get(1238), Color.Black);
            }
        }

        #endregion

        #endregion
    }
}
