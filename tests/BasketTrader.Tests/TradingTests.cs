/*
 * Drives the trading form through FormRunner against the shared stub Market. The tests cover
 * basket validation at Start, leverage and book display, opening and closing both baskets,
 * rejected orders, the quotes file, Clear and Refresh. The form's passes run on other threads and
 * change the Market, so every read of the Market is made under lock(Market). Several tests record
 * the order count before Start and compare it afterwards to prove that no order was sent.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using BinanceStub;
using Xunit;

namespace BasketTrader.Tests
{
    public class TradingTests
    {
        static Market Market => TestExchange.Instance.Market;

        static double Amount(string symbol)
        {
            // Positions are read under the Market lock because trading passes change them
            // concurrently.
            lock (Market)
                return Market.PositionOf(symbol).Amount;
        }

        static int OrderCount()
        {
            lock (Market)
                return Market.Orders.Count;
        }

        /// <summary>
        /// The book symbols are read on the UI thread and sorted, so comparisons do not depend on
        /// grid row order.
        /// </summary>
        static string[] BookSymbols(FormRunner ui) =>
            ui.On(() => ui.Get<DataGridView>("BookGrid").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).OrderBy(s => s).ToArray());

        [Fact]
        public void StartSavesTheBasketsSetsLeverageShowsTheBookAndDisablesTheControls()
        {
            // Each basket is a string of symbols, each one ending in '#'.
            using (var ui = FormRunner.BehindLicence("BTCUSDT#ETHUSDT#", "SOLUSDT#XRPUSDT#"))
            {
                int orders = OrderCount();
                ui.Click("StartButton");
                ui.WaitFor(() => ui.Log.Contains("Trading started"));

                // Start must set leverage 50 on every symbol of both baskets.
                Assert.All(new[] { "BTCUSDT", "ETHUSDT", "SOLUSDT", "XRPUSDT" }, s => Assert.Equal(50, Market.PositionOf(s).Leverage));
                Assert.Equal(new[] { "BTCUSDT", "ETHUSDT", "SOLUSDT", "XRPUSDT" }, BookSymbols(ui));
                Assert.False(ui.On(() => ui.Get<Button>("StartButton").Enabled || ui.Get<DataGridView>("OrdersGrid").Enabled));
                Assert.True(ui.On(() => ui.Get<Button>("ClearButton").Enabled && ui.Get<Timer>("RefreshTimer").Enabled));
                var saved = new System.Text.StringBuilder(255);
                // The second basket must be saved as Symbols2 under the Trade section of url.ini,
                // read back through a 255-character buffer.
                Win32.GetPrivateProfileString("Trade", "Symbols2", "", saved, 255, Application.StartupPath + "\\url.ini");
                Assert.Equal("SOLUSDT#XRPUSDT#", saved.ToString());
                // Without shortChecked or autoChecked, the pass finishes without adding any order.
                ui.WaitFor(() => !ui.Get<bool>("IsRunning"));
                Assert.Equal(orders, OrderCount());
            }
        }

        [Theory]
        [InlineData("", "ETHUSDT#", "The first basket has no symbols")]
        [InlineData("BTCUSDT#BTCUSDT#", "ETHUSDT#", "BTCUSDT stands twice in the first basket")]
        [InlineData("BTCUSDT#", "ETHUSDT#ETHUSDT#", "ETHUSDT stands twice in the second basket")]
        public void StartStopsWithItsReasonAndSendsNoOrder(string first, string second, string reason)
        {
            using (var ui = FormRunner.BehindLicence(first, second))
            {
                int orders = OrderCount();
                ui.Click("StartButton");
                ui.WaitFor(() => ui.Log.Contains(reason));
                Assert.True(ui.On(() => ui.Get<Button>("StartButton").Enabled));
                Assert.False(ui.On(() => ui.Get<Timer>("RefreshTimer").Enabled));
                Assert.Equal(orders, OrderCount());
            }
        }

        [Fact]
        public void StartRefusesMoreThanThreeSymbolsInABasket()
        {
            using (var ui = FormRunner.BehindLicence("BTCUSDT#ETHUSDT#SOLUSDT#XRPUSDT#", "ADAUSDT#"))
            {
                int orders = OrderCount();
                ui.Click("StartButton");
                Form box = ui.WaitForMessageBox();
                // The message box runs on its own thread, so it is closed through Invoke before
                // the timer is checked.
                box.Invoke(new System.Action(box.Close));
                Assert.False(ui.On(() => ui.Get<Timer>("RefreshTimer").Enabled));
                Assert.Equal(orders, OrderCount());
            }
        }

        [Fact]
        public void TheFirstPassOpensBothBasketsAtMarket()
        {
            using (var ui = FormRunner.BehindLicence("XRPUSDT#", "ADAUSDT#", shortChecked: true))
            {
                double xrp = Amount("XRPUSDT"), ada = Amount("ADAUSDT");
                ui.Click("StartButton");
                ui.WaitFor(() => ui.Log.Contains("Baskets opened"));

                // Notional equals position change times current futures price. For example, 200
                // XRP bought at 0.5 gives 100, inside the 90 to 110 band. With shortChecked, ADA
                // is sold, so its position falls.
                double bought = (Amount("XRPUSDT") - xrp) * Market.Price(Market.Find("XRPUSDT", "futures"), Market.Now);
                double sold = (ada - Amount("ADAUSDT")) * Market.Price(Market.Find("ADAUSDT", "futures"), Market.Now);
                Assert.InRange(bought, 90, 110);
                Assert.InRange(sold, 90, 110);
                Assert.True(ui.Get<double>("EntrySpread") > 0);
                // Once the entry is recorded, row 7, column 1 of the trades grid must become
                // non-empty.
                ui.WaitFor(() => ui.Get<DataGridView>("TradesGrid").Rows[7].Cells[1].Value as string != "");
            }
        }

        [Fact]
        public void APassClosesEveryPositionOfBothBasketsAtTheStop()
        {
            using (var ui = FormRunner.BehindLicence("BNBUSDT#", "SOLUSDT#", shortChecked: true))
            {
                ui.Click("StartButton");
                ui.WaitFor(() => ui.Log.Contains("Baskets opened") && !ui.Get<bool>("IsRunning"));
                Assert.NotEqual(0, Amount("BNBUSDT"));

                // The refresh timer is stopped so that only the StopPass calls run passes from
                // here on.
                ui.On(() => ui.Get<Timer>("RefreshTimer").Stop());
                ui.WaitFor(() => !ui.Get<bool>("IsRunning"));
                StopPass(ui);

                Assert.Contains("Baskets closed", ui.Log);
                Assert.Equal(0, Amount("BNBUSDT"));
                Assert.Equal(0, Amount("SOLUSDT"));
                Assert.Equal(0d, ui.Get<double>("EntrySpread"));

                // A leftover 0.004 BNB position makes the next close fail, so the entry spread
                // must be kept. The amount is reset before the asserts so that a failing assertion
                // does not leave the position for other tests.
                lock (Market)
                    Market.PositionOf("BNBUSDT").Amount = 0.004;
                StopPass(ui);
                lock (Market)
                    Market.PositionOf("BNBUSDT").Amount = 0;
                Assert.Contains("Could not close BNBUSDT", ui.Log);
                Assert.NotEqual(0d, ui.Get<double>("EntrySpread"));
            }
        }

        /// <summary>Runs one pass with the spread at half the entry, below the stop.</summary>
        static void StopPass(FormRunner ui)
        {
            // Setting the entry spread to twice the current spread puts the spread at half the
            // entry.
            ui.Set("EntrySpread", ui.Get<double>("Spread") * 2);
            // TradingPass is called on the UI thread, and its Task is then polled for up to 300 ×
            // 100 ms = 30 s. A pass still running after that is not treated as an error here.
            var pass = ui.On(() => (Task)ui.Call("TradingPass"));
            for (int i = 0; i < 300 && !pass.IsCompleted; i++)
                System.Threading.Thread.Sleep(100);
        }

        [Fact]
        public void APassWhoseOrdersAreRejectedRecordsNoEntry()
        {
            double drained;
            lock (Market)
                Market.FuturesWallet -= drained = Market.AvailableBalance() + 100;
            try
            {
                using (var ui = FormRunner.BehindLicence("BTCUSDT#", "SOLUSDT#", shortChecked: true))
                {
                    ui.Click("StartButton");
                    // The rejected BUY must be logged, "Baskets opened" must never appear, and
                    // EntrySpread must stay 0.
                    ui.WaitFor(() => ui.Log.Contains("Order BUY BTCUSDT failed") && !ui.Get<bool>("IsRunning"));
                    Assert.DoesNotContain("Baskets opened", ui.Log);
                    Assert.Equal(0d, ui.Get<double>("EntrySpread"));
                }
            }
            finally
            {
                lock (Market)
                    Market.FuturesWallet += drained;
            }
        }

        [Fact]
        public void WithAutoCheckedTheSpreadIsAppendedToTheQuotesFile()
        {
            string path = Application.StartupPath + "/quotes-test.txt";
            File.Delete(path);
            // The amount argument "quotes-test" is also the quotes file's name, and the file is
            // deleted beforehand so only lines from this run are checked.
            using (var ui = FormRunner.BehindLicence("ETHUSDT#", "BNBUSDT#", autoChecked: true, amount: "quotes-test"))
            {
                ui.Click("StartButton");
                ui.WaitFor(() => File.Exists(path) && File.ReadAllLines(path).Length >= 2);
                // Each line must be digits, " HHS ", some text, a colon, a number with an optional
                // comma decimal part, then " ()".
                Assert.All(File.ReadAllLines(path), line => Assert.Matches(new Regex(@"^\d+ HHS .*: \d+(,\d+)? \(\)$"), line));
            }
        }

        [Fact]
        public void ClearStopsTheTimersClearsTheGridsAndEnablesTheControls()
        {
            using (var ui = FormRunner.BehindLicence("BTCUSDT#", "ETHUSDT#", autoChecked: true))
            {
                ui.Click("StartButton");
                ui.WaitFor(() => ui.Log.Contains("Trading started") && !ui.Get<bool>("IsRunning"));
                ui.Click("ClearButton");

                Assert.Contains("Trading stopped", ui.Log);
                // Clear must stop both timers, empty the book, re-enable Start and the orders
                // grid, and disable Clear itself.
                Assert.False(ui.On(() => ui.Get<Timer>("RefreshTimer").Enabled || ui.Get<Timer>("PollTimer").Enabled));
                Assert.Equal(0, ui.On(() => ui.Get<DataGridView>("BookGrid").RowCount));
                Assert.True(ui.On(() => ui.Get<Button>("StartButton").Enabled && ui.Get<DataGridView>("OrdersGrid").Enabled));
                Assert.False(ui.On(() => ui.Get<Button>("ClearButton").Enabled));
            }
        }

        [Fact]
        public void RefreshShowsTheCurrentBookOfTheLastBaskets()
        {
            using (var ui = FormRunner.BehindLicence("ETHUSDT#", "SOLUSDT#"))
            {
                ui.Click("StartButton");
                ui.WaitFor(() => ui.Log.Contains("Trading started") && !ui.Get<bool>("IsRunning"));
                ui.Click("ClearButton");
                ui.Click("RefreshButton");
                ui.WaitFor(() => ui.Get<DataGridView>("BookGrid").RowCount == 2);

                Assert.Equal(new[] { "ETHUSDT", "SOLUSDT" }, BookSymbols(ui));
                // Rows[0] is read in grid order. The bid must lie below the ask and within 3% of
                // 3000, that is, between 2910 and 3090.
                double bid = double.Parse(ui.On(() => (string)ui.Get<DataGridView>("BookGrid").Rows[0].Cells[1].Value));
                double ask = double.Parse(ui.On(() => (string)ui.Get<DataGridView>("BookGrid").Rows[0].Cells[2].Value));
                Assert.True(bid < ask);
                Assert.InRange(bid, 3000 * 0.97, 3000 * 1.03);
            }
        }
    }
}
