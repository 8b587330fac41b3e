/*
 * Requests a book list from an endpoint under BaseUrl and parses the JSON reply into Book objects,
 * returning null for short, flagged, prefixed or unparsable replies; the shared ErrorString is
 * cleared, then holds the URL plus raw reply.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<List<Book>> GetSymbolBook()
        {
            ErrorString = "";

            string query = "";
            string url = BaseUrl + StringTable.StringResolver.Get(8178);

            string response = await ExecuteRequest(query, url);

            ErrorString = url + StringTable.StringResolver.Get(1238) + response;

            // This guard also keeps Substring(0, 5) below from throwing on replies shorter than
            // five characters.
            if (response.Length < 5) return null;

            // The reply is lowercased, and all three markers must appear.
            if (response.ToLower().Contains(StringTable.StringResolver.Get(7334))
                && response.ToLower().Contains(StringTable.StringResolver.Get(7348))
                && response.ToLower().Contains(StringTable.StringResolver.Get(7362)))
            {
                // This replaces the URL-and-reply text with a fixed message.
                ErrorString = StringTable.StringResolver.Get(7376);
                return null;
            }

            if (response.Substring(0, 5) == StringTable.StringResolver.Get(5158))
            {
                return null;
            }

            try
            {
                // A parse failure returns null instead of throwing, leaving ErrorString with the
                // URL and reply.
                return JsonConvert.DeserializeObject<List<Book>>(response);
            }
            catch(Exception)
            {
                return null;
            }
        }
    }
}
