/*
 * Places a good-till-cancelled futures limit order: the quantity is floored to the symbol's step
 * and raised to its minimum, the price is rounded to its tick, and both are signed and POSTed. It
 * returns the order ID as a string; on failure it returns an empty string and sets ErrorString.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

using System.Net.Http;
using System.Security.Cryptography;

namespace BasketTrader
{
    public partial class Binance
    {

        public static async Task<string> FuturesLimitOrder (string symbol, string side, string type, double quantity, double price)
        {
            string result = "";

                // Adjust quantity to precision
                if (!Binance.precision.ContainsKey(symbol)) { Binance.ErrorString = "Symbol price precision not found"; result = ""; return result; }
                // The 1e-9 nudge offsets floating-point error: with step 0.001, 0.3/0.001 can come
                // out as 299.999…, which would floor to 299 without it, but gives 300 (0.3) with
                // it.
                double qty = Binance.precision[symbol] * Math.Floor(quantity / Binance.precision[symbol] + 1e-9);
                if (qty < Binance.min[symbol]) qty = Binance.min[symbol];
                // The long '#' format writes fixed-point digits with no exponent, and the comma
                // replacement gives a dot separator under any culture.
                string quantity_string = qty.ToString("0." + new string('#', 339)).Replace(",", ".");


        if (!Binance.price_precision.ContainsKey(symbol)) { Binance.ErrorString = "Symbol price precision not found"; result = "";  return result; } else {
        string timestamp = await GenerateTimeStamp();
        // This snaps to the nearest tick: with tick 0.1, 123.46 becomes 1234.6, which rounds to
        // 1235, giving 123.5.
        price = Binance.price_precision[symbol] *   Math.Round(price / Binance.price_precision[symbol] );
        string price_string = price.ToString("0." + new string('#', 339)).Replace(",", ".");


        string command = "symbol=" + symbol + "&side=" + side + "&type=" + type + "&timeInForce=GTC&quantity=" + quantity_string + "&price=" + price_string + "&timestamp=" + timestamp;
        
        // The signature covers this exact command text, so the query must be sent unchanged, with
        // the signature appended last.
        string signature = GenerateSignature( Secret, command );
        
        string querystring = Binance.BaseUrl + "/fapi/v1/order?" + command + "&signature=" + signature;

        string response = await SendRequest("", querystring, "POST");

        if (response.Length < 5) { ErrorString = "Empty response: " + querystring; result = ""; return result; }
        
        // An HTML page instead of JSON is reported as a connection error.
        if(response.ToLower().Contains("<html>") && response.ToLower().Contains("html>") && response.ToLower().Contains("</html>")) {result = ""; ErrorString = CONNECTIONERROR;}
        else if (response.Substring(0, 5) == "{\"cod" || response.Contains("Order would trigger immediately")) {
            ErrorString = querystring + " : " + response;
            result = "";
        }
        else try {
         TradeResultFutures trade = JsonConvert.DeserializeObject<TradeResultFutures>(response);
            
            ErrorString = "";

            result = trade.ID.ToString();

        } catch {
            
            ErrorString = querystring + " : " + response;
            result = "";
        }

     } // precision check

        return result;
    }

    }
}
