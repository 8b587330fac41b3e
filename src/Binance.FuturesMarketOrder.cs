/*
 * Places a market order on a futures endpoint and returns the order ID as text. The quantity is
 * snapped down to the symbol's step and raised to the symbol's minimum, then the query is signed
 * with the secret and a timestamp and posted. Every failure returns an empty string and sets the
 * shared ErrorString, which is cleared on success.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.CodeDom;
using System.Runtime.CompilerServices;

namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<string> MarketOrderFutures(string symbol, string side, double quantity, double price)
        {
            string result = "";
            string timeStamp = "";
            if (!precision.ContainsKey(symbol))
            {
                ErrorString = "Unknown symbol";
                result = "";
                return result;
            }
            // The 1e-9 nudge stops floating-point error from losing a step: with step 0.001 and
            // quantity 0.3, the division may give 299.9999999, which floors to 299 instead of 300
            // without it.
            double qty = precision[symbol] * Math.Floor(quantity / precision[symbol] + 1e-9);
            if (qty < min[symbol])
            {
                qty = min[symbol];
            }
            // The fixed-point pattern avoids exponent notation, and Replace turns a culture's
            // comma decimal separator into a dot.
            String quantityText = qty.ToString("0." + new string('#', 339)).Replace(",", ".");
            if (!price_precision.ContainsKey(symbol))
            {
                ErrorString = "Unknown symbol";
                result = "";
                return result;
            }
            timeStamp = await GenerateTimeStamp();
            double priceValue = price_precision[symbol] * Math.Round(price / price_precision[symbol]);
            string priceText = priceValue.ToString("0." + new string('#', 339)).Replace(",", ".");
            string query = "symbol=" + symbol + "&side=" + side + "&type=MARKET" + "&quantity=" + quantityText + "&timestamp=" + timeStamp;
            // The signature covers the query as built so far, so it must be appended last and the
            // query left unchanged afterwards.
            string signature = GenerateSignature(Secret, query);
            query = query + "&signature=" + signature;
            string url = Binance_POST_ORDER_Futures + "?" + query;
            string response = await ExecuteMethodRequest("", url, "POST");
            // This length check also keeps the Substring(0, 5) below from throwing.
            if (response.Length < 5)
            {
                ErrorString = "Empty response: " + url;
                result = "";
                return result;
            }
            // The three words are matched separately, so they may appear anywhere in the response.
            if (response.ToLower().Contains("margin") && response.ToLower().Contains("is") && response.ToLower().Contains("insufficient"))
            {
                ErrorString = "Margin is insufficient";
                result = "";
                return result;
            }
            // "<!DOC" catches an HTML page, and a "code" key catches a JSON error body.
            if (response.Substring(0, 5) == "<!DOC" || response.Contains("ERROR:") || response.Contains("\"code\""))
            {
                ErrorString = url + "Error, Response: '" + response;
                result = "";
                return result;
            }
            try
            {
                TradeResultFutures trade = Newtonsoft.Json.JsonConvert.DeserializeObject<TradeResultFutures>(response);
                ErrorString = "";
                result = trade.ID.ToString();
            }
            catch
            {
                ErrorString = url + "Error, Response: '" + response;
                result = "";
            }
            return result;
        }
    }
}
