using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Net.Http.Headers;

namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<List<HistOrders>> GetHistoricalOrders(string symbol)
        {
            string timestamp = await Binance.GenerateTimeStamp();
            string myParameters = "symbol=" + symbol + "&timestamp=" + timestamp;
            myParameters = myParameters + "&signature=" + GenerateSignature(Binance.Secret, myParameters);
            string requestUrl = Binance.BaseUrl + "/api/v3/myTrades?" + myParameters;
            string result = await ExecuteMethodRequest("", requestUrl, "GET");
            if (result == "[]")
            {
                Binance.histBuyCount = 0;
                return null;
            }
            if (result.Length<5)
            {
                Binance.histBuyCount = -1;
                return null;
            }
            bool error = false;
            if (result.Contains("code") || result.Substring(0,5)=="<HTML")
            {
                error = true;
            }
            if (error == true)
            {
                Binance.histBuyCount = -1;
                return null;
            }
            List<HistOrders> myRWrapper;
            try
            {
                myRWrapper = JsonConvert.DeserializeObject<List<HistOrders>>(result);
                if (myRWrapper.Count <= 0)
                {
                    Binance.histBuyCount = -1;
                    return null;
                }
                Binance.histBuyCount = myRWrapper.Count;

                return myRWrapper;
            }
            catch
            {
                Binance.histBuyCount = -1;
                return null;
            }
        }

        public static async Task<List<double[]>> GetKLINES(string symbol = "BTCUSDT", string tf = "1h", int limit = 10)
        {
            int requestLimit = limit;
            if (requestLimit > 1000) requestLimit = 1000;
            string sendPar = "symbol=" + symbol + "&interval=" + tf + "&limit=" + requestLimit.ToString();
            string url = Binance.BaseUrl + "/api/v3/klines?" + sendPar;
            string resp = await ExecuteRequest(sendPar, url);
            List<double[]> resultNull = null;
            ErrorString = url + "-" + resp;
            if (resp.Length < 5)
            {
                ErrorString = url + "-" + resp;
                return resultNull;
            }
            if (resp.Substring(0, 5) == "<HTML")
            {
                ErrorString = url + "-" + resp;
                return resultNull;
            }
            List<double[]> klineRes = new List<double[]>();
            try
            {
                List<double[]> inK = new List<double[]>();
                inK = JsonConvert.DeserializeObject<List<double[]>>(resp);
                int counter = 0;
                for (int i = inK.Count - 1; i >= 0; i--)
                {
                    if (inK[i][5] > 0) //Удаление последней неживой свечи
                    { counter += 1; klineRes.Add(inK[i]); }
                    if (counter >= limit) break;
                }
            }
            catch
            {
                ErrorString = "" + url + "-" + resp;
                return null;
            }
            return klineRes;
        }

    }
}
