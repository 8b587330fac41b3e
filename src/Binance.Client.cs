/*
 * Wraps the exchange's REST API for spot, margin, futures and the user data stream as static async
 * methods. Each method builds a query string, signs it when the endpoint needs it, sends it, and
 * turns the JSON reply into small model classes or into the shared static dictionaries. Signed
 * calls follow one pattern: parameters plus a millisecond timestamp, an HMAC-SHA256 hex digest of
 * that exact text from GenerateSignature using Secret, then "&signature=" appended, with
 * everything placed in the URL query. They are sent through ExecuteRequest (GET) or
 * ExecuteMethodRequest (any verb), which add the X-MBX-APIKEY header and pick a direct or proxied
 * HttpClient from Global.proxyFlag. Init has to run before any signed call, and
 * GetSymbolDetailsFull or GetSymbolFuturesFull has to fill the precision tables before any order
 * is sent.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace BasketTrader
{
    public partial class Binance
    {
        /// <summary>
        /// Sent as the X-MBX-APIKEY header on authenticated requests; it is static, so every caller
        /// shares the key set by Init.
        /// </summary>
        public static string ApiKey { get; set; }

        /// <summary>
        /// HMAC key for GenerateSignature; it is only used to sign query text here and is never put
        /// on the wire itself.
        /// </summary>
        public static string Secret { get; set; }

        public static double FullBalance { get; set; }
        public static double FreeBalance { get; set; }

        public static string ErrorString;

        public static List<string> FuturesDepo = new List<string>();

        private static string lastErrorText;
        /// <summary>
        /// Read once from the "BinanceUrl" app setting when the class is first used; every endpoint
        /// path here starts with "/" and is concatenated onto it directly, including the /sapi and
        /// /fapi paths.
        /// </summary>
        public static string BaseUrl = System.Configuration.ConfigurationManager.AppSettings["BinanceUrl"];
        private static string requestText;

        /// <summary>
        /// Encodes both the secret and the message as ASCII, hashes with HMAC-SHA256 and returns
        /// the 32-byte digest as 64 lowercase hex characters. BitConverter yields text like
        /// "A1-0F-...", so the dashes are stripped before lowercasing. The server recomputes this
        /// over the same query text, so the message passed in must match the parameters sent byte
        /// for byte, in the same order. ASCIIEncoding turns any non-ASCII character into '?', so
        /// both strings are expected to be plain ASCII.
        /// </summary>
        public static string GenerateSignature(string apiSecret, string message)
        {
            var encoding = new System.Text.ASCIIEncoding();
            byte[] keyBytes = encoding.GetBytes(apiSecret);
            byte[] messageBytes = encoding.GetBytes(message);
            var cryptographer = new System.Security.Cryptography.HMACSHA256(keyBytes);

            byte[] bytes = cryptographer.ComputeHash(messageBytes);

            return BitConverter.ToString(bytes).Replace("-", "").ToLower();
        }

        /// <summary>
        /// Asks the exchange for its clock and returns ServerTime as a string in milliseconds. It
        /// always uses a direct HttpClient, whatever the proxy setting, and has no catch, so a
        /// network or parse failure throws to the caller.
        /// </summary>
        public static async Task<string> GenerateTimeStamp()
        {
            using (var httpClient = new HttpClient())
            using (var request = new HttpRequestMessage(new HttpMethod("GET"), BaseUrl + "/api/v3/time"))
            {
                var response = await httpClient.SendAsync(request);

                return JsonConvert.DeserializeObject<Time>(await response.Content.ReadAsStringAsync()).ServerTime.ToString();
            }
        }

        
        /// <summary>
        /// Returns "OK" when no proxy is configured; otherwise sends a signed time request through
        /// the configured proxy and returns the raw reply body, or Global.ErrorCode when the
        /// proxied call throws.
        /// </summary>
        public static async Task<string> TestProxyConnection()
        {
            var requestUri = BaseUrl + "/api/v3/time";
            // The server-time fetch runs before the proxy check and goes out directly in both
            // modes, so even the "OK" path makes one network call, and a failure here throws
            // instead of being logged below.
            string post_data = "timestamp=" + await GenerateTimeStamp();

            string signature = GenerateSignature(Secret, post_data);
            post_data = post_data + "&signature=" + signature;

            var requestUri2 = requestUri + "?" + post_data;

                if (Global.proxyFlag == 0) { return "OK"; }
                else
                {
                    try
                    {
                        // A new handler is built on every call with credentials from Global;
                        // PreAuthenticate sends those credentials on the first request instead of
                        // waiting for a challenge.
                        var hand = new HttpClientHandler { UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false, MaxConnectionsPerServer = 3000, Proxy = new WebProxy(Global.proxyServer, false, null, new NetworkCredential(Global.proxyUsername, Global.proxyPassword)) };

                        using (HttpClient httpClient = new HttpClient(hand))
                        using (var request = new HttpRequestMessage(new HttpMethod("GET"), requestUri2))
                        {
                            var response = await httpClient.SendAsync(request);

                            string ResultMSG = await response.Content.ReadAsStringAsync();

                            return ResultMSG;
                        }
                    }
                    catch (Exception Excep)
                    {
                        // Log line format is local time, the innermost message
                        // (HttpRequestException usually wraps the real socket error in
                        // InnerException), then the URL without its query string.
                        Global.ReportData += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + (Excep.InnerException ?? Excep).Message + " " + requestUri + "\n";
                        return Global.ErrorCode;
                    }
                }
        }

        /// <summary>
        /// Stores the key pair in the static properties; the second argument becomes the signing
        /// secret.
        /// </summary>
        public static void Init(string key, string token)
        {
            ApiKey = key;
            Secret = token;
        }

        /// <summary>
        /// Sends a GET with the API key header and returns the body as text, whatever the HTTP
        /// status, so an exchange error object comes back as an ordinary string. The request has no
        /// body: every parameter must already be in url, and the json argument does not reach the
        /// wire. Only the proxied branch catches exceptions and returns Global.ErrorCode; the
        /// direct branch lets them propagate. This is why callers that compare against ErrorCode
        /// only see it in proxy mode.
        /// </summary>
        private static async Task<string> ExecuteRequest(string json, string url)
        {

                if (Global.proxyFlag == 0)
                {
                    using (var httpClient = new HttpClient())
                    using (var request = new HttpRequestMessage(new HttpMethod("GET"), url))
                    {
                        // TryAddWithoutValidation avoids the header parser rejecting the value and
                        // does not throw on failure.
                        request.Headers.TryAddWithoutValidation("X-MBX-APIKEY", ApiKey);
                        var response = await httpClient.SendAsync(request);

                    string ResultMSG = await response.Content.ReadAsStringAsync();

                    return ResultMSG;
                    }
                }
                else
                {
                    try
                    {
                        // Unlike TestProxyConnection, this handler leaves PreAuthenticate and the
                        // connection limit at their defaults.
                        var hand = new HttpClientHandler { Proxy = new WebProxy(Global.proxyServer, false, null, new NetworkCredential(Global.proxyUsername, Global.proxyPassword)) };

                        using (HttpClient httpClient = new HttpClient(hand))
                        using (var request = new HttpRequestMessage(new HttpMethod("GET"), url))
                        {
                            request.Headers.TryAddWithoutValidation("X-MBX-APIKEY", ApiKey);
                            var response = await httpClient.SendAsync(request);

                            string ResultMSG = await response.Content.ReadAsStringAsync();

                            return ResultMSG;
                        }
                    }
                    catch (Exception Excep)
                    {
                        Global.ReportData += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + (Excep.InnerException ?? Excep).Message + " " + url + "\n";
                        return Global.ErrorCode;
                    }
                }
        }

        /// <summary>
        /// Same flow as ExecuteRequest, but with the HTTP verb taken from method; POST, PUT and
        /// DELETE calls here still carry all parameters in the URL and send no body.
        /// </summary>
        private static async Task<string> ExecuteMethodRequest(string json, string url, string method)
        {

                if (Global.proxyFlag == 0)
                {
                    using (var httpClient = new HttpClient())
                    using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                    {
                        request.Headers.TryAddWithoutValidation("X-MBX-APIKEY", ApiKey);
                        var response = await httpClient.SendAsync(request);

                    string ResultMSG = await response.Content.ReadAsStringAsync();

                    return ResultMSG;
                    }
                }
                else
                {
                    try
                    {
                        var hand = new HttpClientHandler { Proxy = new WebProxy(Global.proxyServer, false, null, new NetworkCredential(Global.proxyUsername, Global.proxyPassword)) };

                        using (HttpClient httpClient = new HttpClient(hand))
                        using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                        {
                            request.Headers.TryAddWithoutValidation("X-MBX-APIKEY", ApiKey);
                            var response = await httpClient.SendAsync(request);

                            string ResultMSG = await response.Content.ReadAsStringAsync();

                            return ResultMSG;
                        }
                    }
                    catch (Exception Excep)
                    {
                        Global.ReportData += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + (Excep.InnerException ?? Excep).Message + " " + url + "\n";
                        return Global.ErrorCode;
                    }
                }

        }

        #region MainFunctions
        /// <summary>
        /// Flattened view of one exchangeInfo symbol; the three filter fields stay 0 when that
        /// filter is absent from the symbol's list.
        /// </summary>
        public class SymbolDetails
        {
            public string symbol { get; set; }
            public string status { get; set; }
            public string baseAsset { get; set; }
            public string quoteAsset { get; set; }
            public double filters_LOT_SIZE_stepSize { get; set; }
            public double filters_PRICE_FILTER_tickSize { get; set; }
            public double filters_MIN_NOTIONAL_minNotional { get; set; }
        }


        /// <summary>
        /// details maps a full pair name to the currency code it was matched for, and details2 maps
        /// the code back to that pair; both are filled together by the symbol loaders, and details2
        /// holds only the first pair found for each code.
        /// </summary>
        public static Dictionary<string, string> details = new Dictionary<string, string>();
        public static Dictionary<string, string> details2 = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by pair names of the form currency+"BTC": precision and min both hold the LOT_SIZE
        /// step, price_precision the PRICE_FILTER tick, and minNotional the MIN_NOTIONAL value. The
        /// order methods index these by symbol and throw KeyNotFoundException for a pair that was
        /// never loaded.
        /// </summary>
        public static Dictionary<string, double> precision = new Dictionary<string, double>();
        public static Dictionary<string, double> price_precision = new Dictionary<string, double>();
        public static Dictionary<string, double> min = new Dictionary<string, double>();
        public static Dictionary<string, double> minNotional = new Dictionary<string, double>();
        /// <summary>
        /// GetBalancesAll rebuilds these two by copying what balFull holds after each balance
        /// fetch; balFree is a snapshot taken between the two fetches.
        /// </summary>
        public static Dictionary<string, double> balFree = new Dictionary<string, double>();
        public static Dictionary<string, double> balFull = new Dictionary<string, double>();
        public static Dictionary<string, double> balFreeMargin = new Dictionary<string, double>();
        public static Dictionary<string, double> balLockedMargin = new Dictionary<string, double>();
        public static Dictionary<string, double> balBorrowedMargin = new Dictionary<string, double>();
        public static Dictionary<string, double> balNetMargin = new Dictionary<string, double>();
        public static List<string> Futures = new List<string>();
        public static int histBuyCount;
        public static int buyCount;
        public static int posCount;

        /// <summary>
        /// Fetches best bid and ask for every symbol and keeps only symbols longer than five
        /// characters, so "ETHBTC" (6) is kept and a 5-character name is dropped. Prices are copied
        /// into fresh Quotes objects.
        /// </summary>
        public static async Task<List<Quotes>> GetQuotes()
        {
            var requestUri = BaseUrl + "/api/v3/ticker/bookTicker";
            
            List<Quotes> list = new List<Quotes>();

                string json = await ExecuteRequest("", requestUri);

                List<Quotes> tickers = JsonConvert.DeserializeObject<List<Quotes>>(json);
                foreach (Quotes item in tickers)
                {
                    if (item.Symbol.Length > 5)
                    {
                        // A negative price only raises a message box on the UI thread; the entry
                        // is still added to the list.
                        if (item.BidPrice < 0 || item.AskPrice < 0)
                        {
                            MessageBox.Show(item.Symbol + " " + item.BidPrice + " " + item.AskPrice + " " + item.BidPrice);
                        }
                        list.Add(new Quotes
                        {
                            Symbol = item.Symbol,
                            BidPrice = item.BidPrice,
                            AskPrice = item.AskPrice
                        });
                    }
                }

            return list;
        }

        /// <summary>
        /// Loads exchangeInfo and keeps every symbol whose base or quote asset is one of BTC, BNB,
        /// ETH, XRP, TUSD, USD, USDT or USDC, pulling the three filter values out of its filters
        /// array. The result keeps the exchange's symbol order, which GetSymbolDetailsFull relies
        /// on when it picks the first match.
        /// </summary>
        public static async Task<List<SymbolDetails>> GetSymbolDetails()
        {
            var requestUri = BaseUrl + "/api/v3/exchangeInfo";

            List<SymbolDetails> list = new List<SymbolDetails>();

            string response = await ExecuteRequest("", requestUri);

                SymbolDetails parsed = JsonConvert.DeserializeObject<SymbolDetails>(response);
                // Read as dynamic JSON so that symbols and filters can be walked by field name
                // without a full model.
                dynamic info = JsonConvert.DeserializeObject(response);

                foreach (var symbol in info.symbols)
                {
                    if (Convert.ToString(symbol.quoteAsset) == "BTC" || Convert.ToString(symbol.quoteAsset) == "BNB" || Convert.ToString(symbol.quoteAsset) == "ETH" ||
                        Convert.ToString(symbol.quoteAsset) == "XRP" || Convert.ToString(symbol.quoteAsset) == "TUSD" || Convert.ToString(symbol.quoteAsset) == "USD" ||
                        Convert.ToString(symbol.quoteAsset) == "USDT" || Convert.ToString(symbol.quoteAsset) == "USDC" ||
                        Convert.ToString(symbol.baseAsset) == "BTC" || Convert.ToString(symbol.baseAsset) == "BNB" || 
                        Convert.ToString(symbol.baseAsset) == "ETH" || Convert.ToString(symbol.baseAsset) == "XRP" || Convert.ToString(symbol.baseAsset) == "TUSD" ||
                        Convert.ToString(symbol.baseAsset) == "USD" || Convert.ToString(symbol.baseAsset) == "USDT" || Convert.ToString(symbol.baseAsset) == "USDC")
                    {
                        // Reset for each symbol, so a missing filter yields 0 rather than the
                        // previous symbol's value; if a filter type appears twice, the later one
                        // wins.
                        double filters_LOT_SIZE_stepSize = 0, filters_PRICE_FILTER_tickSize = 0, filters_MIN_NOTIONAL_minNotional = 0;
                        foreach (var f in symbol.filters)
                        {
                            // Null entries in the filters array are skipped; without this check
                            // the member accesses below would throw.
                            if (f == null) continue;
                            if (Convert.ToString(f.filterType) == "LOT_SIZE") filters_LOT_SIZE_stepSize = Convert.ToDouble(f.stepSize);
                            if (Convert.ToString(f.filterType) == "PRICE_FILTER") filters_PRICE_FILTER_tickSize = Convert.ToDouble(f.tickSize);
                            if (Convert.ToString(f.filterType) == "MIN_NOTIONAL") filters_MIN_NOTIONAL_minNotional = Convert.ToDouble(f.minNotional);
                        }


                        SymbolDetails symbolDetails = new SymbolDetails
                        {
                            baseAsset = Convert.ToString(symbol.baseAsset),
                            quoteAsset = Convert.ToString(symbol.quoteAsset),
                            status = Convert.ToString(symbol.status),
                            symbol = Convert.ToString(symbol.symbol),
                            filters_LOT_SIZE_stepSize = filters_LOT_SIZE_stepSize,
                            filters_PRICE_FILTER_tickSize = filters_PRICE_FILTER_tickSize,
                            filters_MIN_NOTIONAL_minNotional = filters_MIN_NOTIONAL_minNotional,
                        };

                        list.Add(symbolDetails);
                    }
                }

            return list;

        }

        /// <summary>
        /// Both this and GetBalancesFull return whatever AccountInformation yields; choosing
        /// between them makes no difference to the request made here.
        /// </summary>
        public static async Task<Dictionary<string, double>> GetBalancesFree()
        {
            List<string> curr_list;

                curr_list = Global.AltCurrencies;

                var balance = FreeBalance;
                return await AccountInformation();
        }

        public static async Task<Dictionary<string, double>> GetBalancesFull()
        {
            List<string> curr_list;

                curr_list = Global.AltCurrencies;

                var balance = FullBalance;
                return await AccountInformation();

        }

        /// <summary>
        /// For every code in Global.AllCurrencies, scans the filtered symbol list in order, maps
        /// the code to the first pair whose name contains it, and records filters for the exact
        /// pair code+"BTC". Containment matches either side of a pair: for "BTC", a list starting
        /// "ETHBTC", "BTCUSDT" maps BTC to "ETHBTC". The filter dictionaries use Add, so calling
        /// this a second time without clearing them throws ArgumentException for the first repeated
        /// pair.
        /// </summary>
        public static async Task<bool> GetSymbolDetailsFull()
        {
            List<SymbolDetails> detailsList = await GetSymbolDetails();

            foreach (var sym in Global.AllCurrencies)
            {
                foreach (var item in detailsList)
                {
                    // The details2 check keeps one pair per code, so ETH followed by "ETHBTC" then
                    // "ETHUSDT" maps to "ETHBTC" only.
                    if (item.symbol.Contains(sym) && !details2.ContainsKey(sym))
                    {
                        details.Add(item.symbol, sym);
                        details2.Add(sym, item.symbol);
                    }
                    // Only the BTC-quoted pair gets precision entries; a currency with only USDT
                    // pairs gets a details mapping but no precision, and sending an order for it
                    // fails on lookup.
                    if (item.symbol == sym + "BTC")
                    {
                        precision.Add(item.symbol, item.filters_LOT_SIZE_stepSize);
                        price_precision.Add(item.symbol, item.filters_PRICE_FILTER_tickSize);
                        min.Add(item.symbol, item.filters_LOT_SIZE_stepSize);
                        minNotional.Add(item.symbol, item.filters_MIN_NOTIONAL_minNotional);
                    }
                }
            }


            return true;
        }

        public class Symb
        {
            public string sym;
            public int qty;
        }

        public class Exchange
        {
            public Symb[] symbols;
            public RateL[] rateLimits;
        }

        /// <summary>
        /// Property names follow the exchange's filter fields, so Json.NET can bind a filter object
        /// directly onto this class.
        /// </summary>
        public class Filters
        {
            public double maxQty { get; set; }
            public double minQty { get; set; }
            public double minNotional { get; set; }
            public double stepSize { get; set; }
            public double tickSize { get; set; }
        }

        public partial class Leverage
        {
            public int initialLeverage { get; set; }
        }

        public class MaxNotional
        {
            public int value { get; set; }
        }

        public class LeverageBracket
        {
            public double qtyLoweBound { get; set; }
            public double qtyUpperBound { get; set; }
            public double maxLeverage { get; set; }
        }

        /// <summary>
        /// Mirrors a rate-limit entry from exchangeInfo: type, interval unit, interval count and
        /// the request limit for that window.
        /// </summary>
        public class RateL
        {
            public string rateLimitType { get; set; }
            public string interval { get; set; }
            public int intervalNum { get; set; }
            public int limit { get; set; }
            public int res { get; set; }
        }

        public class Record
        {
            public long orderId { get; set; }
            public bool isMaker { get; set; }
            public string symbol { get; set; }
            public string asset { get; set; }
            public double amount { get; set; }
            public string transactionTime { get; set; }
            public int status { get; set; }
            public long txId { get; set; }
            public string txKey { get; set; }
        }

        #endregion

        #region ExchangeInfo
        /// <summary>
        /// Fetches klines for symbol at interval tf between start and end, both in epoch
        /// milliseconds, and asks for up to 2000 rows. Each raw row is [openTime, open, high, low,
        /// close, volume, closeTime, ...]; it is reordered into {high, low, close, open, opentime,
        /// closetime}, so callers must index by this order, which differs from both the API and
        /// OHLCV. The times are stored as doubles, which hold millisecond epochs exactly, since
        /// these are far below 2^53.
        /// </summary>
        public static async Task<List<double[]>> GetOHLC(string symbol, string tf, long start, long end)
        {

                var requestUri = BaseUrl + "/api/v3/klines?symbol=" + symbol + "&interval=" + tf + "" + "&startTime=" + start + "&endTime=" + end + "" + "&limit=2000";

            double last_close = 0;
            List<double[]> candles = new List<double[]>();

            string response = await ExecuteRequest("", requestUri);

                dynamic klines = JsonConvert.DeserializeObject(response);
                foreach (var result in klines)
                {
                    double open, high, low, close, volume;

                    high = Convert.ToDouble(result[2]);
                    low = Convert.ToDouble(result[3]);
                    close = Convert.ToDouble(result[4]);
                    open = Convert.ToDouble(result[1]);

                    long opentime = Convert.ToInt64(result[0]);
                    long closetime = Convert.ToInt64(result[6]);

                    double[] candle = { high, low, close, open, opentime, closetime };
                    candles.Add(candle);
                }

            return candles;
        }
        #endregion

        #region Trading
        /// <summary>
        /// Places a spot order and returns the raw reply with the signed query text appended.
        /// Quantity is rounded down by Global.RoundDown to the pair's step; precision is used for
        /// pairs containing "BTC" and min otherwise, and both come from the same LOT_SIZE step.
        /// Quantity and price are then formatted with StepFormat under en-GB rules, so the decimal
        /// separator is always "." whatever the machine culture.
        /// </summary>
        public static async Task<string> SendOrder(string symbol, string side, string type, double quantity, double price)
        {

                var requestUri = BaseUrl + "/api/v3/order";

                var client_order_id = Global.GenerateClientOrderId(20);
                var quant = Global.RoundDown(quantity, price, symbol.Contains("BTC") ? precision[symbol] : min[symbol]);
                var quant2 = quant.ToString(Global.mdlBasket.StepFormat(precision[symbol]), System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
                var price1 = price.ToString(Global.mdlBasket.StepFormat(price_precision[symbol]), System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);

                // A formatted value in exponent form is rebuilt as plain decimal text: the
                // mantissa digits, with the point and the "E-nn" part removed ("1.5E-05" gives
                // "15"), follow "0." and a run of zeros that Global.mdlBasket.Zeros sizes from the
                // exponent. The exchange expects plain decimal numbers.
                if (quant2.Contains("E")) quant2 = "0." + Global.mdlBasket.Zeros(Convert.ToInt32(quant2.Substring(quant2.IndexOf("E") + 1)) - 1) + quant2.Replace(".", "").Replace("E-" + quant2.Substring(quant2.IndexOf("E") + 2), "");
                if (price1.Contains("E")) price1 = "0." + Global.mdlBasket.Zeros(Convert.ToInt32(price1.Substring(price1.IndexOf("E") + 1)) - 1) + price1.Replace(".", "").Replace("E-" + price1.Substring(price1.IndexOf("E") + 2), "");

                if (type == "MARKET") price1 = await Global.GetMarketPrice(symbol, side);

                var responseString = "";
                var json = "";
                // Uses the local clock, unlike SendOrderMKT, which asks the server; the two
                // timestamps differ by any local clock drift.
                long epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                // LIMIT orders add timeInForce=GTC and the price; any other type sends only the
                // quantity. In both branches the braced string is replaced at the end, and what is
                // sent is post_data plus its signature.
                if (type == "LIMIT")
                {
                    json = "{" + "symbol=" + symbol + "&side=" + side + "&type=" + type + "&timeInForce=" + "GTC" + "&quantity=" + quant2 + "" + "&price=" + price1 + "&newOrderRespType=RESULT" + "" + "&newClientOrderId=" + client_order_id + "&timestamp=" + epoch + "" + "}";
                    string post_data = "symbol=" + symbol + "&side=" + side + "&type=" + type + "&timeInForce=" + "GTC" + "&quantity=" + quant2 + "" + "&price=" + price1 + "&newOrderRespType=RESULT" + "&newClientOrderId=" + client_order_id + "&timestamp=" + epoch + "" ;

                    string signature = GenerateSignature(Secret, post_data);

                    json = "" + post_data + "&signature=" + signature + "";
                }
                else
                {
                    // The id placed in the signed text comes from a separate GenerateClientOrderId
                    // call, so it is not client_order_id and differs from the id in this braced
                    // string.
                    json = "{" + "symbol=" + symbol + "&side=" + side + "&type=" + type + "&quantity=" + quant2 + "&newOrderRespType=RESULT" + "&newClientOrderId=" + Global.GenerateClientOrderId(20) + "&timestamp=" + epoch + "" + "}";

                    string post_data = "symbol=" + symbol + "&side=" + side + "&type=" + type + "&quantity=" + quant2 + "&newOrderRespType=RESULT" + "&newClientOrderId=" + Global.GenerateClientOrderId(20) + "&timestamp=" + epoch + "";
                    string signature = GenerateSignature(Secret, post_data);

                    json = "" + post_data + "&signature=" + signature + "";
                }

                    // The parameters go in the URL query of a POST with no body; the same text was
                    // signed, so the two must not drift apart.
                    responseString = await ExecuteMethodRequest(json, requestUri + "?" + json, "POST");

            // The reply JSON is followed directly by the query string, so any caller that parses
            // the reply must split it from that trailing text first.
            return responseString + json;
        }

        /// <summary>
        /// Market order variant that rounds the quantity with a price of 0, timestamps with the
        /// exchange's clock and allows a 5000 ms receive window. It returns the reply followed by
        /// the signed query text, like SendOrder.
        /// </summary>
        public static async Task<string> SendOrderMKT(string symbol, string side, double quantity)
        {

                var requestUri = BaseUrl + "/api/v3/order";
                var client_order_id = Global.GenerateClientOrderId(20);
                var quant = Global.RoundDown(quantity, 0, symbol.Contains("BTC") ? precision[symbol] : min[symbol]);
                var quant2 = quant.ToString(Global.mdlBasket.StepFormat(precision[symbol]), System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);

                // We use compact notation, so adjust the string if it 
                // has an exponent part.
                if (quant2.Contains("E"))
                {
                    quant2 = "0." + Global.mdlBasket.Zeros(Convert.ToInt32(quant2.Substring(quant2.IndexOf("E") + 1)) - 1) + quant2.Replace(".", "").Replace("E-" + quant2.Substring(quant2.IndexOf("E") + 2), "");
                }



                // GenerateTimeStamp is awaited inside the concatenation, so one extra direct round
                // trip happens before signing, and it can throw without going through the proxy
                // logic.
                var json = "symbol=" + symbol + "&side=" + side + "&type=MARKET&quantity=" + quant2 + "&newOrderRespType=RESULT&newClientOrderId=" + client_order_id + "&recvWindow=5000&timestamp=" + await GenerateTimeStamp();
                json = json + "&signature=" + GenerateSignature(Secret, json);
                var responseString = await ExecuteMethodRequest(json, requestUri + "?" + json, "POST");

                return responseString + json;
        }
        #endregion

        #region Depth and deposit address
        public partial class Depth
        {
            /// <summary>
            /// bids and asks bind as [level, column] arrays, where column 0 is price and column 1
            /// is quantity, in the order the exchange returns them.
            /// </summary>
            public int lastUpdateId { get; set; }
            public double[,] bids;
            public double[,] asks;

        }

        /// <summary>
        /// Fetches the order book for one symbol and deserializes it into Depth. The request is
        /// signed with server time even though the exchange does not require a signature here; on
        /// the proxy path an ErrorCode reply reaches the deserializer as plain text.
        /// </summary>
        public static async Task<Depth> GetLevel2Data(string symbol)
        {
            var requestUri = BaseUrl + "/api/v3/depth";

            List<Depth> list = new List<Depth>();
            var post_data = "symbol=" + symbol + "&timestamp=" + await GenerateTimeStamp();
            var signature = GenerateSignature(Secret, post_data);
            post_data = post_data + "&signature=" + signature;
            string response = await ExecuteRequest(post_data, requestUri + "?" + post_data);

            Depth depth = JsonConvert.DeserializeObject<Depth>(response);

            return depth;
        }


        /// <summary>
        /// Requests the deposit address for BNB only, with receive window RECV_WINDOW, and returns
        /// it as Wallet. GenerateTimeStamp runs twice; only the second value, the one in post_data,
        /// is signed and sent.
        /// </summary>
        public static async Task<Wallet> GetAddress()
            {
            var requestUri = BaseUrl + "/wapi/v3/depositAddress.html";


            string json;

                json = "{" + "asset=BNB" + "&recvWindow=" + RECV_WINDOW + "&timestamp=" + await GenerateTimeStamp() + "" + "}";


                var post_data = "asset=BNB" + "&recvWindow=" + RECV_WINDOW + "&timestamp=" + await GenerateTimeStamp();

                var signature = GenerateSignature(Secret, post_data);

                post_data = post_data + "&signature=" + signature ;
                requestUri = requestUri + '?' + post_data;

                    string response = await ExecuteRequest("" ,requestUri);

                    return JsonConvert.DeserializeObject<Wallet>(response);

        }

        #endregion

        #region GetOpenOrders
        public partial class OpenOrders
        {
            public double executedQty { get; set; }
            public string status { get; set; }
            public long time { get; set; }
        }

        /// <summary>
        /// Lists open spot orders across all symbols, with a signature over a local timestamp. It
        /// returns null only when the proxied call fails; an empty JSON array gives an empty list.
        /// </summary>
        public static async Task<List<OpenOrders>> GetOpenOrdersSpot()
        {
            var requestUri = BaseUrl + "/api/v3/openOrders";

            List<OpenOrders> list = new List<OpenOrders>();

            Int64 epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string post_data = "timestamp=" + epoch;
                string signature = GenerateSignature(Secret, post_data);
                post_data = post_data + "&signature=" + signature;


            string response = await ExecuteRequest(post_data, requestUri + '?' + post_data);

            if (response == Global.ErrorCode) { return null; }

            dynamic orders = JsonConvert.DeserializeObject(response);

            // Each dynamic JValue converts implicitly to the target property's type, so a field
            // missing from the reply or holding text that cannot convert throws at that
            // assignment.
            foreach (var item in orders)
                {
                    list.Add(new OpenOrders
                    {
                        Symbol = item.symbol,
                        executedQty = item.executedQty,
                        ID = item.orderId,
                        Quantity = item.origQty,
                        Price = item.price,
                        Side = item.side,
                        status = item.status,
                        Type = item.type,
                        time = item.time
                    });
                }

            return list;

        }
        #endregion

        #region Cancel
        /// <summary>
        /// Cancels one spot order by symbol and exchange order id with a signed DELETE; the raw
        /// reply is returned unparsed, including error objects.
        /// </summary>
        public static async Task<string> CancelOrder(string symbol, long ordID)
        {
                var requestUri = BaseUrl + "/api/v3/order";

                var json = "";

                long epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();


                    json = "{" + "symbol=" + symbol + "&orderId=" + ordID + "&timestamp=" + epoch + "" + "}";

                    string post_data = "symbol=" + symbol + "&orderId=" + ordID + "&timestamp=" + epoch + "";
                    string signature = GenerateSignature(Secret, post_data);
                    json =  "" + post_data + "&signature=" + signature + "";

                var responseString = await ExecuteMethodRequest(json, requestUri + '?' + json, "DELETE");

                return responseString;
        }
        #endregion

        #region UserData

        /// <summary>
        /// Opens a user data stream with an empty POST that carries only the API key header; it is
        /// not signed. It always uses a direct HttpClient, whatever Global.proxyFlag says, and
        /// returns the raw JSON that holds the listen key.
        /// </summary>
        public static async Task<string> CreateListenKey()
        {

                byte[] keyBytes = ASCIIEncoding.UTF8.GetBytes(ApiKey);
                var responseString = string.Join(" ", keyBytes);

                var requestUri = BaseUrl + "/api/v3/userDataStream";

                var client_order_id = Global.GenerateClientOrderId(20);

                long epoch = Int64.Parse(System.DateTime.Now.ToString("yyyyMMddhhmmssfff"));

                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("X-MBX-APIKEY", ApiKey);

                    var content = await httpClient.PostAsync(requestUri, new StringContent(""));

                    string response = await content.Content.ReadAsStringAsync();

                    return response;
                }

        }

        /// <summary>
        /// Refreshes an existing listen key with an unsigned PUT; the key travels in the query
        /// string and the proxy setting applies.
        /// </summary>
        public static async Task<string> KeepListenKey(string key)
        {
            var requestUri = BaseUrl + "/api/v3/userDataStream?listenKey=" + key;

            string response = await ExecuteMethodRequest("" , requestUri, "PUT");

            return response;
        }

        /// <summary>
        /// Closes the stream for the given listen key with an unsigned DELETE and returns the raw
        /// reply.
        /// </summary>
        public static async Task<string> DeleteListenKey(string key)
        {

                var requestUri = BaseUrl + "/api/v3/userDataStream?listenKey=" + key;

                long epoch = Int64.Parse(System.DateTime.Now.ToString("yyyyMMddhhmmssfff"));

                string response = await ExecuteMethodRequest("" , requestUri, "DELETE");

                return response;

        }
        #endregion

        /// <summary>
        /// Refreshes both balance tables in a fixed order: clear balFull, fetch, copy balFull into
        /// balFree, clear balFull again, then fetch again. The copy has to sit between the two
        /// fetches, because balFree is built from whatever the first fetch left in balFull. It
        /// always returns true; failures surface as exceptions or as empty tables.
        /// </summary>
        public static async Task<bool> GetBalancesAll()
        {
            balFull.Clear();
            await GetBalancesFree();
            balFree.Clear();
            foreach (var curr in balFull)
            {
                balFree.Add(curr.Key, curr.Value);
            }

            balFull.Clear();
            await GetBalancesFull();
            foreach (var pair in balFree)
            {
                // Only when Global.AltCurrencies is empty, every non-BTC key present in balFree is
                // removed from balFull. For example, balFree {BTC, ETH} and balFull {BTC, ETH,
                // BNB} leave balFull as {BTC, BNB}.
                if (pair.Key != "BTC" && Global.AltCurrencies.Count == 0)
                {
                    if (balFull.ContainsKey(pair.Key))
                    {
                        balFull.Remove(pair.Key);
                    }
                }
            }

            return true;
        }

        public partial class HistOrders
        {
            public string side { get; set; }
            public string symbol { get; set; }
        }

        /// <summary>
        /// Fetches the most recent limit klines for symbol at interval tf, with no time range. Rows
        /// use the same {high, low, close, open, opentime, closetime} layout as GetOHLC.
        /// </summary>
        public static async Task<List<double[]>> GetOHLCLast(string symbol, string tf, int limit)
        {
                var requestUri = BaseUrl + "/api/v3/klines?symbol=" + symbol + "&interval=" + tf + "" + "&limit=" + limit + "";

            double last_close = 0;
            List<double[]> candles = new List<double[]>();

            string response = await ExecuteRequest("", requestUri);

                dynamic klines = JsonConvert.DeserializeObject(response);
                foreach (var result in klines)
                {
                    double open, high, low, close, volume;

                    high = Convert.ToDouble(result[2]);
                    low = Convert.ToDouble(result[3]);
                    close = Convert.ToDouble(result[4]);
                    open = Convert.ToDouble(result[1]);

                    long opentime = Convert.ToInt64(result[0]);
                    long closetime = Convert.ToInt64(result[6]);

                    double[] candle = { high, low, close, open, opentime, closetime };
                    candles.Add(candle);
                }
            return candles;

        }

        /// <summary>
        /// Named form of a candle; its field order does not match the positional arrays returned by
        /// GetOHLC and GetOHLCLast.
        /// </summary>
        public class OHLCV
        {
            public double open;
            public double high;
            public double low;
            public Int64 opentime;
            public double close;
            public Int64 closetime;

        }

        #region History
        /// <summary>
        /// Loads the account's spot trades for one symbol, signed with the local clock. Unlike
        /// GetHistoryMargin, side is not set here and stays null on every entry.
        /// </summary>
        public static async Task<List<HistOrders>> GetHistory(string symbol)
        {
            var requestUri = BaseUrl + "/api/v3/myTrades";

            List<HistOrders> list = new List<HistOrders>();

                long epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

                string post_data = "symbol=" + symbol + "&timestamp=" + epoch;

                string signature = GenerateSignature(Secret, post_data);
                post_data = post_data + "&signature=" + signature;

                string response = await ExecuteRequest(post_data, requestUri + "?" + post_data);

                dynamic trades = JsonConvert.DeserializeObject(response);

                foreach (var item in trades)
                    {
                        list.Add(new HistOrders
                        {
                            symbol = item.symbol,
                            Price = item.price,
                            Time = item.time,
                            ID = item.orderId
                        });
                    }



            return list;
        }
        #endregion

        public static async Task<double> GetMaxBorrowable(string currency)
            {

                long epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                var requestUri = BaseUrl + "/sapi/v1/margin/maxBorrowable";
                string post_data = "asset=" + currency + "&timestamp=" + epoch;
                string signature = GenerateSignature(Secret, post_data);
                // The signed text is rebuilt with the same parameters in the same order, so the
                // signature still matches what is sent.
                post_data = "asset=" + currency + "&timestamp=" + epoch + "&signature=" + signature;

                string response = await ExecuteRequest(post_data, requestUri + '?' + post_data);

                if (response == Global.ErrorCode) { return -1; }
                dynamic answer = JsonConvert.DeserializeObject(response);

                return Convert.ToDouble(answer.amount);

        }

        //Margin

        public static async Task<List<OpenOrders>> GetOpenOrdersMargin()
        {
            // Margin counterpart of GetOpenOrdersSpot: same signing, the same null-on-ErrorCode
            // rule and the same field mapping, against the margin endpoint.
            var requestUri = BaseUrl + "/sapi/v1/margin/openOrders";

            List<OpenOrders> list = new List<OpenOrders>();
                long epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                string post_data = "timestamp=" + epoch;
                string signature = GenerateSignature(Secret, post_data);
                post_data = post_data + "&signature=" + signature;



            string response = await ExecuteRequest(post_data, requestUri + '?' + post_data);

            if (response == Global.ErrorCode) { return null; }

            dynamic orders = JsonConvert.DeserializeObject(response);

            foreach (var item in orders)
                {
                    list.Add(new OpenOrders
                    {
                        Symbol = item.symbol,
                        executedQty = item.executedQty,
                        ID = item.orderId,
                        Quantity = item.origQty,
                        Price = item.price,
                        Side = item.side,
                        status = item.status,
                        Type = item.type,
                        time = item.time
                    });
                }

            return list;

        }

        public partial class AccountDetails
        {
            /// <summary>
            /// Shape of one margin balance entry: free, locked, borrowed and interest amounts, plus
            /// netAsset, for a single asset.
            /// </summary>
            public class Balances
            {
                public string asset { get; set; }
                public double borrowed { get; set; }
                public double free { get; set; }
                public double interest { get; set; }
                public double locked { get; set; }
                public double netAsset { get; set; }
            }

        }

        /// <summary>
        /// Fetches the cross-margin account with a signed GET and deserializes it into
        /// AccountDetails; it returns null only when the proxied call fails.
        /// </summary>
        public static async Task<AccountDetails> GetAccountDetailsMargin()
        {
            var requestUri = BaseUrl + "/sapi/v1/margin/account";

                long epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                string post_data = "timestamp=" + epoch;
                string signature = GenerateSignature(Secret, post_data);
                post_data = post_data + "&signature=" + signature;


            string response = await ExecuteRequest("" , requestUri + '?' + post_data);

            if (response == Global.ErrorCode) { return null; }

                AccountDetails obj = JsonConvert.DeserializeObject<AccountDetails>(response);

                return obj;


        }

        /// <summary>
        /// Repays summa of currency with a signed POST and returns the transaction id, or -1 when
        /// the call fails or the reply has no tranId, as with an error object. The signed amount is
        /// formatted by NtoStr; the braced string that uses the raw double is replaced before
        /// sending.
        /// </summary>
        public static async Task<long> RepayLoan(string currency, double summa)
        {
            Int64 epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                var requestUri = BaseUrl + "/sapi/v1/margin/repay";

                var json = "";

                    json = "{" + "asset=" + currency + "&amount=" + summa + "&type=EXACT" + "&timestamp=" + epoch + "" + "}";

                    string post_data = "asset=" + currency + "&amount=" + NtoStr(summa) + "&type=EXACT" + "&timestamp=" + epoch + "";
                    string signature = GenerateSignature(Secret, post_data);
                    json =  "" + post_data + "&signature=" + signature + "";



                var responseString = await ExecuteMethodRequest(json, requestUri + '?' + json, "POST");

                if (responseString == Global.ErrorCode) { return -1; }

                dynamic answer = JsonConvert.DeserializeObject(responseString);


                // The dynamic tranId converts to the method's long return type; a non-numeric
                // value would throw here.
                if (answer.tranId != null) return answer.tranId;

            return -1;
        }


            /// <summary>
            /// Borrows summa of currency on margin, with the same flow and return rules as
            /// RepayLoan but without type=EXACT.
            /// </summary>
            public static async Task<long> GetMarginLoan(string currency, double summa)
            {
                Int64 epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                var requestUri = BaseUrl + "/sapi/v1/margin/loan";

                var json = "";

                    json = "{" + "asset=" + currency + "&amount=" + summa + "&timestamp=" + epoch + "" + "}";

                    string post_data = "asset=" + currency + "&amount=" + NtoStr(summa) + "&timestamp=" + epoch + "";
                    string signature = GenerateSignature(Secret, post_data);
                    json =  "" + post_data + "&signature=" + signature + "";

                var responseString = await ExecuteMethodRequest(json, requestUri + '?' + json, "POST");

                if (responseString == Global.ErrorCode) { return -1; }

                dynamic answer = JsonConvert.DeserializeObject(responseString);


                if (answer.tranId != null) return answer.tranId;


            return -1;
        }

        /// <summary>
        /// Margin order variant of SendOrder. RoundDown gets an extra argument of 0.00009, and
        /// every order carries sideEffectType=AUTO_REPAY. LIMIT orders here send no timeInForce,
        /// and the epoch is taken separately inside each branch.
        /// </summary>
        public static async Task<string> SendOrderMargin(string symbol, string side, string type, double quantity, double price)
        {
                var requestUri = BaseUrl + "/sapi/v1/margin/order";

                var client_order_id = Global.GenerateClientOrderId(20);

                var quant = Global.RoundDown(quantity, price, symbol.Contains("BTC") ? precision[symbol] : min[symbol], 0.00009);
                var price1 = price.ToString(Global.mdlBasket.StepFormat(price_precision[symbol]), System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);
                var quant2 = quant.ToString(Global.mdlBasket.StepFormat(precision[symbol]), System.Globalization.CultureInfo.GetCultureInfo("en-GB").NumberFormat);

                if (quant2.Contains("E")) quant2 = "0." + Global.mdlBasket.Zeros(Convert.ToInt32(quant2.Substring(quant2.IndexOf("E") + 1)) - 1) + quant2.Replace(".", "").Replace("E-" + quant2.Substring(quant2.IndexOf("E") + 2), "");
                if (price1.Contains("E")) price1 = "0." + Global.mdlBasket.Zeros(Convert.ToInt32(price1.Substring(price1.IndexOf("E") + 1)) - 1) + price1.Replace(".", "").Replace("E-" + price1.Substring(price1.IndexOf("E") + 2), "");

                // For market orders price1 is replaced by Global.GetMarketPrice, but the market
                // branch below does not put price1 into the request.
                if (type == "MARKET") price1 = await Global.GetMarketPrice(symbol, side);

                var json = ""  ;

                if (type == "LIMIT")
                {
                    Int64 epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    json = "{" + "symbol=" + symbol + "&side=" + side + "&type=" + type + "&quantity=" + quant2 + "" + "&price=" + price1 + "&newClientOrderId=" + client_order_id + "&timestamp=" + epoch + "&sideEffectType=AUTO_REPAY" + "" + "}";
                    string post_data = "symbol=" + symbol + "&side=" + side + "&type=" + type + "&quantity=" + quant2 + "" + "&price=" + price1 + "&newClientOrderId=" + client_order_id + "&timestamp=" + epoch + "&sideEffectType=AUTO_REPAY";
                    string signature = GenerateSignature(Secret, post_data);
                    json = "" + post_data + "&signature=" + signature + "";
                }
                else
                {
                    Int64 epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    json = "{" + "symbol=" + symbol + "&side=" + side + "&type=" + type + "&quantity=" + quant2 + "&newClientOrderId=" + Global.GenerateClientOrderId(20) + "&timestamp=" + epoch + "&sideEffectType=AUTO_REPAY" + "" + "}";

                    // As in SendOrder, a fresh GenerateClientOrderId call supplies the id, so the
                    // signed id is not client_order_id.
                    string post_data = "symbol=" + symbol + "&side=" + side + "&type=" + type + "&quantity=" + quant2 + "&newClientOrderId=" + Global.GenerateClientOrderId(20) + "&timestamp=" + epoch + "&sideEffectType=AUTO_REPAY";
                    string signature = GenerateSignature(Secret, post_data);
                    json =  "" + post_data + "&signature=" + signature + "";
                }

                var responseString = await ExecuteMethodRequest(json, requestUri + "?" + json, "POST");

                return responseString + json;

        }

        /// <summary>
        /// Same balance shape as AccountDetails.Balances, declared again under a separate outer
        /// class.
        /// </summary>
        public class AssetDetails
        {
            public class Balances
            {
                public string asset { get; set; }
                public double borrowed { get; set; }
                public double free { get; set; }
                public double interest { get; set; }
                public double locked { get; set; }
                public double netAsset { get; set; }
            }
        }

        /// <summary>
        /// Cancels one margin order with a signed DELETE that includes recvWindow=RECV_WINDOW. The
        /// full query is already in requestUri, so an empty json argument is passed.
        /// </summary>
        public static async Task<string> CancelOrderMargin(string symbol, long ordID)
        {

                var requestUri = BaseUrl + "/sapi/v1/margin/order";
                var client_order_id = Global.GenerateClientOrderId(20);

                var json = "";

                long epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

                    json = "{" + "symbol=" + symbol + "&orderId=" + ordID + "&recvWindow=" + RECV_WINDOW + "&timestamp=" + epoch + "" + "}";

                var post_data = "symbol=" + symbol + "&orderId=" + ordID  + "&recvWindow=" + RECV_WINDOW + "&timestamp=" + epoch ;
                    var signature = GenerateSignature(Secret, post_data);
                    post_data = post_data + "&signature=" + signature;
                    requestUri = requestUri + '?' + post_data;

                var responseString = await ExecuteMethodRequest("", requestUri, "DELETE");

                return responseString;
        }

        /// <summary>
        /// Loads margin trades for one symbol. side is set from isBuyer: true gives "BUY", while
        /// false or a missing field gives "SELL".
        /// </summary>
        public static async Task<List<HistOrders>> GetHistoryMargin(string symbol)
        {

                var requestUri = BaseUrl + "/sapi/v1/margin/myTrades";

                List<HistOrders> list = new List<HistOrders>();


            Int64 epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

            string post_data = "symbol=" + symbol + "&timestamp=" + epoch;
                string signature = GenerateSignature(Secret, post_data);
                post_data = post_data + "&signature=" + signature;
                requestUri = requestUri + '?' + post_data;

                string response = await ExecuteRequest("" , requestUri);

            dynamic trades = JsonConvert.DeserializeObject(response);

                foreach (var item in trades)
                {
                    list.Add(new HistOrders
                    {
                        symbol = item.symbol,
                        Price = item.price,
                        Time = item.time,
                        ID = item.orderId,
                        side = item.isBuyer == true ? "BUY" : "SELL"
                    });
                }
            return list;
        }

        /// <summary>
        /// Merges spot symbol details with the futures symbol list. Each TRADING futures symbol is
        /// added once to Futures, and those ending in "USDT" are appended to the spot list with
        /// zero filters. Mapping then works as in GetSymbolDetailsFull, but with ContainsKey
        /// guards, so repeated calls do not throw on the precision tables. Futures entries come
        /// after spot entries, so a code that also has a spot pair keeps the spot pair in details2.
        /// Appended futures entries never land in precision, because only names ending in "BTC"
        /// qualify.
        /// </summary>
        public static async Task<bool> GetSymbolFuturesFull()
        {
            var requestUri = BaseUrl + "/fapi/v1/exchangeInfo";

            List<SymbolDetails> detailsList = await GetSymbolDetails();
            string response;
                // Fetched through Global.HttpGet rather than ExecuteRequest; an empty or null
                // reply makes the method return false before any table is touched.
                response = await Global.HttpGet(requestUri);

            if (string.IsNullOrEmpty(response)) return false;
                dynamic parsed = JsonConvert.DeserializeObject(response);
                dynamic info = JsonConvert.DeserializeObject(response);

                foreach (var symbol in info.symbols)
                {
                    if (Futures.Contains(Convert.ToString(symbol.symbol)) == false && Convert.ToString(symbol.status) == "TRADING")
                    {
                        Futures.Add(Convert.ToString(symbol.symbol));
                        if (Convert.ToString(symbol.symbol).EndsWith("USDT")) detailsList.Add(new SymbolDetails { symbol = Convert.ToString(symbol.symbol), status = Convert.ToString(symbol.status) });
                    }
                }

            foreach (var sym in Global.AllCurrencies)
            {
                foreach (var item in detailsList)
                {
                    if (item.symbol.Contains(sym))
                    {
                        if (!details2.ContainsKey(sym))
                        {
                            details.Add(item.symbol, sym);
                            details2.Add(sym, item.symbol);
                        }
                    }
                    if (item.symbol == sym + "BTC")
                    {
                        if (!precision.ContainsKey(item.symbol))
                        {
                            precision.Add(item.symbol, item.filters_LOT_SIZE_stepSize);
                            price_precision.Add(item.symbol, item.filters_PRICE_FILTER_tickSize);
                            min.Add(item.symbol, item.filters_LOT_SIZE_stepSize);
                            minNotional.Add(item.symbol, item.filters_MIN_NOTIONAL_minNotional);
                        }
                    }
                }
            }


            return true;
        }
        #region Futures
        /// <summary>
        /// Futures counterpart of GetOpenOrdersSpot on the /fapi path of the same BaseUrl, with
        /// identical signing, null-on-ErrorCode behaviour and field mapping.
        /// </summary>
        public static async Task<List<OpenOrders>> GetOpenOrdersFutures()
        {
            var requestUri = BaseUrl + "/fapi/v1/openOrders";

            List<OpenOrders> list = new List<OpenOrders>();

                long epoch = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                string post_data = "timestamp=" + epoch;
                string signature = GenerateSignature(Secret, post_data);
                post_data = post_data + "&signature=" + signature;



            string response = await ExecuteRequest(post_data, requestUri + '?' + post_data);


            if (response == Global.ErrorCode) { return null; }

            dynamic orders = JsonConvert.DeserializeObject(response);

            foreach (var item in orders)
                {
                    list.Add(new OpenOrders
                    {
                        Symbol = item.symbol,
                        executedQty = item.executedQty,
                        ID = item.orderId,
                        Quantity = item.origQty,
                        Price = item.price,
                        Side = item.side,
                        status = item.status,
                        Type = item.type,
                        time = item.time
                    });
                }



            return list;

        }
        #endregion
    }
}
