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
        #region Binance functions - Fitures

        public async static Task<bool> GetBalancesAllFutures()
        {
            return true;
        }

        public async static Task<List<Positions>> GetOpenPosFutures()
        {
            return new List<Positions>();
        }

        public async static Task<List<double[]>> GetOHLCLastFutures(string symbol, string tf, int limit)
        {
            return new List<double[]>();
        }

        public static async Task<int> SetLeverageFutures(string symbol, int leverage)
        {
            return 0;
        }

        public async static Task<string> SendOrderMKTFutures(string symbol, string side, double quantity)
        {
            return "";
        }

        public async static Task<string> SendOrderLIMITFutures(string symbol, string side, string type, double quantity, double price)
        {
            return "";
        }

        public async static Task<string> SendOrderSTOPFutures(string symbol, string side, double quantity, double price)
        {
            return "";
        }

        public async static Task<string> CancelOrderFutures(string symbol, long ordID)
        {
            return "";
        }

        public async static Task<QuoteFutures> GetQuotesFutures(string symbol)
        {
            return new QuoteFutures();
        }

        public async static Task<List<HistOrdersFutures>> GetHistoryFutures(string symbol)
        {
            return new List<HistOrdersFutures>();
        }
        #endregion

        #region Binance functions
        public async static Task<long> GetTimeFut()
        {
            return 0;
        }

        public class Connect
        {
            [JsonProperty("serverTime")]
            public double ServerTime { get; set; }
        }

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

        public async static Task<List<Book>> GetBookFut()
        {
            return new List<Book>();
        }

        public class Info
        {
            [JsonProperty("timezone")]
            public string TZ { get; set; }

            [JsonProperty("symbols")]
            public List<SymbolDetails> Symbols { get; set; }
        }

        public partial class SymbolDetails
        {
            [JsonProperty("symbol")]
            public string Symbol { get; set; }
        }
        #endregion
    }
}
