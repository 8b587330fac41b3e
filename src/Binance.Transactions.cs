/*
 * Sends signed requests to the Binance REST API for spot orders, the cross-margin account and
 * margin borrowing, and returns the raw JSON body or a parsed result. Each request is signed with
 * Secret over its query text, including a timestamp, and sent with ApiKey as a header. The order
 * and borrow calls first await GetAsyncGETServerTime so that the shared TimeStamp is current. The
 * account call fills the four shared balance dictionaries, and the calls leave status text in the
 * shared ErrorString.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;



namespace BasketTrader
{
    public partial class Binance
    {
        /// <summary>
        /// PRIVAATTI: Async, Hakee  ajan, synkronioituu ja suorittaa transaction. Private
        /// </summary>
        /// <param name="method">HTTPmetodi</param>
        /// <param name="query">HTTPrequest string queryString</param>
        /// <returns>returns transaction result</returns>
        private async static Task<string> GetAsyncBinanceTransaction(string method, string query)
        {
            //getserver time binance
            await GetAsyncGETServerTime();
            //generoi signature
            var signature = GenerateSignature(Secret, query + $"&timestamp={TimeStamp - 2000}");

            //HTTPRequest query string
            string QueryString = BaseUrl + (method == TestOrder ? "/api/v3/order/test?" : "/api/v3/order?") + query + $"&timestamp={TimeStamp - 2000}&signature=" + signature;




            //Transaction
            HttpResponseMessage response = default;

            //http content
            using (var client = new HttpClient())
            {
                //HTTP POST
                client.DefaultRequestHeaders.Add("X-MBX-APIKEY", ApiKey);
                // A request that gets no answer within 15000 ms (15 seconds) is cancelled by
                // HttpClient.
                client.Timeout = TimeSpan.FromMilliseconds(15000);
                client.BaseAddress = new Uri(BaseUrl);
                client.DefaultRequestHeaders.ConnectionClose = true;
                // The request runs on a thread-pool task that waits on Result; response is set
                // inside the task and read only after the task completes.
                await Task.Run(() =>
                {
                    //HTTP POST
                    switch (method)
                    {
                        // A test order and a new order both send an empty-body POST; only the URL
                        // path, chosen above, differs between them.
                        case TestOrder:
                            response = client.PostAsync(QueryString, new StringContent(string.Empty, Encoding.UTF8, MediaApplication)).Result;
                            break;
                        case NewOrder:
                            response = client.PostAsync(QueryString, new StringContent(string.Empty, Encoding.UTF8, MediaApplication)).Result;
                            break;
                        // Cancelling an order uses HTTP DELETE with the same signed query string.
                        case CancelOrderRequest:
                            response = client.DeleteAsync(QueryString).Result;
                            break;
                        default:
                            break;
                    }
                });
            } // using ssClient



            string JsonString = await response.Content.ReadAsStringAsync();


            // A body under 120 characters or not starting with '[' is returned unparsed, for
            // example a short error object such as {"code":...}.
            if (JsonString.Length < 120 || !JsonString.StartsWith("[")) return JsonString; //ei taida olla JSON-muoto
            //fetch information from user account
            var orders = JsonConvert.DeserializeObject<List<OpenOrders>>(JsonString);
            // A parsed array with no entries stores the raw body in ErrorString; the body is
            // returned in either case.
            if (orders.Count == 0)
            {
                ErrorString = JsonString; //Netmargin ja Free margin 0
            }
            return JsonString;
        }


        /// <summary>
        /// Hakee margin accountista tilin tiedot 
        /// Asettaa Balance Dictionaryt 
        /// <return>AccountDetails</return>
        /// </summary>
        public static async Task<AccountDetails> GetAsyncGETAccountDetailsAndBalances()
        {
            //generoi timestamp
            string TimeStampText = await GenerateTimeStamp();
            // The signature covers exactly the "timestamp=..." text and is then appended as the
            // last parameter.
            string query = "timestamp=" + TimeStampText;
            //generoi signature
            query = query + "&signature=" + GenerateSignature(Secret, query);
            string QueryString = BaseUrl + $"/sapi/v1/margin/account?" + query;
            string Answer = await ExecuteMethodRequest("", QueryString, "GET");
            // ErrorString is overwritten with the URL and the raw answer on every call, whether it
            // succeeds or not.
            ErrorString = QueryString + "\n" + Answer;


            // The balances are cleared before the answer is checked, so a failed call leaves them
            // empty rather than holding old values; a null dictionary is skipped.
            if (balFreeMargin != null) balFreeMargin.Clear();
            if (balLockedMargin != null) balLockedMargin.Clear();
            if (balBorrowedMargin != null) balBorrowedMargin.Clear();
            if (balNetMargin != null) balNetMargin.Clear();

            if (Answer == "") return null;
            // This guards the Substring(0, 5) below, which would throw on a shorter string.
            if (Answer.Length < 5) return null;
            // An answer starting with {"cod or containing a "msg" key is treated as an error and
            // gives null.
            if (Answer.Substring(0, 5) == "{\"cod" || Answer.Contains("\"msg\""))
            {
                return null;
            }



            try
            {
                //fetch information from user account
                var account = JsonConvert.DeserializeObject<AccountDetails>(Answer);
                if (account == null) return null;
                for (int i = 0; i < account.Assets.Count; i++)
                {
                    balFreeMargin.Add(account.Assets[i].Asset, account.Assets[i].Free);
                    balLockedMargin.Add(account.Assets[i].Asset, account.Assets[i].Locked);
                    balBorrowedMargin.Add(account.Assets[i].Asset, account.Assets[i].Borrowed);
                    balNetMargin.Add(account.Assets[i].Asset, account.Assets[i].NetAsset);
                }

                return account;
            }
            catch
            {
                // Any exception while parsing or filling gives null, and the dictionaries may then
                // be partly filled.
                return null;
            }


        }

        /// <summary>
        /// Async Borrow
        /// </summary>
        /// <param name="currency">BTC</param>
        /// <param name="summa">0.1</param>
        /// <returns>TransactionID</returns>
        public static async Task<long> GetAsyncBorrow(string currency, double summa)
        {
            //Margin account borrow/repay(USER_DATA)
            //getserver time binance
            await GetAsyncGETServerTime();
            //QueryString
            string qs = @"asset=" + currency + @"&isIsolated=FALSE&amount=" + NtoStr(summa) + @"&type=BORROW";
            // The timestamp offset must be written the same here and in the signed text, because
            // the signature is checked against the text that is sent: a TimeStamp of 1000000 gives
            // timestamp=998000 in both places.
            string query = qs + $"&timestamp={TimeStamp - 2000}&signature=";
            //generoi signature
            var signature = GenerateSignature(Secret, qs + $"&timestamp={TimeStamp - 2000}");
            //HTTPRequest query string
            string QueryString = BaseUrl + $"/sapi/v1/margin/borrow-repay?" + query + signature;

            //Transaction
            string Answer = await ExecuteMethodRequest("", QueryString, "POST"); //HTTPClient




            try
            {
                //vastauksesta eteenpäin
                var obj = JsonConvert.DeserializeObject<Loan>(Answer);

                // An answer without a tranId deserializes with TranId 0, which counts as a failed
                // borrow.
                ErrorString = obj.TranId != 0 ? @"borrow OK tranId: " + obj.TranId.ToString() : "borrow failed";
                return obj.TranId;
            }
            catch
            {
                // Any exception, such as a null object from an empty answer, returns 0, the same
                // value callers get for a rejected borrow.
                ErrorString = "borrow failed";
                return 0L;
            }
        }
    }
}
