using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<bool> GetPrecisionFutures()
        {
            bool success = false;

            /*    ExchangeInfo below    */

            string query = "";
            string data = BaseUrl + "/fapi/v1/exchangeInfo", ip;

            ip = await ExecuteRequest(query, data);

            ErrorString = data + StringTable.StringResolver.Get(1238) + ip;

            if (ip.Length < 5)
            {
                precision = null;
                details = null;
                details2 = null;
                price_precision = null;
                min = null;
                minNotional = null;
                return success = false;
            }

            if (ip.ToLower().Contains(StringTable.StringResolver.Get(7334))
                && ip.ToLower().Contains(StringTable.StringResolver.Get(7348))
                && ip.ToLower().Contains(StringTable.StringResolver.Get(7362)))
            {
                ErrorString = StringTable.StringResolver.Get(7376);
                return success = false;
            }

            if (ip.Substring(0, 5) == StringTable.StringResolver.Get(5158))
            {
                precision = null;
                details = null;
                details2 = null;
                price_precision = null;
                min = null;
                minNotional = null;
                Futures = null;
                return success = false;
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
                InfoX m = JsonConvert.DeserializeObject<InfoX>(ip);

                if (m.Symbols.Count <= 0)
                {
                    details = null;
                    precision = null;
                    price_precision = null;
                    details2 = null;
                    min = null;
                    minNotional = null;
                    Futures = null;
                    return success = false;
                }

                for (var i = 0; i < m.Symbols.Count; i++)
                {
                    symbolDetails.Add(m.Symbols[i].Symbol, m.Symbols[i].Depo);
                    symbolBases.Add(m.Symbols[i].Symbol, m.Symbols[i].Base);
                    symbols.Add(m.Symbols[i].Symbol);

                    for (var j = 0; j < m.Symbols[i].Filter.Count; j++)
                    {
                        if (m.Symbols[i].Filter[j].Type == "LOT_SIZE")
                        {
                            steps.Add(m.Symbols[i].Symbol, m.Symbols[i].Filter[j].Step);
                            mins.Add(m.Symbols[i].Symbol, m.Symbols[i].Filter[j].Min);
                        }

                        if (m.Symbols[i].Filter[j].Type == "PRICE_FILTER")
                        {
                            ticks.Add(m.Symbols[i].Symbol, m.Symbols[i].Filter[j].Tick);
                        }

                        if (m.Symbols[i].Filter[j].Type == "MIN_NOTIONAL")
                        {
                            notionals.Add(m.Symbols[i].Symbol, m.Symbols[i].Filter[j].MinNotional);
                        }
                    }
                }

                details = symbolDetails;
                precision = steps;
                price_precision = ticks;
                details2 = symbolBases;
                min = mins;
                minNotional = notionals;
                Futures = symbols;

                return success = true;
            }
            catch
            {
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
