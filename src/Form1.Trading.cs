/*
 * Runs basket trading on Binance futures. TradingPass reloads the order book and prices the spread
 * between two baskets. It opens both baskets while EntrySpread is zero and Entries is below
 * Attempts, closes them on take-profit, stop or a failed opening, and then passes ten values to
 * AddStatus. EntrySpread is the state kept between passes, with zero meaning no baskets are open.
 * SendBasketOrders places the per-symbol market orders, and the refresh handler only reloads the
 * book.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BasketTrader
{
    public partial class Form1 : Form
    {
        private static readonly Random Randomizer = new Random();

        private async void OnRefreshClickAsync(object sender, EventArgs e)
        {
            OrderBooks = await Binance.GetBookFut();
            if (OrderBooks == null || OrderBooks.Count <= 0)
            {
                Savelog(StringTable.StringResolver.Get(9978) + Binance.ErrorString + StringTable.StringResolver.Get(1238), Color.Red);
                return;
            }

            AddQuotes();
        }

        /// <summary>
        /// One trading pass: refresh the book and the spread, open the baskets or close them at take-profit or stop.
        /// </summary>
        public async Task TradingPass()
        {
            // Any exception ends the pass in the catch below, which counts it in ErrorCount. That
            // includes a KeyNotFoundException from a basket symbol missing in AskBySymbol or
            // BidBySymbol. The finally block clears IsRunning on every exit, the early return
            // included.
            try
            {
                List<Binance.Book> books = await Binance.GetBookFut();
                if (books == null || books.Count <= 0)
                {
                    Savelog(StringTable.StringResolver.Get(9978) + Binance.ErrorString + StringTable.StringResolver.Get(1238), Color.Red);
                    ErrorCount++;
                    return;
                }

                OrderBooks = books;
                AddQuotes();

                double firstValue = 0d, secondValue = 0d;
                foreach (string symbol in FirstBasket)
                    firstValue += AskBySymbol[symbol];
                foreach (string symbol in SecondBasket)
                    secondValue += BidBySymbol[symbol];
                // The spread is the first basket's summed asks over the second basket's summed
                // bids: asks 100 and 50 against bids 60 and 40 give 150 / 100 = 1.5. A second
                // basket summing to zero gives infinity, or NaN when both sums are zero.
                Spread = firstValue / secondValue;

                bool placed = true;
                if (AutoTrade && Entries < Attempts && EntrySpread == 0d)
                {
                    placed = await SendBasketOrders(FirstBasket, "BUY", AskBySymbol);
                    placed &= await SendBasketOrders(SecondBasket, "SELL", BidBySymbol);
                    // The entry spread is recorded even when an order failed. placed is then
                    // false, so with a positive spread the close block below runs in the same
                    // pass. With entry 1.5 and StopLossPercent 2, StopSpread is 1.5 × 0.98 = 1.47.
                    EntrySpread = Spread;
                    StopSpread = EntrySpread * (1 - StopLossPercent / 100);
                    Entries++;
                    Savelog((placed ? "Baskets opened" : "Baskets not all opened, closing them") + " at spread " + Spread.ToString("0.######") + "\r\n", Color.Blue);
                }

                // This is the change in percent from entry: entry 1.5 and spread 1.53 give 2,
                // which closes when TakeProfitPercent is 2 or less. It stays 0 while nothing is
                // open.
                double change = EntrySpread > 0d ? (Spread / EntrySpread - 1) * 100 : 0d;
                if (EntrySpread > 0d && (!placed || change >= TakeProfitPercent || change <= -StopLossPercent))
                {
                    List<Binance.Positions> open = await Binance.GetOpenPosFutures();
                    // If the positions cannot be read, closed is false, no order is sent and
                    // EntrySpread is kept, so the next pass tries again. Positions are re-read
                    // each time, so symbols already flattened are skipped as zero amounts.
                    bool closed = open != null;
                    foreach (Binance.Positions position in open ?? new List<Binance.Positions>())
                    {
                        if (position.Amount == 0d || (!FirstBasket.Contains(position.Symbol) && !SecondBasket.Contains(position.Symbol)))
                            continue;
                        // Each non-zero basket position is flattened with an opposite market order
                        // of its size: an amount of -0.3 gives BUY 0.3.
                        string id = await Binance.SendOrderMKTFutures(position.Symbol, position.Amount > 0d ? "SELL" : "BUY", Math.Abs(position.Amount));
                        if (id == "")
                        {
                            Savelog("Could not close " + position.Symbol + ": " + Binance.ErrorString + "\r\n", Color.Red);
                            closed = false;
                        }
                    }
                    if (closed)
                    {
                        Savelog("Baskets closed at spread " + Spread.ToString("0.######") + ", change " + change.ToString("0.##") + " %\r\n", Color.Blue);
                        EntrySpread = 0d;
                    }
                }

                // This counts and sums every non-zero position on the account, not only basket
                // symbols.
                List<Binance.Positions> positions = await Binance.GetOpenPosFutures() ?? new List<Binance.Positions>();
                int count = 0;
                double profit = 0d;
                foreach (Binance.Positions position in positions)
                {
                    if (position.Amount == 0d)
                        continue;
                    count++;
                    profit += position.UnrealizedProfit;
                }

                AddStatus(0, firstValue.ToString("0.######"));
                AddStatus(1, secondValue.ToString("0.######"));
                AddStatus(2, Spread.ToString("0.######"));
                AddStatus(3, EntrySpread.ToString("0.######"));
                // The change is recomputed here rather than reused, so after a close in this pass
                // both this value and the take-profit level show 0.
                AddStatus(4, (EntrySpread > 0d ? (Spread / EntrySpread - 1) * 100 : 0d).ToString("0.##"));
                AddStatus(5, (EntrySpread * (1 + TakeProfitPercent / 100)).ToString("0.######"));
                AddStatus(6, StopSpread.ToString("0.######"));
                AddStatus(7, count.ToString());
                AddStatus(8, profit.ToString("0.####"));
                AddStatus(9, DateTime.Now.ToString("HH:mm:ss"));
            }
            catch (Exception ex)
            {
                ErrorCount++;
                Savelog("Trading pass failed: " + ex.Message + "\r\n", Color.Red);
            }
            finally
            {
                IsRunning = false;
            }
        }

        /// <summary>
        /// Splits TotalValue evenly across the basket at the given prices: 300 over three symbols
        /// at price 50 gives 2 each. Precision is fetched when it is missing for a symbol. Orders
        /// continue after a failure, and the result is false if any order returned an empty id, or
        /// true for an empty list.
        /// </summary>
        private async Task<bool> SendBasketOrders(List<string> symbols, string side, Dictionary<string, double> prices)
        {
            bool placed = true;
            foreach (string symbol in symbols)
            {
                if (Binance.precision == null || !Binance.precision.ContainsKey(symbol))
                    await Binance.GetPrecisionFutures();
                double quantity = TotalValue / symbols.Count / prices[symbol];
                string id = await Binance.SendOrderMKTFutures(symbol, side, quantity);
                if (id == "")
                {
                    Savelog("Order " + side + " " + symbol + " failed: " + Binance.ErrorString + "\r\n", Color.Red);
                    placed = false;
                }
            }
            return placed;
        }

        /// <summary>
        /// Appends a line to the quotes file, creating it, tagged with its id.
        /// </summary>
        public void PostQuotes(string path, string text, string id)
        {
            // AppendAllText creates the file when it is absent and adds no line break, so text
            // must bring its own.
            File.AppendAllText(path, id + " " + text);
        }

        public string RandId()
        {
            // Random is not thread-safe, hence the lock. Next excludes its upper bound, so ids run
            // from 100000000 to 999999998 and always have nine digits.
            lock (Randomizer)
                return Randomizer.Next(100000000, 999999999).ToString(CultureInfo.InvariantCulture);
        }
    }
}
