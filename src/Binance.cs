/*
 * Exposes a flat set of static async entry points for futures trading and market data, and
 * declares small classes that Newtonsoft.Json fills from JSON by matching their JsonProperty
 * names. Each entry point awaits one other method of the class, passes its arguments unchanged and
 * returns that result as is. No state is held here, so the calls can be made in any order.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;


namespace BasketTrader
{
    public partial class Binance
	{
        #region Binance functions - Futures

        public async static Task<bool> GetBalancesAllFutures()
        {
            return await GetFuturesDepositAsync();
        }

        public async static Task<List<Positions>> GetOpenPosFutures()
        {
            return await GetPositions();
        }

        public async static Task<List<double[]>> GetOHLCLastFutures(string symbol, string tf, int limit)
        {
            return await GetKData(symbol, tf, limit);
        }

        public static async Task<int> SetLeverageFutures(string symbol, int leverage)
        {
            return await SetLeverage(symbol, leverage);
        }

        public async static Task<string> SendOrderMKTFutures(string symbol, string side, double quantity)
        {
            return await TradeMarket(symbol, side, quantity);
        }

        public async static Task<string> SendOrderLIMITFutures(string symbol, string side, string type, double quantity, double price)
        {
            return await FuturesLimitOrder(symbol, side, type, quantity, price);
        }

        /// <summary>
        /// Passes the order type as the fixed text "STOP", whereas SendOrderLIMITFutures lets the
        /// caller choose the type.
        /// </summary>
        public async static Task<string> SendOrderSTOPFutures(string symbol, string side, double quantity, double price)
        {
            return await TradeLimit(symbol, side, "STOP", quantity, price);
        }

        public async static Task<string> CancelOrderFutures(string symbol, long ordID)
        {
            return await CancelOpenOrder(symbol, ordID);
        }

        public async static Task<QuoteFutures> GetQuotesFutures(string symbol)
        {
            return await GetQuoteByCurrencyPairFutures(symbol);
        }

        public async static Task<List<HistOrdersFutures>> GetHistoryFutures(string symbol)
        {
            return await GetHistOrdersFutures(symbol);
        }
        #endregion

        #region Binance functions

        /// <summary>
        /// Reads the same "serverTime" field as Time, but as a double, so the value is held as a
        /// floating-point number rather than a whole number.
        /// </summary>
        public class Connect
        {
            [JsonProperty("serverTime")]
            public double ServerTime { get; set; }
        }

        /// <summary>
        /// Holds "serverTime" as a long, keeping it a whole number.
        /// </summary>
        public class Time
        {
            [JsonProperty("serverTime")]
            public long ServerTime { get; set; }
        }

        public class Symbols
        {
            [JsonProperty("symbol")]
            public string Symbol { get; set; }

            [JsonProperty("price")]
            public double Price { get; set; }
        }

        /// <summary>
        /// Every price and size is nullable, so a field that is missing from the JSON or sent as
        /// null stays null instead of becoming zero, and callers must check for null before using
        /// it.
        /// </summary>
        public class Quotes
        {
            [JsonProperty("symbol")]
            public string Symbol { get; set; }

            [JsonProperty("bidPrice")]
            public double? BidPrice { get; set; }

            [JsonProperty("askPrice")]
            public double? AskPrice { get; set; }

            [JsonProperty("bidQty")]
            public double? BidVolume { get; set; }

            [JsonProperty("askQty")]
            public double? AskVolume { get; set; }
        }

        /// <summary>
        /// Takes no symbol, so the result is a list of Book entries, not one entry for a single
        /// symbol.
        /// </summary>
        public async static Task<List<Book>> GetBookFut()
        {
            return await GetSymbolBook();
        }

        /// <summary>
        /// Maps the "timezone" field to TZ and the "symbols" array to a list of SymbolDetails
        /// entries.
        /// </summary>
        public class Info
        {
            [JsonProperty("timezone")]
            public string TZ { get; set; }

            [JsonProperty("symbols")]
            public List<SymbolDetails> Symbols { get; set; }
        }
        #endregion
    }
}
