/*
 * Loads stored settings from an ini file into the form, builds the grids and keeps them updated
 * while trading runs. The load handler sets the file paths and fills the key, secret and symbol
 * boxes. It also adds ten labelled rows to TradesGrid, and AddStatus later writes into those rows
 * by index. Starting launches one background Trading thread, guarded by IsRunning. AddQuotes
 * rebuilds BookGrid and the shared AskBySymbol and BidBySymbol maps from OrderBooks. AddQuotes and
 * AddStatus may be called from any thread and pass the work to the UI thread.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using System.Drawing;

namespace BasketTrader
{
    public partial class Form1 : Form
    {
        private void LoadSettingsIntoGrid(object sender, EventArgs e)
        {
            IniFilePath = Application.StartupPath + "\\url.ini";
            StatusFilePath = Application.StartupPath + StringTable.StringResolver.Get(582);

            // The log name comes from today's date without zero padding, so day 5 of month 3 gives
            // "5-3-" plus the year and ".txt".
            LogFilePath = Application.StartupPath + "\\bin" + "\\config" + "\\" + DateTime.Today.Day + "-" + DateTime.Today.Month + "-" + DateTime.Today.Year + ".txt";

            if (!Directory.Exists(Application.StartupPath + "\\bin" + "\\config"))
                Directory.CreateDirectory(Application.StartupPath + "\\bin" + "\\config");
            if (!Directory.Exists(Application.StartupPath + "\\" + "config"))
                Directory.CreateDirectory(Application.StartupPath + "\\" + "config");

            // One 255-character buffer is reused for each read; a missing key yields the empty
            // default.
            StringBuilder temp = new StringBuilder(255);

            Win32.GetPrivateProfileString("Configuration", StringTable.StringResolver.Get(646), "", temp, 255, IniFilePath);
            // The secret and key are stored encrypted and are decrypted before display, while the
            // symbol is read as plain text.
            ApiSecretBox.Text = Security.Decrypt(temp.ToString(), "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER", 2, "SHA1", 256);

            Win32.GetPrivateProfileString("Configuration", StringTable.StringResolver.Get(730), "", temp, 255, IniFilePath);
            ApiKeyBox.Text = Security.Decrypt(temp.ToString(), "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER", 2, "SHA1", 256);

            Win32.GetPrivateProfileString("Configuration", StringTable.StringResolver.Get(746), "", temp, 255, IniFilePath);
            SymbolBox.Text = temp.ToString();

            // Each id adds one row whose first cell holds the resolved label, so TradesGrid ends
            // with rows 0 to 9 for AddStatus to fill.
            int[] rowLabels = { 764, 800, 840, 880, 912, 944, 992, 1030, 1072, 1100 };

            foreach (int label in rowLabels)
            {
                int index = TradesGrid.Rows.Add();

                TradesGrid.Rows[index].Cells[0].Value = StringTable.StringResolver.Get(label);
            }
        }

        private void StartTradingThread(object sender, EventArgs e)
        {
            // The flag stops repeated clicks from starting a second Trading thread; nothing in
            // this handler clears it.
            if (!IsRunning)
            {
                IsRunning = true;

                Thread tradingThread = new Thread(new ThreadStart(Trading));

                tradingThread.Start();
            }
        }

        private void OnClearClick(object sender, EventArgs e)
        {
            if (PollTimer.Enabled)
                PollTimer.Stop();
            RefreshTimer.Stop();

            Thread.Sleep(2500);

            if (BookGrid.RowCount > 0)
                BookGrid.Rows.Clear();

            if (TradesGrid.RowCount > 0)
            {
                // Only the status column is blanked, so the labels in column 0 and the row indices
                // used by AddStatus remain.
                for (int i = 0; i < TradesGrid.RowCount; i++)
                    TradesGrid.Rows[i].Cells[1].Value = "";
            }

            Savelog(StringTable.StringResolver.Get(1132), Color.Black);

            OrdersGrid.Enabled = true;
            PositionsGrid.Enabled = true;
            AmountBox.Enabled = true;
            ShortCheck.Enabled = true;
            AutoCheck.Enabled = true;
            SymbolLabel.Enabled = true;
            MarketLabel.Enabled = true;
            StatusLabel.Enabled = true;
            TotalLabel.Enabled = true;
            QuantityLabel.Enabled = true;
            PriceLabel.Enabled = true;
            BalanceLabel.Enabled = true;
            AmountLabel.Enabled = true;
            IntervalLabel.Enabled = true;
            RefreshButton.Enabled = true;
            StopButton.Enabled = true;
            StartButton.Enabled = true;
            // Every listed control is enabled again except ClearButton, which is switched off.
            ClearButton.Enabled = false;
            ControlGroup.Enabled = true;
            EquityLabel.Enabled = true;
            UpdatedLabel.Enabled = true;
            DepthLabel.Enabled = true;
            SpreadLabel.Enabled = true;
            VolumeLabel.Enabled = true;
            LowLabel.Enabled = true;
            HighLabel.Enabled = true;
            IndicatorLabel.Enabled = true;
            PnlLabel.Enabled = true;
            MarginLabel.Enabled = true;
            IntervalBox.Enabled = true;
        }

        public void AddQuotes()
        {
            // Invoke runs AddQuotes again on the UI thread and waits for it; the return keeps this
            // call from also touching the grid.
            if (InvokeRequired)
            {
                Invoke(new AddQuotesDelegate(AddQuotes));
                return;
            }

            BookGrid.Rows.Clear();

            // The price maps are emptied so they hold only the quotes from this pass.
            if (AskBySymbol != null)
                AskBySymbol.Clear();

            if (BidBySymbol != null)
                BidBySymbol.Clear();

            for (int i = 0; i < OrderBooks.Count; i++)
            {
                var quote = OrderBooks[i];

                // Quotes for symbols in neither basket are skipped.
                if (!FirstBasket.Contains(quote.Symbol) && !SecondBasket.Contains(quote.Symbol))
                    continue;

                AskBySymbol.Add(quote.Symbol, quote.AskPrice);
                BidBySymbol.Add(quote.Symbol, quote.BidPrice);

                // In a .NET custom format each '#' shows a digit only when it is significant, so
                // trailing zeros are dropped.
                string format = StringTable.StringResolver.Get(1166) + new string('#', 339);

                int row = BookGrid.Rows.Add();

                // Columns are symbol, bid, ask.
                BookGrid.Rows[row].Cells[0].Value = quote.Symbol;
                BookGrid.Rows[row].Cells[1].Value = quote.BidPrice.ToString(format);
                BookGrid.Rows[row].Cells[2].Value = quote.AskPrice.ToString(format);
            }
        }

        private delegate void AddQuotesDelegate();

        private delegate void AddStatusDelegate(int index, string data);

        /// <summary>
        /// Writes data into the status column of TradesGrid row index, which must be an existing
        /// row such as 0 to 9 from the load handler; off the UI thread it calls itself through
        /// Invoke and waits.
        /// </summary>
        public void AddStatus(int index, string data)
        {
            if (InvokeRequired)
                Invoke(new AddStatusDelegate(AddStatus), new object[] { index, data });
            else
                TradesGrid.Rows[index].Cells[1].Value = data;
        }
    }
}
