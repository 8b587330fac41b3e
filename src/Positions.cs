/*
 * Holds one position entry read from JSON, tied to its symbol, with prices, amount and unrealized
 * profit.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace BasketTrader
{
    public partial class Binance
    {
        public class Positions
        {
            /// <summary>
            /// Price is filled from the entryPrice key, while MarkPrice takes markPrice.
            /// </summary>
            [JsonProperty("entryPrice")]
            public double Price { get; set; }

            [JsonProperty("markPrice")]
            public double MarkPrice { get; set; }

            [JsonProperty("positionAmt")]
            public double Amount { get; set; }

            [JsonProperty("unRealizedProfit")]
            public double UnrealizedProfit { get; set; }

            [JsonProperty("symbol")]
            public string Symbol { get; set; }
        }
    }
}
