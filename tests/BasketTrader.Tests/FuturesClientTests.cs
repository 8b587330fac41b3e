using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace BasketTrader.Tests
{
    public class FuturesClientTests
    {
        public FuturesClientTests()
        {
            Assert.NotNull(TestExchange.Instance);
            Binance.Init(TestExchange.Key, TestExchange.Secret);
        }

        static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        [Fact]
        public async Task TimeAndConnectionComeFromTheServerClock()
        {
            Assert.InRange(long.Parse(await Binance.GenerateTimeStamp()), Now - 60000, Now + 60000);
            Assert.InRange(await Binance.GetTimeFut(), Now - 60000, Now + 60000);
            Assert.InRange(double.Parse(await Binance.TestConnection()), Now - 60000, Now + 60000);
            Assert.InRange(double.Parse(await Binance.ServerTime()), Now - 60000, Now + 60000);
            Assert.Equal("OK", await Binance.TestProxyConnection());
        }

        [Fact]
        public async Task SymbolsAndFiltersFillThePrecisionDictionaries()
        {
            Assert.True(await Binance.GetPrecisionFutures());
            Assert.Equal(1, Binance.precision["XRPUSDT"]);
            Assert.Equal(0.1, Binance.price_precision["BTCUSDT"]);
            Assert.Equal(5, Binance.minNotional["SOLUSDT"]);
            // Clearing details and adding only BNB to AllCurrencies makes BNB the single expected
            // key of details2. The finally block empties AllCurrencies again so that other tests
            // do not see BNB.
            Binance.details.Clear();
            Binance.details2.Clear();
            Global.AllCurrencies.Add("BNB");
            try
            {
                Assert.True(await Binance.GetSymbolDetailsFull());
                Assert.Equal("BNB", Binance.details2.Keys.Single());
                Assert.Equal(0.000001, Binance.price_precision["BNBBTC"]);
                Assert.True(await Binance.GetSymbolFuturesFull());
            }
            finally
            {
                Global.AllCurrencies.Clear();
            }
            Assert.Contains("ADAUSDT", Binance.Futures);
            Assert.Contains(await Binance.GetSymbolDetails(), d => d.symbol == "ETHBTC" && d.filters_LOT_SIZE_stepSize == 0.001);
            Assert.True(await Binance.FetchSymbolsInfo());
            Assert.Equal(0.001, Binance.precision["ETHBTC"]);
            Assert.True(await Binance.GetPrecisionFutures());
        }

        [Fact]
        public async Task PricesBooksAndCandlesAreRead()
        {
            var books = await Binance.GetBookFut();
            Assert.Equal(6, books.Count);
            Assert.All(books, b => Assert.True(b.BidPrice < b.AskPrice));
            Assert.Contains(await Binance.GetQuotes(), q => q.Symbol == "ETHBTC" && q.BidPrice < q.AskPrice);
            var quote = await Binance.GetQuotesFutures("BNBUSDT");
            Assert.True(quote.Bid < quote.Ask);
            var depth = await Binance.GetOrderBook("BTCUSDT");
            Assert.True(depth.Bids[0].Rate > depth.Bids[1].Rate && depth.Bids[0].Rate < depth.Asks[0].Rate);
            Assert.Equal(100, (await Binance.GetLevel2Data("ETHUSDT")).bids.GetLength(0));

            var futures = await Binance.GetOHLCLastFutures("SOLUSDT", "1m", 3);
            Assert.InRange(futures.Count, 2, 3);
            Assert.All(futures, k => Assert.True(k[5] > 0));
            // Candles are expected newest first, so the first open time is later than the second.
            Assert.True(futures[0][0] > futures[1][0]);
            Assert.InRange((await Binance.GetKLINES("BTCUSDT", "1m", 3)).Count, 2, 3);
            Assert.Equal(3, (await Binance.GetOHLCLast("ETHUSDT", "5m", 3)).Count);
            var day = await Binance.GetOHLC("BTCUSDT", "1h", Binance.GetStartTS(), Binance.GetNowTS());
            Assert.InRange(day.Count, 24, 25);
            Assert.All(day, k => Assert.True(k[0] >= k[1]));
            Assert.InRange((await Binance.GetCandleSticksDataFromBinance("BNBUSDT", "1h", Binance.GetStartTS(), Binance.GetNowTS())).Count, 24, 25);
            // A buy is priced at the ask and a sell at the bid, so the buy price must be higher.
            Assert.True(double.Parse(await Global.GetMarketPrice("BTCUSDT", "BUY")) > double.Parse(await Global.GetMarketPrice("BTCUSDT", "SELL")));
        }

        [Fact]
        public async Task FuturesOrdersArePlacedListedCancelledAndFillPositions()
        {
            Assert.True(await Binance.GetPrecisionFutures());
            Assert.Equal(10, await Binance.SetLeverageFutures("ETHUSDT", 10));
            double before = (await Binance.GetOpenPosFutures()).Single(p => p.Symbol == "ETHUSDT").Amount;
            Assert.NotEqual("", await Binance.SendOrderMKTFutures("ETHUSDT", "BUY", 0.02));
            Assert.NotEqual("", await Binance.MarketOrderFutures("ETHUSDT", "BUY", 0.01, 0));
            // The two buys add 0.02 + 0.01 = 0.03 to the earlier amount, compared to 6 decimals.
            // The following sell of 0.03 takes the position back.
            Assert.Equal(before + 0.03, (await Binance.GetPositions()).Single(p => p.Symbol == "ETHUSDT").Amount, 6);
            Assert.NotEqual("", await Binance.TradeMarket("ETHUSDT", "SELL", 0.03));

            string limit = await Binance.SendOrderLIMITFutures("ETHUSDT", "BUY", "LIMIT", 0.01, 2000.123);
            // Under de-DE the current culture writes 40000,37. The order still has to be accepted,
            // so the client must send the number with a decimal point.
            string other = await TestExchange.InCommaCulture(() => Binance.TradeLimit("BTCUSDT", "BUY", "LIMIT", 0.001, 40000.37));
            Assert.Equal("", await Binance.TradeLimit("BTCUSDT", "BUY", "LIMIT", 0.0001, 40000));
            Assert.Contains("-1013", Binance.ErrorString);
            string stop = await Binance.SendOrderSTOPFutures("ETHUSDT", "SELL", 0.01, 2500.001);
            var open = await Binance.OpenOrdersAsync();
            // The market orders filled at once, so only these three are expected open, in the
            // order they were placed.
            Assert.Equal(new[] { limit, other, stop }, open.Select(o => o.ID.ToString()));
            Assert.Equal(2000.12, open[0].Price);
            Assert.Equal("STOP", open[2].Type);
            // A NEW order reads as "Open". After the cancel, CANCELED reads as "Closed".
            Assert.Equal("Open", await Binance.GetOrderByOrderId("ETHUSDT", long.Parse(limit)));
            Assert.Equal("", await Binance.CancelOrderFutures("ETHUSDT", long.Parse(limit)));
            Assert.Equal("Closed", await Binance.GetOrderByOrderId("ETHUSDT", long.Parse(limit)));
            Assert.Equal("", await Binance.CancelOpenOrder("BTCUSDT", long.Parse(other)));
            Assert.Equal("", await Binance.CancelOpenOrder("ETHUSDT", long.Parse(stop)));
            // With no open orders the list is null and buyCount is 0. A failed request gives -1,
            // as the bad-signature test checks.
            Assert.Null(await Binance.GetOpenOrdersFut());
            Assert.Equal(0, Binance.buyCount);

            var trades = await Binance.GetHistoryFutures("ETHUSDT");
            // The last three ETHUSDT trades are the two buys and the closing sell.
            Assert.Equal(new[] { true, true, false }, trades.Skip(trades.Count - 3).Select(t => t.isBuyer));
            Assert.Contains(await Binance.GetHistoricalTrades24HFutures("ETHUSDT"), o => o.OrderId == limit && o.status == "CANCELED");
            Assert.Contains(await Binance.GetOpenedOrdersHistory("ETHUSDT"), o => o.ID == stop);
        }

        [Fact]
        public async Task TheFuturesAccountFillsTheBalances()
        {
            Assert.True(await Binance.GetBalancesAllFutures());
            Assert.True(Binance.FullBalance > 0 && Binance.FreeBalance > 0);
            Assert.Contains(Binance.FuturesDepo, line => line.EndsWith("  USDT"));
            double margin = Binance.accountInfoFut.TotalMarginBalance;
            // The wallet is changed under a lock on the Market object, and the 1000 is taken back
            // before the next assertion. The 990–1010 range leaves room for unrealised profit
            // moving with the price between the two reads.
            lock (TestExchange.Instance.Market)
                TestExchange.Instance.Market.FuturesWallet += 1000;
            Assert.True(await Binance.GetFutAccountInfoAsync());
            lock (TestExchange.Instance.Market)
                TestExchange.Instance.Market.FuturesWallet -= 1000;
            Assert.InRange(Binance.accountInfoFut.TotalMarginBalance - margin, 990, 1010);
            // The USDT balance's free amount is expected to equal the account's available balance.
            Assert.Equal(Binance.accountInfoFut.AvailableBalance, Binance.accountInfoFut.Balance.Single(b => b.Symbol == "USDT").Free);
            Assert.Equal(0.5, (await Binance.AccountInformation())["BTC"]);
        }

        [Fact]
        public async Task ABadSignatureIsRefusedWithTheExchangesError()
        {
            // Signing with the wrong secret makes every signed call fail with -1022. The failure
            // shows as null, -1, a leverage of 0 or false, depending on the method.
            Binance.Init(TestExchange.Key, "wrong-secret");
            Assert.Null(await Binance.OpenOrdersAsync());
            Assert.Equal(-1, Binance.buyCount);
            Assert.Contains("-1022", Binance.ErrorString);
            Assert.Null(await Binance.GetPositions());
            Assert.Contains("-1022", Binance.ErrorString);
            Assert.Equal(0, await Binance.SetLeverageFutures("BTCUSDT", 5));
            Assert.False(await Binance.GetBalancesAllFutures());
        }

        [Fact]
        public async Task AnUnknownSymbolSendsNoOrder()
        {
            // Loading the futures symbols first lets the client refuse NOPEUSDT itself, with
            // "Unknown symbol", instead of sending the order.
            Assert.True(await Binance.GetPrecisionFutures());
            Assert.Equal("", await Binance.TradeMarket("NOPEUSDT", "BUY", 1));
            Assert.Equal("Unknown symbol", Binance.ErrorString);
            Assert.Equal("", await Binance.FuturesLimitOrder("NOPEUSDT", "BUY", "LIMIT", 1, 1));
            Assert.Equal("", await Binance.MarketOrderFutures("NOPEUSDT", "BUY", 1, 1));
            Assert.Null(await Binance.GetQuotesFutures("NOPEUSDT"));
        }

        [Fact]
        public async Task AnEmptyAnswerGivesNoListAndACountOfZero()
        {
            // Nothing listed gives null and a count of 0, which differs from the -1 that an error
            // leaves in buyCount.
            Assert.Null(await Binance.GetHistOrdersFutures("BTCUSDT"));
            Assert.Equal(0, Binance.histBuyCount);
            Assert.Null(await Binance.OpenOrdersAsync());
            Assert.Equal(0, Binance.buyCount);
        }
    }
}
