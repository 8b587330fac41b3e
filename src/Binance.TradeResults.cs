using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace BasketTrader
{
    public partial class Binance
    {
        /// <summary>
        /// Результат торгового вызова.
        /// </summary>
        public partial class TradeResult
        {
            /// <summary>
            /// ID биржевой транзакции.
            /// </summary>
            [JsonProperty("orderId")]
            public Int64 ID { get; set; }
            /// <summary>
            /// Время выполнения торгового вызова.
            /// </summary>
            [JsonProperty("transactTime")]
            public Int64 Time { get; set; }
            /// <summary>
            /// Цена исполнения.
            /// </summary>
            [JsonProperty("price")]
            public double Price { get; set; }
            /// <summary>
            /// Объем исполнения.
            /// </summary>
            [JsonProperty("executedQty")]
            public double Quantity { get; set; }
        }

        /// <summary>
        /// Результат торгового вызова на фьючерсах.
        /// </summary>
        public class TradeResultFutures
        {
            /// <summary>
            /// Символ.
            /// </summary>
            [JsonProperty("symbol")]
            public string Symbol { get; set; }
            /// <summary>
            /// ID клиентской транзакции.
            /// </summary>
            [JsonProperty("clientOrderId")]
            public string ClientID { get; set; }
            /// <summary>
            /// ID биржевой транзакции.
            /// </summary>
            [JsonProperty("orderId")]
            public Int64 ID { get; set; }
            /// <summary>
            /// Время выполнения торгового вызова.
            /// </summary>
            [JsonProperty("updateTime")]
            public Int64 Time { get; set; }
            /// <summary>
            /// Цена исполнения.
            /// </summary>
            [JsonProperty("price")]
            public double Price { get; set; }
            /// <summary>
            /// Объем исполнения.
            /// </summary>
            [JsonProperty("executedQty")]
            public double Quantity { get; set; }
        }

        /// <summary>
        /// Уровень II.
        /// </summary>
        public class LevelII
        {
            /// <summary>
            /// ID транзакции.
            /// </summary>
            [JsonProperty("lastUpdateId")]
            public Int64 Update { get; set; }
            /// <summary>
            /// Биды.
            /// </summary>
            [JsonProperty("bids")]
            public List<double[]> Bids { get; set; }
            /// <summary>
            /// Аски.
            /// </summary>
            [JsonProperty("asks")]
            public List<double[]> Asks { get; set; }
        }

        /// <summary>
        /// Котировка.
        /// </summary>
        public class Quote
        {
            /// <summary>
            /// Цена.
            /// </summary>
            public double Rate { get; set; }
            /// <summary>
            /// Объем.
            /// </summary>
            public double Quantity { get; set; }
        }

        /// <summary>
        /// Котировки.
        /// </summary>
        public partial class Depth
        {
            /// <summary>
            /// Биды.
            /// </summary>
            public List<Quote> Bids { get; set; }
            /// <summary>
            /// Аски.
            /// </summary>
            public List<Quote> Asks { get; set; }
        }

        /// <summary>
        /// Кошелек.
        /// </summary>
        public class Wallet
        {
            /// <summary>
            /// Адрес.
            /// </summary>
            [JsonProperty("address")]
            public string Address { get; set; }
            /// <summary>
            /// Успех, адрес сформирован, иначе счет не существует или на сервере ошибка.
            /// </summary>
            [JsonProperty("success")]
            public bool Success { get; set; }
            /// <summary>
            /// Optional secondary part of the deposit address. Newtonsoft leaves it null when the
            /// response has no addressTag field. Connect checks only Address, so a missing tag does
            /// not fail the wallet step.
            /// </summary>
            [JsonProperty("addressTag")]
            public string Tag { get; set; }
            /// <summary>
            /// Код монеты.
            /// </summary>
            [JsonProperty("asset")]
            public string Asset { get; set; }
        }

        /// <summary>
        /// Открытый стоп ордер.
        /// </summary>
        public partial class OpenOrders
        {
            /// <summary>
            /// Символ.
            /// </summary>
            [JsonProperty("symbol")]
            public string Symbol { get; set; }
            /// <summary>
            /// ID транзакции.
            /// </summary>
            [JsonProperty("clientOrderId")]
            public string ClientID { get; set; }
        }
    }
}
