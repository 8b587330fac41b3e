/*
 * Lists and cancels Binance futures orders through signed REST requests built from a fresh
 * timestamp. GetOpenOrdersFut reports failure by returning null and records the request and reply
 * in ErrorString. It also sets the shared buyCount so callers can tell an empty account from a
 * failed call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BasketTrader
{
	public partial class Binance
	{
		public static async Task<List<OpenOrders>> GetOpenOrdersFut()
		{
            // Stays at -1 on every failure path below, so -1 means the order count is unknown.
            buyCount = -1;

            var timeStamp = await GenerateTimeStamp();
            string query = $"timestamp={timeStamp}";
            string signature = GenerateSignature(Secret, query);
            string url = $"{BaseUrl}/fapi/v1/openOrders?{query}&signature={signature}";
            var json = await ExecuteMethodRequest("", url, "GET");

            ErrorString = url + System.Environment.NewLine + json;

            // An empty array also returns null, but buyCount 0 marks it as a successful reply with
            // no orders.
            if (json == "[]")
            {
                buyCount = 0;

                return null;
            }

            if (json.Length < 5)
            {
                return null;
            }

            // Any HTML page, or any body containing "Error", counts as a failure.
            if (json.Substring(0, 5) == "<html" || json.Contains("Error"))
            {
                return null;
            }

            try
            {
                List<OpenOrders> orders = JsonConvert.DeserializeObject<List<OpenOrders>>(json);

                if (orders == null)
                {
                    return null;
                }

                buyCount = orders.Count;

                return orders;
            }
            catch
            {
                return null;
            }
        }

		public static async Task<string> CancelOpenOrder(string symbol, long ordID)
		{
            var timeStamp = await GenerateTimeStamp();
            string query = $"symbol={symbol}&orderId={ordID}&timestamp={timeStamp}";
            string signature = GenerateSignature(Secret, query);
            // The signed fields are repeated here in the same order as in the query, because the
            // signature covers exactly that string.
            string url = $"{BaseUrl}/fapi/v1/order?symbol={symbol}&orderId={ordID}&timestamp={timeStamp}&signature={signature}";

            string result = await ExecuteMethodRequest("", url, "DELETE");

            if (result.Length < 5)
            {
                return "";
            }

            // A non-empty return means the cancel was rejected; short or normal replies both give
            // "".
            if (result.Substring(0, 5) == "<html" || result.Contains("Error"))
            {
                return url + System.Environment.NewLine + result;
            }
            else
            {
                return "";
            }
        }
    }
}
