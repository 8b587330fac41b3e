/*
 * Fetches futures positions from Binance with a timestamped, signed request and deserializes the
 * JSON reply into a list. The shared posCount field carries the outcome: -1 on any failure path, 0
 * when the reply equals one fixed string, otherwise the list's count. ErrorString holds the URL
 * and raw reply unless one recognized error replaces it.
 */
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
            string query;
            string url;
            string response;
            List<Positions> positions = null;
            // Set before the request so every early return leaves -1 unless a later branch
            // overwrites it.
            posCount = -1;
            var timeStamp = await GenerateTimeStamp();
            query = "timestamp=" + timeStamp;
            // The signature covers the query built so far, so the timestamp must be added first.
            query = query + StringTable.StringResolver.Get(5490) + GenerateSignature(Secret, query);
            url = BaseUrl + StringTable.StringResolver.Get(7718) + query;
            response = await ExecuteMethodRequest("", url, StringTable.StringResolver.Get(4752));
            ErrorString = url + " - Binance Error: " + response;
            if (response == StringTable.StringResolver.Get(6294))
            {
                posCount = 0;
                return positions;
            }
            // Guards the Substring(0, 5) below, which would throw on replies shorter than five
            // characters.
            if (response.Length < 5) return positions;
            // Only when all three markers appear, compared in lowercase, is the custom message
            // set.
            if (response.ToLower().Contains(StringTable.StringResolver.Get(7334))
                && response.ToLower().Contains(StringTable.StringResolver.Get(7348))
                && response.ToLower().Contains(StringTable.StringResolver.Get(7362)))
            {
                ErrorString = StringTable.StringResolver.Get(7376);
                return positions;
            }
            if (response.Substring(0, 5) == "Error" || response.Contains(StringTable.StringResolver.Get(5578)))
                return positions;
            try
            {
                positions = JsonConvert.DeserializeObject<List<Positions>>(response);
                // A null or unparsable reply returns null rather than throwing, leaving posCount
                // at -1.
                if (positions == null) return null;
                posCount = positions.Count;
            }
            catch { return null; }
            return positions;
        }
    }
}
