/*
 * Fetches one symbol's futures order history with a signed GET request and deserializes it into a
 * list, recording the outcome in the shared histBuyCount field. That field becomes 0 for one
 * specific response, the order count on success, and -1 otherwise. Every non-success path returns
 * null.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BasketTrader
{

    public partial class Binance
    {
        public async static Task<List<HistOrders>> GetOpenedOrdersHistory(string symbol)
        {
            // Set to -1 before the awaits, so readers see -1 while the request is in flight.
            histBuyCount = -1;

            string timeStamp = await GenerateTimeStamp();

            string query = string.Concat("symbol=", symbol, "&recvWindow=8000&timestamp=", timeStamp);
            // The signature covers the query built so far, so it must be appended last.
            query = string.Concat(query, "&signature=", GenerateSignature(Secret, query));

            string data = await ExecuteMethodRequest("", BaseUrl + "/fapi/v1/allOrders?" + query, "GET");

            if (data == StringTable.StringResolver.Get(6294))
            {
                histBuyCount = 0;
                return null;
            }

            // The length check comes first because Substring(0, 5) throws on shorter responses.
            if (data.Length < 5 || data.Substring(0, 5) == StringTable.StringResolver.Get(5158) || data.Contains(StringTable.StringResolver.Get(5578)))
            {
                histBuyCount = -1;
                return null;
            }

            try
            {

                List<HistOrders> lst = Newtonsoft.Json.JsonConvert.DeserializeObject<List<HistOrders>>(data);

                if (lst.Count <= 0)
                {
                    histBuyCount = -1;
                    return null;
                }

                histBuyCount = lst.Count;
                return lst;


            }
            catch
            {
                histBuyCount = -1;
            }

            return null;


        }
    }
}
