using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using BasketTrader;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;

namespace BasketTrader
{
    public partial class Binance
    {
        public  static async Task<List<Positions>> GetPositions()
        {
            string q;
            string url;
            string response;
            List<Positions> pos = null;
            posCount = -1;
            var rTime = await GenerateTimeStamp();
            q = "timestamp=" + rTime;
            q = q + StringTable.StringResolver.Get(5490) + GenerateSignature(Secret, q);
            url = BaseUrl + StringTable.StringResolver.Get(7718) + q;
            response = await ExecuteMethodRequest("", url, StringTable.StringResolver.Get(4752));
            ErrorString = url + " - Binance Error: " + response;
            if (response == StringTable.StringResolver.Get(6294))
            {
                posCount = 0;
                return pos;
            }
            if (response.Length < 5) return pos;
            if (response.ToLower().Contains(StringTable.StringResolver.Get(7334))
                && response.ToLower().Contains(StringTable.StringResolver.Get(7348))
                && response.ToLower().Contains(StringTable.StringResolver.Get(7362)))
            {
                ErrorString = StringTable.StringResolver.Get(7376);
                return pos;
            }
            if (response.Substring(0, 5) == "Error" || response.Contains(StringTable.StringResolver.Get(5578)))
                return pos;
            try
            {
                pos = JsonConvert.DeserializeObject<List<Positions>>(response);
                if (pos == null) return null;
                posCount = pos.Count;
            }
            catch { return null; }
            return pos;
        }
    }
}
