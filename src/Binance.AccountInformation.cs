/*
 * Fetches the signed account snapshot from the /api/v3/account endpoint and maps each asset symbol
 * to its free plus locked balance. A timestamped query is signed with Secret, sent, and parsed.
 * Every failure returns null and leaves details in the shared ErrorString, while success leaves
 * the raw response there.
 */
namespace BasketTrader
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using global::Newtonsoft.Json;

    public partial class Binance
    {
        public static async Task<Dictionary<string, double>> AccountInformation()
        {
            string timestamp = await GenerateTimeStamp();

            string query = "timestamp=" + timestamp;

            // The signature covers only the query built so far, so the timestamp must already be
            // in it.
            query = query + "&signature=" + GenerateSignature(Secret, query);

            string url = String.Concat(Binance.BaseUrl, "/api/v3/account?", query);

            string response = await SendRequest("", url, StringTable.StringResolver.Get(4752));

            // Guards the Substring(0, 5) below, which would throw on a shorter response.
            if (response.Length < 5)
            {
                ErrorString = response + StringTable.StringResolver.Get(5552);
                return null;
            }

            if (response.Substring(0, 5) == "Error" || response.Contains(StringTable.StringResolver.Get(5578)))
            {
                ErrorString = url + StringTable.StringResolver.Get(1238) + response;
                return null;
            }

            try
            {
                AccountInfo info = JsonConvert.DeserializeObject<AccountInfo>(response);

                // An empty balance list is treated as failure, like a parse error.
                if ((info.Balance.Count > 0))
                {
                    Dictionary<string, double> balances = new Dictionary<string, double>();

                    for (int i = 0; i < info.Balance.Count; i++)
                    {
                        // A duplicate symbol makes Add throw, which the catch turns into a null
                        // result.
                        balances.Add(info.Balance[i].Symbol, info.Balance[i].Free + info.Balance[i].Locked);
                    }
                    ErrorString = response;
                    return balances;
                }
                else
                {
                    ErrorString = url + StringTable.StringResolver.Get(1238) + response;
                }
            }
            catch
            {
                ErrorString = url + StringTable.StringResolver.Get(1238) + response;
            }
            return null;
        }
    }
}
