/*
 * Fetches the account's trade history and public candlestick data from the exchange REST API. The
 * trade-history request signs the symbol and timestamp with the secret. Its outcome goes into the
 * shared histBuyCount field: 0 for no trades, -1 for any error, otherwise the trade count. The
 * candle request stores the URL and raw response in ErrorString and returns the newest non-empty
 * candles, newest first.
 */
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
            // The signature covers the query exactly as built so far, so any new parameter must be
            // appended before this line and sent in the same order.
            myParameters = myParameters + "&signature=" + GenerateSignature(Binance.Secret, myParameters);
            string requestUrl = Binance.BaseUrl + "/api/v3/myTrades?" + myParameters;
            string result = await ExecuteMethodRequest("", requestUrl, "GET");
            // An empty JSON array means no trades and is tested before the length check, because
            // "[]" is also shorter than five characters.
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
            // Substring(0, 5) cannot throw here, since responses shorter than five characters have
            // already returned.
            if (result.Contains("code") || result.Substring(0,5)=="<HTML")
            {
                error = true;
            }
            if (error == true)
            {
                Binance.histBuyCount = -1;
                return null;
            }
            List<HistOrders> trades;
            try
            {
                trades = JsonConvert.DeserializeObject<List<HistOrders>>(result);
                if (trades.Count <= 0)
                {
                    Binance.histBuyCount = -1;
                    return null;
                }
                Binance.histBuyCount = trades.Count;

                return trades;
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
            // The request is capped at 1000 candles, while the original limit still caps how many
            // are kept below.
            if (requestLimit > 1000) requestLimit = 1000;
            string query = "symbol=" + symbol + "&interval=" + tf + "&limit=" + requestLimit.ToString();
            string url = Binance.BaseUrl + "/api/v3/klines?" + query;
            string resp = await ExecuteRequest(query, url);
            ErrorString = url + "-" + resp;
            if (resp.Length < 5)
            {
                ErrorString = url + "-" + resp;
                return null;
            }
            if (resp.Substring(0, 5) == "<HTML")
            {
                ErrorString = url + "-" + resp;
                return null;
            }
            List<double[]> klineRes = new List<double[]>();
            try
            {
                List<double[]> klines = JsonConvert.DeserializeObject<List<double[]>>(resp);
                int counter = 0;
                // Walks from newest to oldest, keeping only candles whose volume at index 5 is
                // positive. With limit 10, if the newest candle has zero volume, only 9 candles
                // come back, newest first.
                for (int i = klines.Count - 1; i >= 0; i--)
                {
                    if (klines[i][5] > 0) //Удаление последней неживой свечи
                    { counter += 1; klineRes.Add(klines[i]); }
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
