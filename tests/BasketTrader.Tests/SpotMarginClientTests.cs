/*
 * Exercises the static Binance client against the shared test exchange: spot orders, margin loans
 * and orders, listen keys, and error reporting. Each test calls Binance's async methods in
 * sequence and checks both their return values and the static fields they fill, such as balFree,
 * balBorrowedMargin, buyCount and ErrorString. Those fields persist between calls, so the order of
 * calls within a test matters. Every test starts from a fresh Init with the test key and secret.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace BasketTrader.Tests
{
    public class SpotMarginClientTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this constructor runs before each one. It
        /// confirms the shared exchange exists and re-initialises Binance with the correct key and
        /// secret. That undoes the wrong secret the bad-signature test installs, which would
        /// otherwise break whichever test runs after it.
        /// </summary>
        public SpotMarginClientTests()
        {
            Assert.NotNull(TestExchange.Instance);
            Binance.Init(TestExchange.Key, TestExchange.Secret);
        }

        [Fact]
        public async Task SpotOrdersArePlacedListedCancelledAndFilled()
        {
            // Symbol info and the account are loaded first so that balFree is filled before the
            // ETH balance is recorded as the baseline for the market buys.
            Assert.True(await Binance.FetchSymbolsInfo());
            Assert.True(await Binance.GetAccount());
            double eth = Binance.balFree["ETH"];
            // The full USDT balance must be at least the free balance, with 1e-6 of slack for
            // floating rounding.
            Assert.True((await Binance.GetBalancesFull())["USDT"] >= (await Binance.GetBalancesFree())["USDT"] - 1e-6);
            Assert.StartsWith("0x", (await Binance.GetAddress()).Address);

            string limit = await Binance.TradeNewOrder("ETHUSDT", "BUY", "LIMIT", 0.01, 2000.123);
            Assert.Contains("\"status\":\"NEW\"", await Binance.SendOrder("BNBUSDT", "SELL", "LIMIT", 0.1, 900));
            // TradeNewOrder returns the new order's ID as text, so it must equal the single open
            // ETHUSDT order.
            Assert.Equal(limit, (await Binance.GetOpenOrders("ETHUSDT")).Single().ID.ToString());
            // Two orders are open at this point: the ETH limit buy and the BNB limit sell.
            Assert.Equal(2, (await Binance.GetOpenOrdersSpot()).Count);
            Assert.Equal("", await Binance.TradeCancelOrder("ETHUSDT", long.Parse(limit)));
            // With the ETH order cancelled, the unfiltered open-orders call must return only the
            // BNB order.
            var bnb = (await Binance.GetOpenOrders()).Single();
            Assert.Contains("CANCELED", await Binance.CancelOrder("BNBUSDT", bnb.ID));
            // When no order is left open, GetOpenOrders returns null rather than an empty list.
            Assert.Null(await Binance.GetOpenOrders());
            Assert.Equal(0, Binance.buyCount);

            string market = await Binance.StartTrade("ETHUSDT", "BUY", "MARKET", 0.043, 0);
            Assert.Contains("\"status\":\"FILLED\"", await Binance.SendOrder("ETHUSDT", "BUY", "MARKET", 0.02, 0));
            Assert.True(await Binance.GetAccount());
            // The two market buys add 0.043 + 0.02 = 0.063 ETH to the free balance, compared to
            // six decimal places.
            Assert.Equal(eth + 0.063, Binance.balFree["ETH"], 6);
            // Historical orders come back in placement order: the StartTrade order first, then the
            // SendOrder one.
            Assert.Equal(new[] { 0.043, 0.02 }, (await Binance.GetHistoricalOrders("ETHUSDT")).Select(t => t.Quantity));
            Assert.Equal(market, (await Binance.GetHistory("ETHUSDT"))[0].ID);
            Assert.Contains("\"status\":\"FILLED\"", await Binance.SendOrderMKT("BNBUSDT", "SELL", 0.1));

            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");
            // config.json is written beside the test binaries, holding the test key, secret and a
            // local Url, before AllTrades is called.
            File.WriteAllText(config, "{\"Exchange\":{\"Api\":{\"Key\":\"" + TestExchange.Key + "\",\"Secret\":\"" + TestExchange.Secret + "\",\"Url\":\"http://127.0.0.1:18190\"}}}");
            // AllTrades must report the two ETHUSDT market fills.
            Assert.Equal(2, (await Binance.AllTrades("ETHUSDT")).Count);
        }

        [Fact]
        public async Task MarginLoansRepaymentsAndOrdersChangeTheMarginAccount()
        {
            // The existing USDT debt (0 if USDT is absent) is the baseline, because loans from
            // earlier runs stay on the exchange.
            double borrowed = (await Binance.GetAsyncGETAccountDetailsAndBalances()).Assets.SingleOrDefault(a => a.Asset == "USDT")?.Borrowed ?? 0;
            Assert.True(await Binance.GetMaxBorrow("USDT") > 100);
            Assert.True(await Binance.GetMaxBorrowable("USDT") > 100);
            Assert.True(await Binance.GetLoan("USDT", 10.5) > 0);
            Assert.True(await Binance.DoLoan("USDT", 10) > 0);
            Assert.True(await Binance.GetMarginLoan("USDT", 10) > 0);
            Assert.True(await Binance.GetAsyncBorrow("USDT", 10) > 0);
            Assert.True(await Binance.RepayLoan("USDT", 5) > 0);
            // Both 0.5 calls run under TestExchange.InCommaCulture, and the totals checked
            // afterwards only hold if each amount reaches the exchange as 0.5.
            Assert.True(await TestExchange.InCommaCulture(() => Binance.GetMarginLoan("USDT", 0.5)) > 0);
            Assert.True(await TestExchange.InCommaCulture(() => Binance.RepayLoan("USDT", 0.5)) > 0);
            // Net debt added: 10.5 + 10 + 10 + 10 − 5 + 0.5 − 0.5 = 35.5.
            Assert.Equal(borrowed + 35.5, (await Binance.GetAccountDetailsMargin()).Assets.Single(a => a.Asset == "USDT").Borrowed, 6);
            Assert.NotNull(await Binance.GetAsyncGETAccountDetailsAndBalances());
            // The account-details call refreshes balBorrowedMargin, which must show the same 35.5
            // increase.
            Assert.Equal(borrowed + 35.5, Binance.balBorrowedMargin["USDT"], 6);

            Assert.Contains("\"status\":\"FILLED\"", await Binance.SendOrderMargin("BTCUSDT", "SELL", "MARKET", 0.01, 0));
            Assert.Contains(await Binance.GetHistoryMargin("BTCUSDT"), t => t.side == "SELL");
            Assert.Empty(await Binance.GetOpenOrdersMargin());
            // Cancelling order ID 1, which is not an open margin order, must return a body
            // containing -2011.
            Assert.Contains("-2011", await Binance.CancelOrderMargin("BTCUSDT", 1));
        }

        [Fact]
        public async Task AListenKeyIsCreatedKeptAliveAndDeleted()
        {
            // The listen key is parsed from the JSON reply and is expected to be 64 characters
            // long.
            string key = Newtonsoft.Json.JsonConvert.DeserializeObject<Binance.ListenKey>(await Binance.CreateListenKey()).listenKey;
            Assert.Equal(64, key.Length);
            Assert.Equal("{}", await Binance.KeepListenKey(key));
            Assert.Equal("{}", await Binance.DeleteListenKey(key));
            // Once the key is deleted, keeping it alive must fail with -1125.
            Assert.Contains("-1125", await Binance.KeepListenKey(key));
        }

        [Fact]
        public async Task SpotCallsReportABadSignatureAnUnknownSymbolAndAnEmptyAnswer()
        {
            Assert.True(await Binance.FetchSymbolsInfo());
            // An unknown symbol makes TradeNewOrder return an empty string and set ErrorString.
            Assert.Equal("", await Binance.TradeNewOrder("NOPEUSDT", "BUY", "LIMIT", 1, 1));
            Assert.Equal("New Order Error: unknown symbol", Binance.ErrorString);
            Assert.Equal("", await Binance.StartTrade("NOPEUSDT", "BUY", "MARKET", 1, 1));
            // A symbol with no history gives null, and histBuyCount stays 0.
            Assert.Null(await Binance.GetHistoricalOrders("BNBBTC"));
            Assert.Equal(0, Binance.histBuyCount);

            // Re-initialising with a wrong secret makes signed calls fail with -1022. Boolean
            // calls return false, object calls return null, and GetLoan returns -1.
            Binance.Init(TestExchange.Key, "wrong-secret");
            Assert.False(await Binance.GetAccount());
            Assert.Contains("-1022", Binance.ErrorString);
            Assert.Null(await Binance.GetAsyncGETAccountDetailsAndBalances());
            Assert.Equal(-1, await Binance.GetLoan("USDT", 1));
            Assert.Contains("-1022", Binance.ErrorString);
        }
    }
}
