/*
 * Holds a bid and ask quote for one symbol, each with its quantity, read from JSON by key name.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace BasketTrader
{
    public partial class Binance
    {
        public partial class QuoteFutures
        {
            /// <summary>
            /// Prices and quantities are doubles, so Newtonsoft.Json converts numeric strings as
            /// well as JSON numbers into them.
            /// </summary>
            [JsonProperty("bidPrice")]
            public double Bid { get; set; }

            [JsonProperty("askPrice")]
            public double Ask { get; set; }

            [JsonProperty("bidQty")]
            public double BidQty { get; set; }

            [JsonProperty("askQty")]
            public double AskQty { get; set; }

            [JsonProperty("symbol")]
            public string Symbol { get; set; }
        }
    }
}
