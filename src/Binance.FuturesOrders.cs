/*
 * Checks a futures order's status, fetches a daily price and funding detail quote, and lists
 * recent futures orders, all as REST calls against the shared BaseUrl. The order lookup and
 * history calls are signed: they build a query with a timestamp from GenerateTimeStamp, append a
 * signature made from Secret over that exact string, then send a GET through ExecuteMethodRequest.
 * The quote call is unsigned and goes through ExecuteRequest. Each method screens the raw response
 * text before Newtonsoft.Json deserializes it, and reports failures as a sentinel string or null,
 * sometimes filling the shared static ErrorString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace BasketTrader
{
    public partial class Binance
    {
        /// <summary>
        /// Callers get three kinds of result: "Open" for NEW or PARTIALLY_FILLED, "Closed" for any
        /// other status, a short body or an invalid symbol, and "url : response" for other error
        /// bodies.
        /// </summary>
        public static async Task<string> GetOrderByOrderId(string symbol, long ordID)
        {
            string timeStamp = await GenerateTimeStamp();
            string query = "symbol=" + symbol + "&orderId=" + ordID + "&timestamp=" + timeStamp;
            // The signature covers the query built so far, so it must be appended last and cannot
            // include itself.
            query = query + "&signature=" + GenerateSignature(Secret, query);

            string url = BaseUrl + "/fapi/v1/order?" + query;
            var response = await ExecuteMethodRequest("", url, "GET");

            // This also guards the Substring(0, 5) below, which would throw on a body shorter than
            // five characters.
            if (response.Length < 5)
            {
                return "Closed";
            }
            // Error code -1100 together with the word "symbol" is read as an unknown symbol and
            // reported as "Closed".
            if (response.ToLower().Contains("code") && response.ToLower().Contains("-1100") && response.ToLower().Contains("symbol"))
            {
                ErrorString = "Invalid symbol!";
                return "Closed";
            }
            // Catches any error object, and any body that isn't a JSON object, such as an array or
            // plain text.
            if (response.Substring(0, 5) == "{\"cod" || response.Contains("\"code\"") || !response.StartsWith("{"))
            {
                return url + " : " + response;
            }
            // A status such as FILLED or CANCELED falls through to "Closed".
            string status = JsonConvert.DeserializeObject<HistOrdersFutures>(response).status;
            return status == "NEW" || status == "PARTIALLY_FILLED" ? "Open" : "Closed";
        }
        public partial class QuoteFutures
        {
            public string markPrice { get; set; }
            public string indexPrice { get; set; }
            public string estimatedSettlePrice { get; set; }
            public string lastFundingRate { get; set; }
            /// <summary>
            /// These fields are long, fundingIntervalHours is float and priceChange is double,
            /// while the rest stay strings. A response value that cannot convert to these types
            /// makes deserialization throw, and the caller turns that into null.
            /// </summary>
            public long lastFundingRateAbsolute { get; set; }
            public string estLastFundingRate { get; set; }
            public string estLastFundingRateAbsolute { get; set; }
            public string lastFundingRateCountdown { get; set; }
            public long nextFundingTime { get; set; }
            public string nextFundingRate { get; set; }
            public string domain { get; set; }
            public string openInterest { get; set; }
            public float fundingIntervalHours { get; set; }
            public long fundingTimestamp { get; set; }
            public string fundingRate { get; set; }
            public string insuranceFund { get; set; }
            public string quoteVolume { get; set; }
            public string volume { get; set; }
            public string closePrice { get; set; }
            public string openPrice { get; set; }
            public string highPrice { get; set; }
            public string lowPrice { get; set; }
            public double priceChange { get; set; }
            public string priceChangePercent { get; set; }
            public string prevClosePrice { get; set; }
        }

        public static async Task<QuoteFutures> GetQuoteByCurrencyPairFutures(string symbol)
        {
            string query = "symbol=" + symbol;
            string url = BaseUrl + "/fapi/v1/ticker/cryptocurrencyDailyStat/price/detail?" + query;

            var response = await ExecuteRequest(query, url);
            // ErrorString is set before any check, so after a successful call it still holds the
            // URL and raw response.
            Binance.ErrorString = url + " : " + response;

            // Short bodies return null before the Substring check below can throw.
            if (response.Length < 5)
            {
                Binance.ErrorString = url + " : " + response;
                return null;
            }
            if (response.ToLower().Contains("code") && response.ToLower().Contains("-1100") && response.ToLower().Contains("symbol"))
            {
                Binance.ErrorString = "Invalid symbol!";
                return null;
            }
            // Only bodies that begin with {"cod are caught here. Other error shapes reach the try
            // block.
            if (response.Substring(0, 5) == "{\"cod")
            {
                Binance.ErrorString = url + " : " + response;
                return null;
            }

            QuoteFutures quote;
            try
            {
                quote = JsonConvert.DeserializeObject<QuoteFutures>(response);
                return quote;
            }
            catch
            {
                Binance.ErrorString = "Error at: " + url + " : " + response;
                return null;
            }
        }
        public partial class HistOrdersFutures
        {
            /// <summary>
            /// The same shape serves the single-order lookup and each entry of the history list.
            /// </summary>
            public string symbol { get; set; }
            public string status { get; set; }
            public string clientOrderId { get; set; }
            public string type { get; set; }
            public string side { get; set; }
            public string origQty { get; set; }
            public string reduceOnly { get; set; }
            public string executedQty { get; set; }
            public string cumQty { get; set; }
            public string cumQuote { get; set; }
            public string avgPrice { get; set; }
            public string timeInForce { get; set; }
            public string stopPrice { get; set; }
            public string workingType { get; set; }
            public string priceProtect { get; set; }
            public string origType { get; set; }
            public string closePosition { get; set; }
            public string positionSide { get; set; }
            public long updateTime { get; set; }

        }


        public static async Task<List<HistOrdersFutures>> GetHistoricalTrades24HFutures(string symbol)
        {
            string timeStamp = await GenerateTimeStamp();
            // The window runs from GetStartTS to GetNowTS, and recvWindow widens the accepted
            // timestamp range to 60000 ms.
            string query = "symbol=" + symbol + "&startTime=" + GetStartTS() + "&endTime=" + GetNowTS() + "&recvWindow=60000&timestamp=" + timeStamp;
            query = query + "&signature=" + GenerateSignature(Secret, query);
            string url = BaseUrl + "/fapi/v1/allOrders?" + query;

            var response = await ExecuteMethodRequest("", url, "GET");

            // Characters 2 to 5 equal "code" for a body starting {"code". Skip and Take don't
            // throw on short strings.
            if (response.Skip(2).Take(4).SequenceEqual("code"))
            {
                return null;

            }
            // An empty list "[]" is under ten characters, so no orders yields null rather than an
            // empty list.
            if (response.Length < 10)
            {
                return null;
            }

            try
            {
                List<HistOrdersFutures> result = JsonConvert.DeserializeObject<List<HistOrdersFutures>>(response);
                return result;
            }
            catch
            {
                // A parse failure also yields null, so callers cannot tell it apart from an error
                // or an empty result.
                return null;
            }
        }
    }
}
