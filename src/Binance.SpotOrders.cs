/*
 * Places and cancels spot orders by building a query string, signing it with `Secret`, and sending
 * it to `BaseUrl` through `ExecuteMethodRequest`. It relies on the shared per-symbol tables
 * `precision`, `min` and `price_precision`. `TradeNewOrder` returns the order ID, or an empty
 * string with the reason in the static `ErrorString`.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<string> TradeNewOrder(string symbol, string side, string type, double quantity, double price)
        {
            if (!precision.ContainsKey(symbol))
            {
                ErrorString = "New Order Error: unknown symbol";
                return "";
            }

            // Floors the quantity to a whole number of steps, e.g. step 0.01 and quantity 1.237
            // give Floor(123.7)=123, so 1.23.
            var nrQuantity = precision[symbol] * Math.Floor(quantity / precision[symbol]);

            // Quantities below the symbol minimum are raised to that minimum rather than rejected.
            if (nrQuantity < min[symbol])
            {
                nrQuantity = min[symbol];
            }

            // Up to 339 optional decimals avoid exponent notation, and commas are swapped for dots
            // for cultures that use a comma as the decimal mark.
            string strQuantity = nrQuantity.ToString("0." + new string('#', 339)).Replace(",", ".");

            if (!price_precision.ContainsKey(symbol))
            {
                ErrorString = "New Order Error: unknown symbol";
                return "";
            }

            string timeStamp = await GenerateTimeStamp();

            // Rounds the price to the nearest tick, e.g. tick 0.5 and price 10.3 give
            // Round(20.6)=21, so 10.5; exact midpoints go to the even step.
            var nrPrice = price_precision[symbol] * Math.Round(price / price_precision[symbol]);

            string strPrice = nrPrice.ToString("0." + new string('#', 339)).Replace(",", ".");

            string parameters = "symbol=" + symbol + "&side=" + side + "&type=" + type + "&quantity=" + strQuantity + "&price=" + strPrice + "&timeInForce=GTC&timestamp=" + timeStamp;

            // The signature covers every parameter before it, so it must be appended last.
            parameters += "&signature=" + GenerateSignature(Secret, parameters);

            string strOrder = BaseUrl + "/api/v3/order?", strSendMessage = "", strResult;

            // Rejects a quantity still under one step, e.g. when flooring gives 0 and the minimum
            // is 0.
            if (nrQuantity < precision[symbol])
            {
                ErrorString = "New Order Error: quantity too small, URL:" + strOrder + parameters;
                return "";
            }

            strSendMessage = await ExecuteMethodRequest(strSendMessage, strOrder + parameters, "POST");
            strResult = strSendMessage;

            // Also keeps the Substring(0, 5) below from throwing on short replies.
            if (strResult.Length < 5)
            {
                ErrorString = "New Order Error: empty response, URL:" + strOrder + parameters;
                return "";
            }

            // A reply is a failure if it starts with "Error" or contains a JSON "code" key.
            if (strResult.Substring(0, 5) == "Error" || strResult.Contains("\"code\""))
            {
                ErrorString = strOrder + parameters + ", Result:" + strResult;
                return "";
            }

            try
            {
                var trade = JsonConvert.DeserializeObject<TradeResult>(strResult);

                ErrorString = "";

                return trade.ID.ToString();
                
            }
            catch
            {
                // A reply that fails to parse is reported like a rejection.
                ErrorString = strOrder + parameters + ", Result:" + strResult;

                return "";
            }
        }

        public static async Task<string> TradeCancelOrder(string symbol, long ordID)
        {
            string timeStamp = await GenerateTimeStamp();

            string parameters = "symbol=" + symbol + "&orderId=" + ordID.ToString() + "&timestamp=" + timeStamp;
            parameters += "&signature=" + GenerateSignature(Secret, parameters);

            string strOrder = BaseUrl + "/api/v3/order?", strSendMessage = "", strResult;

            strSendMessage = await ExecuteMethodRequest(strSendMessage, strOrder + parameters, "DELETE");
            strResult = strSendMessage;

            // Cancel returns an empty string on success and a message otherwise, the opposite of
            // `TradeNewOrder`.
            if (strResult.Length < 5)
            {
                return "Cancel Order Error: empty response";
            }

            if (strResult.Substring(0, 5) == "Error" || strResult.Contains("\"code\""))
            {
                return strOrder + parameters + ", Result:" + strResult;
            }

            return "";
        }
    }
}
