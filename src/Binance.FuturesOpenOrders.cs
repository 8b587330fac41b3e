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
            buyCount = -1;

            var timeStamp = await GenerateTimeStamp();
            string stuffToSign = $"timestamp={timeStamp}";
            string signature = GenerateSignature(Secret, stuffToSign);
            string apiCall = $"{BaseUrl}/fapi/v1/openOrders?{stuffToSign}&signature={signature}";
            var json = await ExecuteMethodRequest("", apiCall, "GET");

            ErrorString = apiCall + System.Environment.NewLine + json;

            if (json == "[]")
            {
                buyCount = 0;

                return null;
            }

            if (json.Length < 5)
            {
                return null;
            }

            if (json.Substring(0, 5) == "<html" || json.Contains("Error"))
            {
                return null;
            }

            try
            {
                List<OpenOrders> oo_list = JsonConvert.DeserializeObject<List<OpenOrders>>(json);

                if (oo_list == null)
                {
                    return null;
                }

                buyCount = oo_list.Count;

                return oo_list;
            }
            catch
            {
                return null;
            }
        }

		public static async Task<string> CancelOpenOrder(string symbol, long ordID)
		{
            var timeStamp = await GenerateTimeStamp();
            string stuffToSign = $"symbol={symbol}&orderId={ordID}&timestamp={timeStamp}";
            string signature = GenerateSignature(Secret, stuffToSign);
            string apiCall = $"{BaseUrl}/fapi/v1/order?symbol={symbol}&orderId={ordID}&timestamp={timeStamp}&signature={signature}";

            string request = await ExecuteMethodRequest("", apiCall, "DELETE");
            string result = request;

            if (result.Length < 5)
            {
                return "";
            }

            if (result.Substring(0, 5) == "<html" || result.Contains("Error"))
            {
                return apiCall + System.Environment.NewLine + result;
            }
            else
            {
                return "";
            }
        }
    }
}
