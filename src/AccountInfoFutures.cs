/*
 * Holds a futures account snapshot read from JSON by Newtonsoft.Json. Each JsonProperty attribute
 * names the JSON key that fills its property, so property names need not match the keys. The
 * "assets" array becomes a list of per-asset BalancesFutures entries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;

namespace BasketTrader
{
    public partial class Binance
    {
        public class AccountInfoFutures
        {
            [JsonProperty("totalMarginBalance")]
            public double TotalMarginBalance { get; set; }

            /// <summary>
            /// Filled from the totalInitialMargin key, even though the property is named as a
            /// balance.
            /// </summary>
            [JsonProperty("totalInitialMargin")]
            public double TotalInitialBalance { get; set; }

            [JsonProperty("totalOpenOrderInitialMargin")]
            public double TotalOpenOrderInitialMargin { get; set; }

            [JsonProperty("totalPositionInitialMargin")]
            public double TotalPositionInitialMargin { get; set; }

            [JsonProperty("totalUnrealizedProfit")]
            public double TotalUnrealizedProfit { get; set; }

            [JsonProperty("availableBalance")]
            public double AvailableBalance { get; set; }

            [JsonProperty("maxWithdrawAmount")]
            public double MaxWithdrawAmount { get; set; }

            /// <summary>
            /// Stays null when the JSON has no assets key, because the list has no initializer.
            /// </summary>
            [JsonProperty("assets")]
            public List<BalancesFutures> Balance { get; set; } 
        }
    }
}
