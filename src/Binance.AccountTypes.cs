/*
 * Plain data classes nested in Binance that Newtonsoft.Json can fill from JSON. Each JsonProperty
 * attribute binds a property to the JSON key it names, so renaming a C# property is harmless, but
 * changing an attribute string breaks the mapping. The classes share no state and need no call
 * order, and AccountDetails is the only one that holds another of them.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace BasketTrader
{
    public partial class Binance
    {
        public partial class OpenOrders
        {
            /// <summary>
            /// The order Price
            /// </summary>
            [JsonProperty("price")]
            public double Price { get; set; }
            /// <summary>
            /// The order Stop Price
            /// </summary>
            [JsonProperty("stopPrice")]
            public double StopPrice { get; set; }

            /// <summary>
            /// The order Id
            /// </summary>
            [JsonProperty("orderId")]
            public long ID { get; set; }

            /// <summary>
            /// The order Quantity
            /// </summary>
            [JsonProperty("origQty")]
            public double Quantity { get; set; }

            /// <summary>
            /// The order Type (example Limit Order)
            /// </summary>
            [JsonProperty("type")]
            public string Type { get; set; }

            /// <summary>
            /// The order Side (BUY or SELL)
            /// </summary>
            [JsonProperty("side")]
            public string Side { get; set; }
        }

        /// <summary>
        /// The property is lower-case to match its key, but the attribute already binds it, so the
        /// C# name does not affect deserialization.
        /// </summary>
        public class ListenKey
        {
            /// <summary>
            /// The Unique Id for using the user stream
            /// </summary>
            [JsonProperty("listenKey")]
            public string listenKey { get; set; }
        }

        public partial class HistOrders
        {
            /// <summary>
            /// This reads the same key as OpenOrders.ID but is typed as string, so comparing IDs
            /// across the two classes needs a conversion.
            /// </summary>
            [JsonProperty("orderId")]
            public string ID { get; set; }
            [JsonProperty("price")]
            public double Price { get; set; }
            [JsonProperty("qty")]
            public double Quantity { get; set; }
            [JsonProperty("time")]
            public long Time { get; set; }
            /// <summary>
            /// Direction is a bool here, unlike the Side string in OpenOrders, so the two classes
            /// report it in different forms.
            /// </summary>
            [JsonProperty("isBuyer")]
            public bool isBuyer { get; set; }
        }

        /// <summary>
        /// Only the amount key is read, and Newtonsoft ignores the other keys by default.
        /// </summary>
        public class MaxBorrow
        {
            [JsonProperty("amount")]
            public double Amount { get; set; }
        }

        public class UserAssets
        {
            [JsonProperty("asset")]
            public string Asset { get; set; }
            [JsonProperty("borrowed")]
            public double Borrowed { get; set; }
            [JsonProperty("free")]
            public double Free { get; set; }
            [JsonProperty("interest")]
            public double Interest { get; set; }
            [JsonProperty("locked")]
            public double Locked { get; set; }
            [JsonProperty("netAsset")]
            public double NetAsset { get; set; }

        }

        public partial class AccountDetails
        {
            [JsonProperty("marginLevel")]
            public double MarginLevel { get; set; }
            [JsonProperty("totalAssetOfBtc")]
            public double TotalAssetOfBtc { get; set; }
            /// <summary>
            /// If the userAssets key is absent, Newtonsoft leaves this null, so check for null
            /// before iterating.
            /// </summary>
            [JsonProperty("userAssets")]
            public List<UserAssets> Assets { get; set; }

        }

        public partial class Loan
        {
            [JsonProperty("tranId")]
            public long TranId { get; set; }
        }
    }
}
