/*
 * Three calls build a URL from BaseUrl plus a resolved path and send it through
 * ExecuteMethodRequest with an empty query. GetListenKeyAsync parses the reply into a ListenKey
 * and returns its listenKey, or a fixed string when the reply fails. The other two append the key
 * to the URL and return the raw reply.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;

namespace BasketTrader
{
    public partial class Binance
    {
        private static async Task<string> GetListenKeyAsync()
        {
            string query;
            query = "";

            string url = BaseUrl + StringTable.StringResolver.Get(6338) + query;
            string response = await ExecuteMethodRequest(query, url, StringTable.StringResolver.Get(4482));

            // Replies shorter than five characters, such as an empty one, are rejected before
            // parsing.
            if (response.Length < 5)
            {
                return StringTable.StringResolver.Get(6386);
            }

            // Lowercasing means this match ignores the reply's letter case.
            if (response.ToLower().Contains(StringTable.StringResolver.Get(5374)))
            {
                return StringTable.StringResolver.Get(6410);
            }

            try
            {
                ListenKey listenKey = JsonConvert.DeserializeObject<ListenKey>(response);

                if (listenKey == null)
                {
                    return StringTable.StringResolver.Get(6438);
                }

                return listenKey.listenKey;
            }
            catch
            {
                // Parse exceptions are swallowed, so callers must inspect the returned text to
                // detect failure.
                return "Error: Exception triggered";
            }
        }

        private static async Task<string> KeepAliveListenKeyAsync(string key)
        {
            string query = "";
            // The key is appended to the URL as is, without encoding.
            string url = BaseUrl + StringTable.StringResolver.Get(6516) + key;
            var response = await ExecuteMethodRequest(query, url, StringTable.StringResolver.Get(5294));
            return response;
        }

        private static async Task<string> CloseListenKeyAsync(string key)
        {
            string query = "";
            string url = BaseUrl + StringTable.StringResolver.Get(6516) + key;
            var response = await ExecuteMethodRequest(query, url, StringTable.StringResolver.Get(5304));

            return response;
        }
    }
}
