/*
 * Requests a margin loan through a signed call to the /sapi/v1/margin/loan endpoint and returns
 * the loan's transaction id. DoLoan gets a timestamp, builds and signs the query, sends it via
 * ExecuteMethodRequest, checks the reply text and then deserializes it into Loan. Every failure
 * returns -1 and writes the details to the shared ErrorString.
 */
using System;
using System.Security.Cryptography;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<long> DoLoan(string currency, double summa)
        {
            string timestamp = "";
            string content = "";
            string result = "";
            long tranId = -1;
            timestamp = await GenerateTimeStamp();
            // The amount keeps at most eight decimals and always uses a dot, whatever the culture,
            // so 1.123456789 becomes 1.12345679.
            content = StringTable.StringResolver.Get(6822) + currency + "&amount=" + summa.ToString("0.########").Replace(",", ".") + "&timestamp=" + timestamp;
            // The signature covers everything built so far, so it must be appended last.
            content = content + "&signature=" + GenerateSignature(Secret, content);
            string url = BaseUrl + "/sapi/v1/margin/loan?" + content;
            result = await ExecuteMethodRequest("", url, StringTable.StringResolver.Get(4482));
            // Replies this short are turned away before Substring(0, 5), which would throw on
            // them.
            if (result.Length < 5)
            {
                ErrorString = result + StringTable.StringResolver.Get(5552);
                return tranId;
            }
            if (result.Substring(0, 5) == "ERROR" || result.Contains(StringTable.StringResolver.Get(5578)))
            {
                ErrorString = url + "\n\n" + result;
                return tranId;
            }
            try
            {
                Loan loan = JsonConvert.DeserializeObject<Loan>(result);
                if (loan == null)
                {
                    ErrorString = url + "\n\n" + result;
                    return tranId;
                }
                tranId = loan.TranId;
                return tranId;
            }
            catch
            {
                ErrorString = url + "\n\n" + result;
                return tranId;
            }
        }
    }
}
