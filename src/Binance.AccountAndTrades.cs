/*
 * Fetches signed account balances, candlestick data and trade history from Binance REST endpoints.
 * GetAccount signs a timestamp query, calls the account endpoint and, on success, replaces the
 * shared balFree and balFull dictionaries and stores the raw response in ErrorString. On failure,
 * the candle and trade calls return null and GetAccount returns false, each leaving the reason in
 * ErrorString. AllTrades reads credentials from the Run.Conf JSON and calls SignedGet, which opens
 * its own HttpClient carrying the API key header.
 */
namespace BasketTrader {
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Linq;
    using System.Windows.Forms;
    using System.Threading.Tasks;

    public partial class Binance {
        public async static Task<bool> GetAccount() {
            string timestamp = await GenerateTimeStamp();
            string queryString = "timestamp=" + timestamp;
            // The signature is computed over the query before it is appended, so it covers only
            // the timestamp part.
            queryString = queryString + "&signature=" + GenerateSignature(Secret, queryString);
            string url = BaseUrl + "/api/v3/account?" + queryString;
            string accountInfo = await ExecuteMethodRequest("", url, "GET");
            // Bodies shorter than five characters count as empty, and this check also keeps the
            // Substring(0, 5) below from throwing.
            if (accountInfo.Length < 5) {
                Binance.ErrorString = accountInfo + @". Account info response is empty";
                return false;
            }
            // An HTML page or a JSON body carrying a "code" key is treated as an error response,
            // not account data.
            if (accountInfo.Substring(0, 5) == "<html" || accountInfo.Contains("\"code\"")) {
                Binance.ErrorString = url + @". Account info response\: " + accountInfo;
                return false;
            }

            try {
                AccountInfo account = JsonConvert.DeserializeObject<AccountInfo>(accountInfo);
                // An empty balance list counts as failure, so the previously stored dictionaries
                // stay as they were.
                if (account.Balance.Count <= 0) {
                    Binance.ErrorString = url + @". Account info response\: " + accountInfo;
                    return false;
                }
                Dictionary<string, double> full = new Dictionary<string, double>();
                Dictionary<string, double> free = new Dictionary<string, double>();
                for (int i = 0; i < account.Balance.Count; i++) {
                    // The full balance is free plus locked: for example, Free 1.5 and Locked 0.5
                    // give 2.0. A duplicate symbol makes Add throw, which the catch turns into
                    // false.
                    full.Add(account.Balance[i].Symbol, account.Balance[i].Free + account.Balance[i].Locked);
                    free.Add(account.Balance[i].Symbol, account.Balance[i].Free);
                }
                // Both dictionaries are assigned only after every entry is built, so callers never
                // see a partial set.
                Binance.balFree = free;
                Binance.balFull = full;
                Binance.ErrorString = accountInfo;
                return true;
            }
            catch {
                Binance.ErrorString = url + @". Account info response\: " + accountInfo;
                return false;
            }
        }

        public async static Task<List<double[]>> GetCandleSticksDataFromBinance(string symbol, string tf, long start, long end) {
            // At most 1000 candles come back per call, so longer ranges need several calls.
            string queryString = "symbol=" + symbol + "&interval=" + tf + "&startTime=" + start + "&endTime=" + end + "&limit=1000";
            string url = $"{BaseUrl}/api/v1/klines?{queryString}";
            string response = await ExecuteRequest(queryString, url);
            if (response.Length < 5) {
                Binance.ErrorString = url + @". Account info response\: " + response;
                return null;
            }
            if (response.Substring(0, 5) == "<html") {
                Binance.ErrorString = url + @". Account info response\: " + response;
                return null;
            }
            List<double[]> candles = new List<double[]>();
            try {
                // Each kline arrives as a JSON array, and each one becomes one double[] row.
                candles = JsonConvert.DeserializeObject<List<double[]>>(response);
                return candles;
            }
            catch {
                Binance.ErrorString = "Candles error: " + url + @". Account info response\: " + response;
                return null;
            }
        }

        public async static Task<List<HistOrders>> AllTrades(string symbol) {
            Config config = JsonConvert.DeserializeObject<Config>(Run.Conf);
            string apiKey = config.Exchange.Api.Key;
            string secret = config.Exchange.Api.Secret;
            string url = config.Exchange.Api.Url;
            // The body is parsed unchecked; an error object cannot become a list and lands in the
            // catch.
            string response = await SignedGet(url, secret, apiKey, symbol, "/api/v3/myTrades");
            try {
                List<HistOrders> trades = JsonConvert.DeserializeObject<List<HistOrders>>(response);
                return trades;
            }
            catch {
                Binance.ErrorString = url + @". Trades response\: " + response;
                return null;
            }
        }

        private async static Task<string> SignedGet(string url, string secret, string apiKey, string symbol, string path) {
            string queryString = "symbol=" + symbol + "&timestamp=" + await GenerateTimeStamp();
            queryString = queryString + "&signature=" + GenerateSignature(secret, queryString);
            using (HttpClient client = new HttpClient()) {
                // The key header goes with the signed query, which carries the symbol and
                // timestamp.
                client.DefaultRequestHeaders.Add("X-MBX-APIKEY", apiKey);
                using (HttpResponseMessage response = await client.GetAsync(url + path + "?" + queryString)) {
                    return await response.Content.ReadAsStringAsync();
                }
            }
        }
    }
}
