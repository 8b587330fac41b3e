/*
 * Static helpers and settings shared across the program: random client order ids, step-based
 * quantity rounding, a best bid or ask lookup over HTTP, and a number format derived from a step
 * size. HttpGet catches every failure, appends a timestamped line to ReportData and returns an
 * empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BasketTrader
{
    public static class Global
    {
        public static int proxyFlag = 0;
        public static string proxyServer = "";
        public static string proxyUsername = "";
        public static string proxyPassword = "";
        public static string ReportData = "";
        public static string ErrorCode = "Error: the request failed";
        public static List<string> AltCurrencies = new List<string>();
        public static List<string> AllCurrencies = new List<string>();

        private static readonly Random random = new Random();

        public static string GenerateClientOrderId(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            char[] code = new char[length];
            // The shared Random is locked because it is not thread-safe.
            lock (random)
            {
                for (int i = 0; i < length; i++)
                    code[i] = chars[random.Next(chars.Length)];
            }
            return new string(code);
        }

        public static double RoundDown(double quantity, double price, double step, double fee = 0)
        {
            // Floors the fee-reduced quantity to a whole number of steps: 1.23456 with fee 0.001
            // and step 0.001 gives floor(1233.325) × 0.001 = 1.233. The 1e-9 keeps a ratio such as
            // 0.3 / 0.1 = 2.9999999999999996 from flooring to 2.
            return Math.Floor(quantity * (1 - fee) / step + 1e-9) * step;
        }

        public static async Task<string> GetMarketPrice(string symbol, string side)
        {
            string response = await HttpGet(Binance.BaseUrl + "/api/v3/ticker/bookTicker?symbol=" + symbol);
            Binance.Quotes quote = JsonConvert.DeserializeObject<Binance.Quotes>(response);
            // An empty body from a failed HttpGet deserializes to null in Json.NET, so the price
            // comes back as "0". BUY reads the ask and any other side reads the bid.
            return ((side == "BUY" ? quote?.AskPrice : quote?.BidPrice) ?? 0).ToString(CultureInfo.InvariantCulture);
        }

        public static async Task<string> HttpGet(string url)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                ReportData += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + ex.Message + " " + url + "\n";
                return "";
            }
        }

        public static class mdlBasket
        {
            public static string StepFormat(double step)
            {
                // Element 3 of decimal.GetBits holds the scale in its third byte: step 0.001
                // converts with scale 3 and gives the format "0.000", while step 1 gives "0".
                int decimals = BitConverter.GetBytes(decimal.GetBits((decimal)step)[3])[2];
                return decimals == 0 ? "0" : "0." + Zeros(decimals);
            }

            public static string Zeros(int count)
            {
                return new string('0', Math.Max(0, count));
            }
        }
    }
}
