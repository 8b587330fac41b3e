using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Net.Http.Headers;

namespace BasketTrader
{
    public partial class Binance
    {
        /// <summary>
        /// Loads per-symbol rules into six static maps. On failure all six are set to null
        /// together.
        /// </summary>
        public static async Task<bool> FetchSymbolsInfo()
        {
            string parameters = "";
            string requestUri = BaseUrl + StringTable.StringResolver.Get(5388);
            string response = await ExecuteRequest(parameters, requestUri);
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
            if (response.Substring(0, 5) == StringTable.StringResolver.Get(5158))
            {
                precision = null;
                details = null;
                details2 = null;
                price_precision = null;
                min = null;
                minNotional = null;
                return false;
            }
            // The maps are built in locals and published only after the whole loop finishes, so a
            // failure midway never leaves a half-filled map visible.
            Dictionary<string, string> depoBySymbol = new Dictionary<string, string>();
            Dictionary<string, string> baseBySymbol = new Dictionary<string, string>();
            Dictionary<string, double> stepBySymbol = new Dictionary<string, double>();
            Dictionary<string, double> tickBySymbol = new Dictionary<string, double>();
            Dictionary<string, double> minBySymbol = new Dictionary<string, double>();
            Dictionary<string, double> minNotionalBySymbol = new Dictionary<string, double>();
            try
            {
                Binance.InfoX infoX = JsonConvert.DeserializeObject<Binance.InfoX>(response);
                // A null Symbols list throws here and lands in the catch.
                if (infoX.Symbols.Count <= 0)
                {
                    details = null;
                    precision = null;
                    price_precision = null;
                    details2 = null;
                    min = null;
                    minNotional = null;
                    return false;
                }
                for (int i = 0; i < infoX.Symbols.Count; i++)
                {
                    Binance.SymbolDetailsX symbolData = infoX.Symbols[i];
                    // Dictionary.Add throws on a duplicate symbol, or on a repeated filter type
                    // for one symbol; the catch then nulls every map.
                    depoBySymbol.Add(symbolData.Symbol, symbolData.Depo);
                    baseBySymbol.Add(symbolData.Symbol, symbolData.Base);
                    for (int f = 0; f < symbolData.Filter.Count; f++)
                    {
                        Binance.Filter filter = symbolData.Filter[f];
                        // Step and minimum come from the same filter, so precision and min always
                        // share keys. A symbol lacking a filter type simply has no entry in that
                        // map.
                        if (filter.Type == StringTable.StringResolver.Get(5594))
                        {
                            stepBySymbol.Add(symbolData.Symbol, filter.Step);
                            minBySymbol.Add(symbolData.Symbol, filter.Min);
                        }
                        if (filter.Type == StringTable.StringResolver.Get(5614))
                        {
                            tickBySymbol.Add(symbolData.Symbol, filter.Tick);
                        }
                        if (filter.Type == StringTable.StringResolver.Get(5642))
                        {
                            minNotionalBySymbol.Add(symbolData.Symbol, filter.MinNotional);
                        }
                    }
                }
                details = depoBySymbol;
                precision = stepBySymbol;
                price_precision = tickBySymbol;
                details2 = baseBySymbol;
                min = minBySymbol;
                minNotional = minNotionalBySymbol;
                return true;
            }
            catch
            {
                details = null;
                precision = null;
                price_precision = null;
                details2 = null;
                min = null;
                minNotional = null;
                return false;
            }
        }
    }
}
