/*
 * Fetches the futures server time, with JSON-mapped classes for book-ticker and futures trade
 * records alongside. ServerTime asks TestConnection first and falls back to local UTC seconds
 * since the Unix epoch plus a suffix from Themes. TestConnection turns any failure into an empty
 * result, which ServerTime reads as the signal to fall back.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BasketTrader
{
    public partial class Binance
    {
        private const string UnexpectedResponsePrefix = "?????";

        public class Book
        {
            [JsonProperty("symbol")]
            public string Symbol { get; set; }

            [JsonProperty("bidPrice")]
            public double BidPrice { get; set; }

            [JsonProperty("bidQty")]
            public double BidQty { get; set; }

            [JsonProperty("askPrice")]
            public double AskPrice { get; set; }

            [JsonProperty("askQty")]
            public double AskQty { get; set; }
        }
        public partial class HistOrdersFutures
        {
            [JsonProperty("orderId")]
            public string OrderId { get; set; }

            [JsonProperty("price")]
            public double Price { get; set; }

            [JsonProperty("qty")]
            public double Quantity { get; set; }
            
            [JsonProperty("time")]
            public long Time { get; set; }

            [JsonProperty("buyer")]
            public bool isBuyer { get; set; }
        }
        public static async Task<string> ServerTime()
        {
            string date = null;

            // Any non-empty string from TestConnection is returned unchanged.
            if ((date = await TestConnection()) != "")
            {
                return date;
            }
            DateTime epochStart = new DateTime(1970, 1, 1);
            TimeSpan span = DateTime.UtcNow.Subtract(epochStart);
            // The cast truncates fractional seconds, so a span of 90.7 seconds yields "90".
            int diff = (int)(span.TotalSeconds); //difference between current UTC time and Unix time
            return (diff.ToString() + Themes.MillisecondsSuffix);
        }
        public static async Task<string> TestConnection()
        {
            string key = "";
            string url = BaseUrl + "/fapi/v1/time";
            string response = await ExecuteRequest(key, url);
            // Checking the length first keeps Substring(0, 5) from throwing on responses shorter
            // than five characters.
            if (response.Length < 5)
            {
                return "";
            }
            if (response.Substring(0, 5) == UnexpectedResponsePrefix)
            {
                return "";
            }
            try
            {
                // Malformed JSON throws here and lands in the catch, so callers see an empty
                // string instead of an exception.
                Connect connect = JsonConvert.DeserializeObject<Connect>(response);
                double serverTime = connect.ServerTime;
                return serverTime.ToString();
            }
            catch
            {
                return "";
            }
        }
    }
}
