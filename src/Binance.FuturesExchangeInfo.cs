/*
 * Fetches the futures exchange-info document, checks the reply and deserializes it into InfoX. It
 * then builds per-symbol maps for two string fields, lot step, lot minimum, price tick and minimum
 * notional, plus a list of symbols. The shared static fields are replaced only after the whole
 * loop finishes, so callers see a complete new set or nulls, except on the marker check, which
 * leaves the old values; the bool result says which.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<bool> GetPrecisionFutures()
        {
            /*    ExchangeInfo below    */

            string query = "";
            string url = BaseUrl + "/fapi/v1/exchangeInfo", response;

            // The exchange-info endpoint takes no parameters, so the query string is empty.
            response = await ExecuteRequest(query, url);

            // Set before any check, so the URL and raw reply stay in ErrorString on every path
            // except the marker check below, which overwrites it.
            ErrorString = url + StringTable.StringResolver.Get(1238) + response;

            // Replies shorter than five characters are rejected here, which also keeps the
            // Substring(0, 5) below from throwing.
            if (response.Length < 5)
            {
                precision = null;
                details = null;
                details2 = null;
                price_precision = null;
                min = null;
                minNotional = null;
                return false;
            }

            // This path returns false only when all three markers appear, and it leaves the
            // previously loaded fields untouched.
            if (response.ToLower().Contains(StringTable.StringResolver.Get(7334))
                && response.ToLower().Contains(StringTable.StringResolver.Get(7348))
                && response.ToLower().Contains(StringTable.StringResolver.Get(7362)))
            {
                ErrorString = StringTable.StringResolver.Get(7376);
                return false;
            }

            if (response.Substring(0, 5) == StringTable.StringResolver.Get(5158))
            {
                precision = null;
                details = null;
                details2 = null;
                price_precision = null;
                min = null;
                minNotional = null;
                Futures = null;
                return false;
            }

            Dictionary<string, string> symbolDetails = new Dictionary<string, string>();
            Dictionary<string, string> symbolBases = new Dictionary<string, string>();
            Dictionary<string, double> steps = new Dictionary<string, double>();
            Dictionary<string, double> ticks = new Dictionary<string, double>();
            Dictionary<string, double> mins = new Dictionary<string, double>();
            Dictionary<string, double> notionals = new Dictionary<string, double>();
            List<string> symbols = new List<string>();

            try
            {
                InfoX info = JsonConvert.DeserializeObject<InfoX>(response);

                // A null Symbols list makes Count throw, which lands in the catch below.
                if (info.Symbols.Count <= 0)
                {
                    details = null;
                    precision = null;
                    price_precision = null;
                    details2 = null;
                    min = null;
                    minNotional = null;
                    Futures = null;
                    return false;
                }

                for (var i = 0; i < info.Symbols.Count; i++)
                {
                    // Dictionary.Add throws on a repeated symbol, and the catch then clears every
                    // field, so one duplicate discards the whole load.
                    symbolDetails.Add(info.Symbols[i].Symbol, info.Symbols[i].Depo);
                    symbolBases.Add(info.Symbols[i].Symbol, info.Symbols[i].Base);
                    symbols.Add(info.Symbols[i].Symbol);

                    // A symbol lacking one of these filter types gets no entry in that map, while
                    // a second filter of the same type throws like a duplicate symbol.
                    for (var j = 0; j < info.Symbols[i].Filter.Count; j++)
                    {
                        if (info.Symbols[i].Filter[j].Type == "LOT_SIZE")
                        {
                            steps.Add(info.Symbols[i].Symbol, info.Symbols[i].Filter[j].Step);
                            mins.Add(info.Symbols[i].Symbol, info.Symbols[i].Filter[j].Min);
                        }

                        if (info.Symbols[i].Filter[j].Type == "PRICE_FILTER")
                        {
                            ticks.Add(info.Symbols[i].Symbol, info.Symbols[i].Filter[j].Tick);
                        }

                        if (info.Symbols[i].Filter[j].Type == "MIN_NOTIONAL")
                        {
                            notionals.Add(info.Symbols[i].Symbol, info.Symbols[i].Filter[j].MinNotional);
                        }
                    }
                }

                // The maps are published only here, after the loop succeeds, so a failure partway
                // never leaves half-filled maps visible.
                details = symbolDetails;
                precision = steps;
                price_precision = ticks;
                details2 = symbolBases;
                min = mins;
                minNotional = notionals;
                Futures = symbols;

                return true;
            }
            catch
            {
                // Any exception from deserializing or from building the maps ends here.
                precision = null;
                Futures = null;
                details = null;
                details2 = null;
                minNotional = null;
                min = null;
                price_precision = null;
                return false;
            }
        }
    }
}
