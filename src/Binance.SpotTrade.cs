/*
 * Places a spot order. It snaps the quantity down to the symbol's step and the price to its tick,
 * using the shared precision, min and price_precision tables, then signs the query with Secret and
 * POSTs it. Every failure sets the shared ErrorString and returns an empty string. Success clears
 * ErrorString and returns the order ID.
 */
using System;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;

namespace BasketTrader
{
    public partial class Binance
    {
        public async static Task<string> StartTrade(string symbol, string side, string type, double quantity, double price)
        {
            if (!precision.ContainsKey(symbol))
            {
                ErrorString = "Unknown symbol";
                return "";
            }
            // Rounds down to a whole number of steps. The 1e-9 guards against float error: 0.3/0.1
            // gives 2.9999999999999996, which would floor to 2 instead of 3.
            double qty = precision[symbol] * Math.Floor(quantity / precision[symbol] + 1e-9);
            if (qty < min[symbol])
                qty = min[symbol];
            // The format prints fixed-point digits instead of exponent form.
            var qty_str = qty.ToString("0." + new string('#', 339)).Replace("E-", "");
            if (!price_precision.ContainsKey(symbol))
            {
                ErrorString = "Unknown symbol";
                return "";
            }
            string timeStamp = await GenerateTimeStamp();
            double prc = price_precision[symbol] * Math.Round(price / price_precision[symbol]);
            var price_str = prc.ToString("0." + new string('#', 339)).Replace("E-", "");
            string query = "symbol=" + symbol + "&side=" + side + "&type=" + type + "&quantity=" + qty_str + (type == "MARKET" ? "" : "&price=" + price_str) + "&timestamp=" + timeStamp;
            // The signature covers every parameter built so far, so it must be appended last.
            query += "&signature=" + GenerateSignature(Secret, query);
            string requestUrl = BaseUrl + "/api/v3/order?" + query;
            // Since qty is already at least min, this only rejects when min is below one step.
            if (qty < precision[symbol])
            {
                ErrorString = "Quantity too small: " + requestUrl;
                return "";
            }
            string message = await ExecuteMethodRequest("", requestUrl, "POST");
            // Also guards the Substring call below.
            if (message.Length < 5)
            {
                ErrorString = "No response: " + requestUrl;
                return "";
            }
            if (message.Substring(0, 5) == "Error" || message.Contains("\"msg\""))
            {
                ErrorString = requestUrl + " " + message;
                return "";
            }
            try
            {
                TradeResult result = JsonConvert.DeserializeObject<TradeResult>(message);
                ErrorString = "";
                return result.ID.ToString();
            }
            catch
            {
                ErrorString = requestUrl + " " + message;
                return "";
            }
        }
    }
}
