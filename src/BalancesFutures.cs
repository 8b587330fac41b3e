/*
 * One entry of the account's assets array, with each property bound by its JSON key name.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace BasketTrader
{
    public partial class Binance
    {
        public class BalancesFutures
        {
            [JsonProperty("asset")]
            public string Symbol { get; set; }

            [JsonProperty("walletBalance")]
            public double WalletBalance { get; set; }

            /// <summary>
            /// Free is read from the availableBalance key.
            /// </summary>
            [JsonProperty("availableBalance")]
            public double Free { get; set; }
        }
    }
}
