/*
 * Places futures orders as signed POST requests to the /fapi/v1/order endpoint and returns the new
 * order's ID as text. Both methods snap values to the symbol's step size from the shared precision
 * dictionaries, append a timestamp and an HMAC signature over the assembled query, then parse the
 * reply as TradeResultFutures. Failure is signalled by an empty return string, with the reason
 * left in the static ErrorString; success clears ErrorString. Callers should read ErrorString
 * right after the call, since every call overwrites it.
 */
using Newtonsoft.Json;
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace BasketTrader
{
    public partial class Binance
    {
        /// <summary>
        /// Sends a market order; only the quantity is rounded and sent, and no price is included.
        /// </summary>
        public static async Task<string> TradeMarket(string symbol, string side, double quantity)
        {
            if (!precision.ContainsKey(symbol))
            {
                ErrorString = StringTable.StringResolver.Get(5670);
                return "";
            }

            // Rounds to the nearest multiple of the step, for example step 0.001 and quantity
            // 1.23456 gives 1234.56, rounded to 1235, so about 1.235. Math.Round sends exact
            // midpoints to the even neighbour.
            double quantityP = precision[symbol] * Math.Round(quantity / precision[symbol]);
            string quantityText = quantityP.ToString(StringTable.StringResolver.Get(1166) + new string('#', 339))
                .Replace(StringTable.StringResolver.Get(5716), StringTable.StringResolver.Get(328));

            // The symbol must also have a price step entry, even though this order sends no price.
            if (!price_precision.ContainsKey(symbol))
            {
                ErrorString = StringTable.StringResolver.Get(5670);
                return "";
            }

            var timestamp = await GenerateTimeStamp();

            var queryString = "symbol=" + symbol +
                "&side=" + side +
                "&type=" + "MARKET" +
                "&quantity=" + quantityText +
                "&timestamp=" + timestamp;

            // The signature must be computed last, over the full query, so that the server can
            // verify every parameter.
            queryString = queryString + "&signature=" + GenerateSignature(Secret, queryString);

            string url = BaseUrl + "/fapi/v1/order?" + queryString;

            string response = await ExecuteMethodRequest("", url, "POST");

            // Replies shorter than five characters are treated as failures, and this check also
            // keeps Substring(0, 5) below from throwing.
            if (response.Length < 5)
            {
                ErrorString = StringTable.StringResolver.Get(7900) + response + StringTable.StringResolver.Get(1238) + url;
                return "";
            }

            // All three markers must appear, compared in lower case, before this specific error is
            // set.
            if (response.ToLower().Contains(StringTable.StringResolver.Get(7334)) &&
                response.ToLower().Contains(StringTable.StringResolver.Get(7348)) &&
                response.ToLower().Contains(StringTable.StringResolver.Get(7362)))
            {
                ErrorString = StringTable.StringResolver.Get(7376);
                return "";
            }

            if (response.Substring(0, 5) == "Error" || response.Contains(StringTable.StringResolver.Get(5578)))
            {
                ErrorString = url + StringTable.StringResolver.Get(7934) + response;
                return "";
            }

            try
            {
                TradeResultFutures trade = JsonConvert.DeserializeObject<TradeResultFutures>(response);
                ErrorString = "";
                return trade.ID.ToString();
            }
            catch
            {
                ErrorString = url + "\n" + response;
                return "";
            }
        }

        /// <summary>
        /// For STOP and STOP_MARKET orders the same rounded price is also sent as stopPrice.
        /// </summary>
        public static async Task<string> TradeLimit(string symbol, string side, string type, double quantity, double price)
        {
            try
            {
                string response = string.Empty;
                if (!price_precision.ContainsKey(symbol))
                {
                    ErrorString = "Can't get pricing exponent for smb= " + symbol;
                    return "";
                }
                // This uses the same nearest-step rounding as the market order, applied to the
                // price.
                double priceAmount = price_precision[symbol] * Math.Round(price / price_precision[symbol]);

                // InvariantCulture keeps a period as the decimal separator on any locale, and the
                // optional digits drop trailing zeros.
                string priceP = priceAmount.ToString("#." + new string('#', 339), System.Globalization.CultureInfo.InvariantCulture);

                var timestamp = await GenerateTimeStamp();


                string queryString = "symbol=" + symbol +
                    "&side=" + side +
                    "&type=" + type +
                    "&quantity=" + NtoStr(quantity) +
                    "&price=" + priceP + 
                    (type == "STOP" ? "&stopPrice=" + priceP: "")+
                    (type == "STOP_MARKET" ? "&stopPrice=" + priceP : "") +
                    "&timestamp=" + timestamp +
                    "&recvWindow=" + RECV_WINDOW;

                // The insertion happens before signing, so timeInForce is covered by the
                // signature.
                if(type== "LIMIT")
                {
                    queryString = queryString.Replace("&quantity", "&timeInForce=GTC&quantity");
                }

                string signature = GenerateSignature(Secret, queryString);
                queryString = queryString + "&signature=" + signature;

                string url = BaseUrl + "/fapi/v1/order?" + queryString;


                response = await ExecuteMethodRequest("", url, "POST");

                // A reply counts as success only if it is at least five characters, does not start
                // with "Error" and has no "code" key.
                if (response.Length >= 5 && response.Substring(0, 5) != "Error" && !response.Contains("\"code\""))
                {
                    TradeResultFutures trade = new TradeResultFutures();

                    try
                    {
                        trade = JsonConvert.DeserializeObject<TradeResultFutures>(response);
                        ErrorString = "";
                        return trade.ID.ToString();
                    }
                    catch
                    {
                        if (price_precision.ContainsKey(symbol))
                            ErrorString = url + "\n" + response;
                        else
                            ErrorString = "Can't get pricing exponent for smb= " + symbol;
                        return "";
                    }
                }
                else
                {
                    ErrorString = url + "\n" + response;
                    return "";
                }

            }
            catch (Exception ex)
            {
                // Any exception from building or sending the request ends up here, and only its
                // message is kept.
                ErrorString = ex.Message;
                return "";
            }
        }


    }
}
