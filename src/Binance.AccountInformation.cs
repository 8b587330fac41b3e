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
            string timestamp = (await GenerateTimeStamp()).ToString();

            string query = "timestamp=" + timestamp;

            query = query + "&signature=" + GenerateSignature(Secret, query);

            string website = String.Concat(Binance.BaseUrl, "/api/v3/account?", query);

            string url = await SendRequest("", website, StringTable.StringResolver.Get(4752));

            if (url.Length < 5)
            {
                ErrorString = url + StringTable.StringResolver.Get(5552);
                return null;
            }

            if (url.Substring(0, 5) == "Error" || url.Contains(StringTable.StringResolver.Get(5578)))
            {
                ErrorString = website + StringTable.StringResolver.Get(1238) + url;
                return null;
            }

            try
            {
                AccountInfo info = JsonConvert.DeserializeObject<AccountInfo>(url);

                if ((info.Balance.Count > 0))
                {
                    Dictionary<string, double> r = new Dictionary<string, double>();

                    for (int i = 0; i < info.Balance.Count; i++)
                    {
                        r.Add(info.Balance[i].Symbol, info.Balance[i].Free + info.Balance[i].Locked);
                    }
                    ErrorString = url;
                    return r;
                }
                else
                {
                    ErrorString = website + StringTable.StringResolver.Get(1238) + url;
                }
            }
            catch
            {
                ErrorString = website + StringTable.StringResolver.Get(1238) + url;
            }
            return null;
        }
    }
}
