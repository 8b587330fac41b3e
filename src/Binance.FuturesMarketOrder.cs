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
            string o = "";
            string ts = "";
            if (!precision.ContainsKey(symbol))
            {
                ErrorString = "Unknown symbol";
                o = "";
                return o;
            }
            double Q = precision[symbol] * Math.Floor(quantity / precision[symbol] + 1e-9);
            bool isBelowMin = Q < min[symbol];
            if(isBelowMin)
            {
                Q = min[symbol];
            }
            String Qty = Q.ToString("0." + new string('#', 339)).Replace(",", ".");
            if (!price_precision.ContainsKey(symbol))
            {
                ErrorString = "Unknown symbol";
                o = "";
                return o;
            }
            Task<string> ts1 = GenerateTimeStamp();
            ts = await ts1;
            double P = price_precision[symbol] * Math.Round(price / price_precision[symbol]);
            string Price = P.ToString("0." + new string('#', 339)).Replace(",", ".");
            string a = "symbol=" + symbol + "&side=" + side + "&type=MARKET" + "&quantity=" + Qty + "&timestamp=" + ts;
            string b = Secret;
            string c = GenerateSignature(b, a);
            a = a + "&signature=" + c;
            string curl2 = Binance_POST_ORDER_Futures + "?" + a;
            Task<string> ts2 = ExecuteMethodRequest("", curl2, "POST");
            string ss = await ts2;
            if (ss.Length < 5)
            {
                ErrorString = "Empty response: " + curl2;
                o = "";
                return o;
            }
            if (ss.ToLower().Contains("margin") && ss.ToLower().Contains("is") && ss.ToLower().Contains("insufficient"))
            {
                ErrorString = "Margin is insufficient";
                o = "";
                return o;
            }
            if (ss.Substring(0, 5) == "<!DOC" || ss.Contains("ERROR:") || ss.Contains("\"code\""))
            {
                ErrorString = curl2 + "Error, Response: '" + ss;
                o = "";
                return o;
            }
            try
            {
                TradeResultFutures tr = Newtonsoft.Json.JsonConvert.DeserializeObject<TradeResultFutures>(ss);
                ErrorString = "";
                o = tr.ID.ToString();
            }
            catch
            {
                ErrorString = curl2 + "Error, Response: '" + ss;
                o = "";
            }
            return o;
        }
    }
}
