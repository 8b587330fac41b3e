/*
 * Binds a JSON object with accountId, leverage and symbol keys, with Lever taking the leverage
 * value as an int.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace BasketTrader
{
    public partial class Binance
    {
        public partial class Leverage
        {
            [JsonProperty("accountId")]
            public long AccountID { get; set; }

            [JsonProperty("leverage")]
            public int Lever { get; set; }

            [JsonProperty("symbol")]
            public string Symbol { get; set; }
        }
    }
}
