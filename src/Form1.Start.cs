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

        private async void BtnStart_Click(object sender, EventArgs e)
        {
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(8932), ShortCheck.Checked ? Strings.Get(4142) : Strings.Get(6324), PendingText);
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(8956), AutoCheck.Checked ? Strings.Get(4142) : Strings.Get(6324), PendingText);
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(9148), IntervalBox.Value.ToString(), PendingText);
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(8972), AmountBox.Text, PendingText);
            DepthLimit = 50;

            if (WatchList != null)
                WatchList.Clear();

            if (OrdersGrid.Rows.Count <= 0)
            {
                Savelog(Strings.Get(9164), Color.Red);
                return;
            }

            string symbol = "";
            for (int limit = 0; limit < OrdersGrid.Rows.Count; limit++)
            {
                if (OrdersGrid[0, limit].Value == null)
                    continue;

                if (WatchList.Contains(OrdersGrid[0, limit].Value.ToString()))
                {
                    Savelog(Strings.Get(9354) + OrdersGrid[0, limit].Value.ToString() + Strings.Get(9428), Color.Red);
                    return;
                }

                WatchList.Add(OrdersGrid[0, limit].Value.ToString());
                int bookCount = await Binance.SetLeverageFutures(OrdersGrid[0, limit].Value.ToString(), 50);
                if (bookCount <= 0)
                {
                    Savelog(Strings.Get(9252) + OrdersGrid[0, limit].Value.ToString() + Strings.Get(9276) + Binance.ErrorString + Strings.Get(1238), Color.Red);
                    return;
                }

                symbol = symbol + OrdersGrid[0, limit].Value.ToString() + Strings.Get(9460);
            }
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(8988), symbol, PendingText);

            if (ExcludedSymbols != null)
                ExcludedSymbols.Clear();

            if (PositionsGrid.Rows.Count <= 0)
            {
                Savelog(Strings.Get(9466), Color.Red);
                return;
            }

            string endpoint = "";
            for (int pageSize = 0; pageSize < PositionsGrid.Rows.Count; pageSize++)
            {
                if (PositionsGrid[0, pageSize].Value == null)
                    continue;

                if (ExcludedSymbols.Contains(PositionsGrid[0, pageSize].Value.ToString()))
                {
                    Savelog(Strings.Get(9354) + PositionsGrid[0, pageSize].Value.ToString() + Strings.Get(9554), Color.Red);
                    return;
                }

                int pageIndex = await Binance.SetLeverageFutures(PositionsGrid[0, pageSize].Value.ToString(), 50);
                if (pageIndex <= 0)
                {
                    Savelog(Strings.Get(9252) + PositionsGrid[0, pageSize].Value.ToString() + Strings.Get(9276) + Binance.ErrorString + Strings.Get(1238), Color.Red);
                    return;
                }

                ExcludedSymbols.Add(PositionsGrid[0, pageSize].Value.ToString());
                endpoint = endpoint + PositionsGrid[0, pageSize].Value.ToString() + Strings.Get(9460);
            }
            Win32.WritePrivateProfileString(Strings.Get(8918), Strings.Get(9130), endpoint, PendingText);

            if (WatchList == null || WatchList.Count <= 0)
            {
                Savelog(Strings.Get(9586), Color.Red);
                return;
            }

            if (ExcludedSymbols == null || ExcludedSymbols.Count <= 0)
            {
                Savelog(Strings.Get(9708), Color.Red);
                return;
            }

            TotalValue = 100d;
            Attempts = 1;
            MinPrice = 1.25;
            MaxPrice = 0.75;
            Precision = 0;
            TargetPrice = 0d;
            PeriodCount = (int)IntervalBox.Value;
            StopPrice = 0d;
            SelectedSymbol = AmountBox.Text;
            AutoTrade = ShortCheck.Checked;
            ShowDetails = false;
            UseMargin = false;
            AllowShort = AutoCheck.Checked;

            if (WatchList.Count > 3 || ExcludedSymbols.Count > 3)
            {
                MessageBox.Show(Strings.Get(9830));
                return;
            }

            OrderBooks = await Binance.GetBookFut();
            if (OrderBooks == null || OrderBooks.Count <= 0)
            {
                Savelog(Strings.Get(9978) + Binance.ErrorString + Strings.Get(1238), Color.Red);
                return;
            }

            if (BookGrid.RowCount > 0)
                BookGrid.Rows.Clear();

            if (BalanceBySymbol != null)
                BalanceBySymbol.Clear();

            if (QuantityBySymbol != null)
                QuantityBySymbol.Clear();

            int loopIndex = 0;
            for (int stepState = 0; stepState < OrderBooks.Count; stepState++)
            {
                if (!WatchList.Contains(OrderBooks[stepState].Symbol) && !ExcludedSymbols.Contains(OrderBooks[stepState].Symbol))
                    continue;

                BalanceBySymbol.Add(OrderBooks[stepState].Symbol, OrderBooks[stepState].AskPrice);
                QuantityBySymbol.Add(OrderBooks[stepState].Symbol, OrderBooks[stepState].BidPrice);
                loopIndex = BookGrid.Rows.Add();
                BookGrid.Rows[loopIndex].Cells[0].Value = OrderBooks[stepState].Symbol;
                BookGrid.Rows[loopIndex].Cells[1].Value = OrderBooks[stepState].BidPrice.ToString(Strings.Get(1166) + new string('#', 339));
                BookGrid.Rows[loopIndex].Cells[2].Value = OrderBooks[stepState].AskPrice.ToString(Strings.Get(1166) + new string('#', 339));
            }

            ErrorCount = 0;
            Balance = 0d;

            if (IsBusy)
                MessageBox.Show(Strings.Get(10036));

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
            IsRunning = false;
            RefreshTimer.Start();
            StartTradingThread(null, EventArgs.Empty);
            Savelog(Strings.Get(10118), Color.Black);

            if (AllowShort)
            {
                SavedText = Application.StartupPath + Strings.Get(604) + SelectedSymbol + Strings.Get(10150);
                PollTimer.Interval = PeriodCount * 1000;
                IsConnected = false;
                PollTimer.Start();
                Savelog(Strings.Get(10162) + SavedText + Strings.Get(1238), Color.Black);
            }
        }

        #endregion

        #endregion
    }
}
