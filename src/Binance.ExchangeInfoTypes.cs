/*
 * Newtonsoft.Json models for exchange replies. AccountInfo holds commission rates and a list of
 * Balances, one per asset. InfoX holds the time zone and one SymbolDetailsX per trading pair, each
 * with its list of Filter entries. TradeResult carries an order's symbol and client ID.
 * JsonProperty attributes map each reply key to a property whose name differs from it, such as
 * quoteAsset to Depo.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BasketTrader
{
    public partial class Binance
    {
        public class Balances
        {
            /// <summary>
            /// The asset code, not a trading pair, despite the property name.
            /// </summary>
            [JsonProperty("asset")]
            public string Symbol { get; set; }

            [JsonProperty("free")]
            public double Free { get; set; }

            [JsonProperty("locked")]
            public double Locked { get; set; }
        }

        public class AccountInfo
        {
            [JsonProperty("makerCommission")]
            public double Maker { get; set;}

            [JsonProperty("takerCommission")]
            public double Taker { get; set; }

            [JsonProperty("balances")]
            public List<Balances> Balance { get; set; }
        }

        public class SymbolDetailsX
        {
            [JsonProperty("symbol")]
            public string Symbol { get; set; }

            /// <summary>
            /// The asset that the pair's prices are quoted in.
            /// </summary>
            [JsonProperty("quoteAsset")]
            public string Depo { get; set; }

            [JsonProperty("baseAsset")]
            public string Base { get; set; }

            [JsonProperty("baseAssetPrecision")]
            public int Precision { get; set; }

            [JsonProperty("filters")]
            public List<Filter> Filter { get; set; }
        }

        /// <summary>
        /// One class covers every filter type. Keys that a given filterType lacks keep the default
        /// 0, so Step, Tick, Min and MinNotional only mean something for the Type that carries
        /// them.
        /// </summary>
        public class Filter
        {
            [JsonProperty("filterType")]
            public string Type { get; set; }

            [JsonProperty("stepSize")]
            public double Step { get; set; }

            [JsonProperty("tickSize")]
            public double Tick { get; set; }

            [JsonProperty("minQty")]
            public double Min { get; set; }

            [JsonProperty("minNotional")]
            public double MinNotional { get; set; }
        }

        public class InfoX
        {
            [JsonProperty("timezone")]
            public string Timezone { get; set; }

            [JsonProperty("symbols")]
            public List<SymbolDetailsX> Symbols { get; set; }
        }

        public partial class TradeResult
        {
            private int orderId;

            private long timestamp;

            private double price6;

            private double executedQty;

            [JsonProperty("symbol")]
            public string Symbol { get; set; }

            [JsonProperty("clientOrderId")]
            public string ClientID { get; set; }
        }        
    }
}
