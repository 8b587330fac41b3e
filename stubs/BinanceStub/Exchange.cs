// Stand-in for the Binance exchange and the licence server: an HttpListener that answers the paths
// BasketTrader calls, every body computed from the Market's state and the request.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace BinanceStub
{
    public sealed class Exchange : IDisposable
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private readonly HttpListener listener = new HttpListener();
        private readonly string apiKey, secret;
        private readonly Dictionary<string, Func<NameValueCollection, object>> publicRoutes, signedRoutes;

        public Market Market { get; } = new Market();

        public Exchange(int port, string apiKey, string secret)
        {
            this.apiKey = apiKey;
            this.secret = secret;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            publicRoutes = new Dictionary<string, Func<NameValueCollection, object>>
            {
                ["GET /api/v3/time"] = q => new { serverTime = Market.Now },
                ["GET /fapi/v1/time"] = q => new { serverTime = Market.Now },
                ["GET /api/v3/exchangeInfo"] = q => ExchangeInfo("spot"),
                ["GET /fapi/v1/exchangeInfo"] = q => ExchangeInfo("futures"),
                ["GET /api/v3/ticker/bookTicker"] = q => BookTicker("spot", q["symbol"]),
                ["GET /fapi/v1/ticker/bookTicker"] = q => BookTicker("futures", q["symbol"]),
                ["GET /fapi/v1/ticker/cryptocurrencyDailyStat/price/detail"] = q => PriceDetail(q["symbol"]),
                ["GET /api/v1/depth"] = q => Depth(q),
                ["GET /api/v3/depth"] = q => Depth(q),
                ["GET /api/v1/klines"] = q => Klines("spot", q),
                ["GET /api/v3/klines"] = q => Klines("spot", q),
                ["GET /fapi/v1/klines"] = q => Klines("futures", q),
                ["GET /license"] = q => new { valid = false, demo = false, message = "Licence '" + q["license"] + "' is not registered for " + q["bot"] },
                ["POST /api/v3/userDataStream"] = q => NewListenKey(),
                ["PUT /api/v3/userDataStream"] = q => ListenKey(q["listenKey"], false),
                ["DELETE /api/v3/userDataStream"] = q => ListenKey(q["listenKey"], true),
            };
            signedRoutes = new Dictionary<string, Func<NameValueCollection, object>>
            {
                ["GET /fapi/v1/openOrders"] = q => OrdersOf("futures", q["symbol"], true).Select(Json).ToList(),
                ["GET /fapi/v1/allOrders"] = q => OrdersOf("futures", Required(q, "symbol"), false).Where(o => InRange(o.Time, q)).Select(Json).ToList(),
                ["POST /fapi/v1/order"] = q => Json(Place("futures", q)),
                ["DELETE /fapi/v1/order"] = q => Json(Market.Cancel("futures", Required(q, "symbol"), long.Parse(Required(q, "orderId")))),
                ["GET /fapi/v1/order"] = q => Json(FindOrder("futures", q)),
                ["GET /fapi/v1/userTrades"] = q => TradesOf("futures", Required(q, "symbol")),
                ["POST /fapi/v1/leverage"] = q => SetLeverage(q),
                ["GET /fapi/v2/positionRisk"] = q => PositionRisk(q["symbol"]),
                ["GET /fapi/v2/account"] = q => FuturesAccount(),
                ["GET /api/v3/account"] = q => new { makerCommission = 10, takerCommission = 10, balances = Market.SpotBalances.Select(b => new { asset = b.Key, free = N(b.Value), locked = N(Locked("spot", b.Key)) }) },
                ["GET /api/v3/openOrders"] = q => OrdersOf("spot", q["symbol"], true).Select(Json).ToList(),
                ["POST /api/v3/order"] = q => Json(Place("spot", q)),
                ["POST /api/v3/order/test"] = q => { Market.Find(Required(q, "symbol"), "spot"); return new { }; },
                ["DELETE /api/v3/order"] = q => Json(Market.Cancel("spot", Required(q, "symbol"), long.Parse(Required(q, "orderId")))),
                ["GET /api/v3/myTrades"] = q => TradesOf("spot", Required(q, "symbol")),
                ["GET /wapi/v3/depositAddress.html"] = q => DepositAddress(q["asset"] ?? "BNB"),
                ["GET /sapi/v1/margin/account"] = q => MarginAccount(),
                ["GET /sapi/v1/margin/maxBorrowable"] = q => new { amount = N(Market.MaxBorrowable(Required(q, "asset"))), borrowLimit = N(Market.MaxBorrowable(q["asset"])) },
                ["POST /sapi/v1/margin/loan"] = q => new { tranId = Market.Borrow(Required(q, "asset"), Number(q, "amount")) },
                ["POST /sapi/v1/margin/repay"] = q => new { tranId = Market.Repay(Required(q, "asset"), Number(q, "amount")) },
                ["POST /sapi/v1/margin/borrow-repay"] = q => new { tranId = Required(q, "type") == "BORROW" ? Market.Borrow(Required(q, "asset"), Number(q, "amount")) : Market.Repay(Required(q, "asset"), Number(q, "amount")) },
                ["POST /sapi/v1/margin/order"] = q => Json(Place("margin", q)),
                ["DELETE /sapi/v1/margin/order"] = q => Json(Market.Cancel("margin", Required(q, "symbol"), long.Parse(Required(q, "orderId")))),
                ["GET /sapi/v1/margin/openOrders"] = q => OrdersOf("margin", q["symbol"], true).Select(Json).ToList(),
                ["GET /sapi/v1/margin/myTrades"] = q => TradesOf("margin", Required(q, "symbol")),
            };
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return;
            }
            int status = 200;
            object body;
            try
            {
                lock (Market)
                    body = Answer(context.Request);
            }
            catch (ApiError error)
            {
                status = error.Status;
                body = new { code = error.Code, msg = error.Message };
            }
            catch (Exception error) when (error is FormatException || error is OverflowException)
            {
                status = 400;
                body = new { code = -1100, msg = "Illegal characters found in a parameter." };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object Answer(HttpListenerRequest request)
        {
            // Parameters come only from the URL query, and the signature check below covers only
            // that query. Binance also takes parameters of POST, PUT and DELETE requests from a
            // form-encoded body and signs query and body together, whereas this stub ignores any
            // body.
            string query = request.Url.Query.TrimStart('?');
            var parameters = new NameValueCollection();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                parameters.Add(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "");
            }
            string route = request.HttpMethod + " " + request.Url.AbsolutePath;
            if (publicRoutes.TryGetValue(route, out Func<NameValueCollection, object> open))
            {
                if (route.Contains("userDataStream") && request.Headers["X-MBX-APIKEY"] != apiKey)
                    throw new ApiError(-2015, "Invalid API-key, IP, or permissions for action.", 401);
                return open(parameters);
            }
            if (!signedRoutes.TryGetValue(route, out Func<NameValueCollection, object> signed))
                throw new ApiError(-5000, "Path " + request.Url.AbsolutePath + " (" + request.HttpMethod + ") is not served.", 404);
            if (request.Headers["X-MBX-APIKEY"] != apiKey)
                throw new ApiError(-2015, "Invalid API-key, IP, or permissions for action.", 401);
            int at = query.LastIndexOf("&signature=", StringComparison.Ordinal);
            if (at < 0 || Sign(query.Substring(0, at)) != query.Substring(at + "&signature=".Length))
                throw new ApiError(-1022, "Signature for this request is not valid.");
            long stamp = long.Parse(Required(parameters, "timestamp"));
            if (stamp > Market.Now + 1000 || Market.Now - stamp > long.Parse(parameters["recvWindow"] ?? "5000"))
                throw new ApiError(-1021, "Timestamp for this request is outside of the recvWindow.");
            return signed(parameters);
        }

        private string Sign(string text)
        {
            using (var hmac = new HMACSHA256(Encoding.ASCII.GetBytes(secret)))
                return BitConverter.ToString(hmac.ComputeHash(Encoding.ASCII.GetBytes(text))).Replace("-", "").ToLower();
        }

        private static string N(double value) => value.ToString("0.########", Inv);

        private static string Required(NameValueCollection q, string name) =>
            string.IsNullOrEmpty(q[name]) ? throw new ApiError(-1102, "Mandatory parameter '" + name + "' was not sent, was empty/null, or malformed.") : q[name];

        private static double Number(NameValueCollection q, string name) => double.Parse(Required(q, name), NumberStyles.Float, Inv);

        private static bool InRange(long time, NameValueCollection q) =>
            (q["startTime"] == null || time >= long.Parse(q["startTime"])) && (q["endTime"] == null || time <= long.Parse(q["endTime"]));

        private object ExchangeInfo(string book) => new
        {
            timezone = "UTC",
            serverTime = Market.Now,
            symbols = Market.Symbols.Where(s => book == "futures" ? s.Futures : s.Spot).Select(s => new
            {
                symbol = s.Name, status = "TRADING", baseAsset = s.Base, quoteAsset = s.Quote, baseAssetPrecision = 8,
                filters = new object[]
                {
                    new { filterType = "PRICE_FILTER", minPrice = N(s.Tick), maxPrice = "1000000", tickSize = N(s.Tick) },
                    new { filterType = "LOT_SIZE", minQty = N(s.Step), maxQty = "100000", stepSize = N(s.Step) },
                    new { filterType = "MIN_NOTIONAL", minNotional = N(s.MinNotional) },
                },
            }),
        };

        private object Ticker(Symbol s) => new { symbol = s.Name, bidPrice = N(Market.Bid(s)), bidQty = N(s.Step * 100), askPrice = N(Market.Ask(s)), askQty = N(s.Step * 120) };

        private object BookTicker(string book, string symbol) =>
            symbol != null ? Ticker(Market.Find(symbol, book)) : Market.Symbols.Where(s => book == "futures" ? s.Futures : s.Spot).Select(Ticker).ToList();

        private object PriceDetail(string name)
        {
            Symbol s = Market.Find(name, "futures");
            return new { symbol = s.Name, markPrice = N(Market.Price(s, Market.Now)), indexPrice = N(Market.Price(s, Market.Now)), bidPrice = N(Market.Bid(s)), bidQty = N(s.Step * 100), askPrice = N(Market.Ask(s)), askQty = N(s.Step * 120) };
        }

        private object Depth(NameValueCollection q)
        {
            Symbol s = Market.Find(Required(q, "symbol"), "spot");
            // The depth limit is capped at 100 in this stub, while Binance accepts far larger
            // limits. Each level is built one tick further from the best price, with a size of 10
            // plus its index in steps, rather than from resting orders.
            int limit = Math.Min(int.Parse(q["limit"] ?? "100"), 100);
            return new
            {
                lastUpdateId = Market.Now / 1000,
                bids = Enumerable.Range(0, limit).Select(i => new[] { N(Market.Round(Market.Bid(s) - i * s.Tick, s.Tick)), N(s.Step * (10 + i)) }),
                asks = Enumerable.Range(0, limit).Select(i => new[] { N(Market.Round(Market.Ask(s) + i * s.Tick, s.Tick)), N(s.Step * (10 + i)) }),
            };
        }

        /// <summary>
        /// Only these eight intervals are served. Binance also accepts others such as 2h, 12h and
        /// 1w, which this stub rejects with -1120.
        /// </summary>
        private static readonly Dictionary<string, long> Intervals = new Dictionary<string, long>
        {
            ["1m"] = 60000, ["3m"] = 180000, ["5m"] = 300000, ["15m"] = 900000, ["30m"] = 1800000, ["1h"] = 3600000, ["4h"] = 14400000, ["1d"] = 86400000,
        };

        /// <summary>Candles of the price path; the current candle is open and has no volume yet.</summary>
        private object Klines(string book, NameValueCollection q)
        {
            Symbol s = Market.Find(Required(q, "symbol"), book);
            if (!Intervals.TryGetValue(Required(q, "interval"), out long span))
                throw new ApiError(-1120, "Invalid interval.");
            int limit = Math.Min(int.Parse(q["limit"] ?? "500"), 1000);
            long end = Math.Min(long.Parse(q["endTime"] ?? Market.Now.ToString()), Market.Now);
            long first = q["startTime"] != null ? long.Parse(q["startTime"]) / span * span : (end / span - limit + 1) * span;
            var candles = new List<object[]>();
            for (long open = first; open <= end && candles.Count < limit; open += span)
            {
                double[] prices = Enumerable.Range(0, 5).Select(i => Market.Price(s, open + i * span / 4)).ToArray();
                bool current = open + span > Market.Now;
                // Quote volume and both taker volumes are always "0", the trade count is a fixed
                // 100 (0 for the open candle) and the volume is a fixed 1000 steps, whereas
                // Binance reports the traded figures.
                candles.Add(new object[] { open, N(prices[0]), N(prices.Max()), N(prices.Min()), N(prices[4]), current ? "0" : N(s.Step * 1000), open + span - 1, "0", current ? 0 : 100, "0", "0", "0" });
            }
            return candles;
        }

        private object NewListenKey()
        {
            string key = Sign(apiKey + Market.NextId());
            Market.ListenKeys.Add(key);
            return new { listenKey = key };
        }

        private object ListenKey(string key, bool delete)
        {
            if (key == null || !Market.ListenKeys.Contains(key))
                throw new ApiError(-1125, "This listenKey does not exist.");
            if (delete)
                Market.ListenKeys.Remove(key);
            return new { };
        }

        private IEnumerable<Order> OrdersOf(string book, string symbol, bool openOnly) =>
            Market.Orders.Where(o => o.Book == book && (symbol == null || o.Symbol == symbol) && (!openOnly || o.Status == "NEW"));

        private object Json(Order o) => new
        {
            symbol = o.Symbol, orderId = o.Id, clientOrderId = o.ClientId, price = N(o.Price), avgPrice = N(o.AvgPrice), origQty = N(o.Quantity),
            executedQty = N(o.Executed), cumQuote = N(o.Executed * o.AvgPrice), status = o.Status, timeInForce = "GTC", type = o.Type, side = o.Side,
            stopPrice = N(o.StopPrice), time = o.Time, updateTime = o.UpdateTime, transactTime = o.UpdateTime,
        };

        private Order Place(string book, NameValueCollection q)
        {
            string type = Required(q, "type");
            if (type == "LIMIT" && q["timeInForce"] == null)
                throw new ApiError(-1102, "Mandatory parameter 'timeInForce' was not sent, was empty/null, or malformed.");
            if (type == "MARKET" && q["price"] != null)
                throw new ApiError(-1106, "Parameter 'price' sent when not required.");
            double price = type == "MARKET" || type == "STOP_MARKET" ? 0 : Number(q, "price");
            double stop = type.StartsWith("STOP") || type == "TAKE_PROFIT" ? Number(q, "stopPrice") : 0;
            return Market.Place(book, Required(q, "symbol"), Required(q, "side"), type, Number(q, "quantity"), price, stop, q["newClientOrderId"]);
        }

        private Order FindOrder(string book, NameValueCollection q)
        {
            Order order = OrdersOf(book, Required(q, "symbol"), false)
                .FirstOrDefault(o => q["orderId"] != null ? o.Id.ToString() == q["orderId"] : o.ClientId == q["origClientOrderId"]);
            return order ?? throw new ApiError(-2013, "Order does not exist.");
        }

        private object TradesOf(string book, string symbol) =>
            Market.Trades.Where(t => t.Book == book && t.Symbol == symbol).Select(t => new
            {
                id = t.Id, orderId = t.OrderId, symbol = t.Symbol, side = t.Side, price = N(t.Price), qty = N(t.Quantity), quoteQty = N(t.Price * t.Quantity),
                time = t.Time, buyer = t.Side == "BUY", isBuyer = t.Side == "BUY",
            }).ToList();

        private object SetLeverage(NameValueCollection q)
        {
            Symbol s = Market.Find(Required(q, "symbol"), "futures");
            int leverage = int.Parse(Required(q, "leverage"));
            // Every symbol here allows leverage 1 to 125 with a fixed maxNotionalValue of
            // "1000000". On Binance, both limits depend on the symbol and the position size.
            if (leverage < 1 || leverage > 125)
                throw new ApiError(-4028, "Leverage " + leverage + " is not valid");
            Market.PositionOf(s.Name).Leverage = leverage;
            return new { leverage, maxNotionalValue = "1000000", symbol = s.Name };
        }

        private object Risk(Symbol s) => new
        {
            symbol = s.Name, positionAmt = N(Market.PositionOf(s.Name).Amount), entryPrice = N(Market.PositionOf(s.Name).EntryPrice),
            markPrice = N(Market.Price(s, Market.Now)), unRealizedProfit = N(Market.UnrealizedProfit(s)), leverage = Market.PositionOf(s.Name).Leverage.ToString(),
        };

        private object PositionRisk(string symbol) =>
            symbol != null ? new List<object> { Risk(Market.Find(symbol, "futures")) } : Market.Symbols.Where(s => s.Futures).Select(Risk).ToList();

        private object FuturesAccount()
        {
            double unrealized = Market.Symbols.Where(s => s.Futures).Sum(Market.UnrealizedProfit);
            double available = Market.AvailableBalance();
            return new
            {
                totalInitialMargin = N(Market.InitialMargin() + Market.OrderMargin()), totalPositionInitialMargin = N(Market.InitialMargin()),
                totalOpenOrderInitialMargin = N(Market.OrderMargin()), totalUnrealizedProfit = N(unrealized), totalWalletBalance = N(Market.FuturesWallet),
                totalMarginBalance = N(Market.FuturesWallet + unrealized), availableBalance = N(available), maxWithdrawAmount = N(Math.Min(available, Market.FuturesWallet)),
                assets = new[] { new { asset = "USDT", walletBalance = N(Market.FuturesWallet), unrealizedProfit = N(unrealized), availableBalance = N(available) } },
                positions = Market.Symbols.Where(s => s.Futures).Select(Risk).ToList(),
            };
        }

        private double Locked(string book, string asset) =>
            Market.Orders.Where(o => o.Book == book && o.Status == "NEW").Sum(o =>
            {
                Symbol s = Market.Symbols.First(x => x.Name == o.Symbol);
                return o.Side == "BUY" && s.Quote == asset ? o.Quantity * o.Price : o.Side == "SELL" && s.Base == asset ? o.Quantity : 0;
            });

        /// <summary>A deposit address derived from the account's key and the asset.</summary>
        private object DepositAddress(string asset) => new { address = "0x" + Sign("deposit:" + apiKey + ":" + asset).Substring(0, 40), success = true, addressTag = "", asset };

        private object MarginAccount()
        {
            var assets = Market.MarginFree.Keys.Union(Market.MarginBorrowed.Keys).Select(a => new
            {
                asset = a, borrowed = N(Market.Get(Market.MarginBorrowed, a)), free = N(Market.Get(Market.MarginFree, a)), interest = "0",
                locked = N(Locked("margin", a)), netAsset = N(Market.Get(Market.MarginFree, a) - Market.Get(Market.MarginBorrowed, a)),
            }).ToList();
            double btc = Market.UsdtValue("BTC");
            double total = Market.MarginFree.Sum(a => a.Value * Market.UsdtValue(a.Key));
            double debt = Market.MarginBorrowed.Sum(a => a.Value * Market.UsdtValue(a.Key));
            return new
            {
                borrowEnabled = true, marginLevel = N(debt > 0 ? total / debt : 999), totalAssetOfBtc = N(total / btc), totalLiabilityOfBtc = N(debt / btc),
                totalNetAssetOfBtc = N((total - debt) / btc), tradeEnabled = true, userAssets = assets,
            };
        }
    }
}
