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
            string _cmdString;
            _cmdString = "";

            string _url = BaseUrl + StringTable.StringResolver.Get(6338) + _cmdString;
            string _postData = await ExecuteMethodRequest(_cmdString, _url, StringTable.StringResolver.Get(4482));

            if (_postData.Length < 5)
            {
                return StringTable.StringResolver.Get(6386);
            }

            if (_postData.ToLower().Contains(StringTable.StringResolver.Get(5374)))
            {
                return StringTable.StringResolver.Get(6410);
            }

            try
            {
                ListenKey _listenKey = JsonConvert.DeserializeObject<ListenKey>(_postData);

                if (_listenKey == null)
                {
                    return StringTable.StringResolver.Get(6438);
                }

                return _listenKey.listenKey;
            }
            catch
            {
                return "Error: Exception triggered";
            }
        }

        private static async Task<string> KeepAliveListenKeyAsync(string key)
        {
            string _cmdString = "";
            string _url = BaseUrl + StringTable.StringResolver.Get(6516) + key;
            var response = await ExecuteMethodRequest(_cmdString, _url, StringTable.StringResolver.Get(5294));
            return response;
        }

        private static async Task<string> GetAccountDataAsync(string key)
        {
            string _cmdString = "";
            string _url = BaseUrl + StringTable.StringResolver.Get(6516) + key;
            var response = await ExecuteMethodRequest(_cmdString, _url, StringTable.StringResolver.Get(5304));

            return response;
        }
    }
}
