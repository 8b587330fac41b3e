/*
 * Fetches two signed Binance values: the margin amount borrowable for one asset, and the account's
 * open spot orders. Each call builds a timestamped query, signs it with Secret, sends a GET and
 * screens the raw text before deserializing it. Failures return -1 or null, with details left in
 * ErrorString.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;



namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<double> GetMaxBorrow(string currency)
        {
            string timestamp = await GenerateTimeStamp();
            string query = "type=REPAY&asset=" + currency + $"&timestamp={timestamp}";
            // The signature covers the query exactly as built so far, so it must be appended last.
            string signature = GenerateSignature(Secret, query);
            query += $"&signature={signature}";
            string url = $"{BaseUrl}/sapi/v1/margin/maxBorrowable?" + query;

            string res = await ExecuteMethodRequest("", url, "GET");

            // Texts under five characters cannot carry the "Error" prefix, and Substring(0, 5)
            // would throw on them.
            if (res.Length < 5)
            {
                ErrorString = res + " GetMaxBorrow: Invalid Response.";
                return -1;
            }

            // The code treats "-3042" anywhere in the text as a failure.
            if (res.Substring(0, 5) == "Error" || res.Contains("-3042"))
            {
                ErrorString = url + " Response: " + res;
                return -1;
            }

            MaxBorrow jsondata;
            try
            {
                jsondata = JsonConvert.DeserializeObject<MaxBorrow>(res);
                if (jsondata == null)
                {
                    ErrorString = url + " Response: " + res;
                    return -1;
                }
                return jsondata.Amount;

            }
            catch
            {
                ErrorString = url + " Response: " + res;
                return -1;

            }
        }

        public static async Task<List<OpenOrders>> GetOpenOrders()
        {
            // buyCount stays -1 on every failure path, while an empty list sets 0, so callers can
            // tell the two null returns apart.
            buyCount = -1;
            string timestamp = await GenerateTimeStamp();
            string text = $"timestamp={timestamp}";
            text += $"&signature={GenerateSignature(Secret, text)}";
            string url = $"{BaseUrl}/api/v3/openOrders?" + text;
            string res = await ExecuteMethodRequest("", url, "GET");
            // This is set before any check, so it is overwritten even on success.
            ErrorString = url + " Response: " + res;

            if (res == "[]")
            {
                buyCount = 0;
                return null;
            }

            if (res.Length < 5)
            {
                return null;
            }

            if (res.Substring(0, 5) == "Error" || res.Contains("-3042"))
            {
                return null;
            }

            try
            {
                List<OpenOrders> jsondata = JsonConvert.DeserializeObject<List<OpenOrders>>(res);
                if (jsondata == null)
                {
                    return null;
                }
                buyCount = jsondata.Count;
                return jsondata;

            }
            catch
            {
                return null;
            }
        }
    }
}
