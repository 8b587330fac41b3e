/*
 * Fetches the futures account over a signed GET request, rejects short or error-looking replies,
 * and deserializes the JSON into an account object. On success it fills the shared FuturesDepo
 * text list, keeps the account and two balance figures in static fields, and returns true. Every
 * failure path returns false and leaves the reason in ErrorString.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using System.Security.Cryptography;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace BasketTrader
{
    /// <summary>
    /// Binance
    /// </summary>
    public partial class Binance
    {
        #region Futures Methods

        /// <summary>
        /// GetFuturesDepositAsync()
        /// </summary>
        /// <returns>bool</returns>
        public static async Task<bool> GetFuturesDepositAsync()
        {
            // Clearing first means a failed call leaves the list empty instead of holding an
            // earlier account's lines.
            if (Binance.FuturesDepo != null) Binance.FuturesDepo.Clear();

            string timestamp = await Binance.GenerateTimeStamp();
            string query = "timestamp=" + timestamp;
            // The signature is computed over the query before it is appended, so it covers only
            // the timestamp part.
            query = query + "&signature=" + GenerateSignature(Secret, query);
            string url = Binance.BaseUrl + "/fapi/v2/account?" + query;

            string response = await Binance.ExecuteMethodRequest("", url, "GET");
            // Besides catching empty replies, this guarantees at least five characters for the
            // Substring check below.
            if (response.Length < 5)
            {
                Binance.ErrorString = response + " - empty response";
                return false;
            }

            // All three words must appear, compared case-insensitively, for this message to be
            // chosen.
            if (response.ToLower().Contains("error") && response.ToLower().Contains("unavailable") && response.ToLower().Contains("restricted"))
            {
                Binance.ErrorString = "Service unavailable from a restricted location";
                return false;
            }

            // Any reply containing a quoted "code" key is treated as an error, even when it does
            // not start with it.
            if (response.Substring(0, 5) == "{\"cod" || response.Contains("\"code\""))
            {
                Binance.ErrorString = url + " : " + response;
                return false;
            }

            AccountInfoFutures account;
            try
            {
                account = JsonConvert.DeserializeObject<AccountInfoFutures>(response);
                if (account == null)
                {
                    Binance.ErrorString = url + " : " + response;
                    return false;
                }

                Binance.FuturesDepo.Add("USDT" + " " + string.Format("Wallet Balance: {0}", account.TotalMarginBalance));
                Binance.FuturesDepo.Add("Order Balance = " + account.TotalOpenOrderInitialMargin);
                Binance.FuturesDepo.Add("Total Balance = " + account.TotalPositionInitialMargin);
                Binance.FuturesDepo.Add("Total Wallet Balance = " + account.TotalUnrealizedProfit);
                Binance.FuturesDepo.Add("  ");
                Binance.FuturesDepo.Add("Balances: ");

                // The whole account object is kept for later use, beyond the display lines.
                accountInfoFut = account;
                Binance.FullBalance = account.TotalMarginBalance;
                Binance.FreeBalance = account.MaxWithdrawAmount;

                if (account.Balance != null)
                {
                    foreach (BalancesFutures balance in account.Balance)
                    {
                        Binance.FuturesDepo.Add(balance.WalletBalance + "  " + balance.Symbol);
                    } // end of foreach (var _balances in _myTradeAccountInfoFuture.Balance)
                }

                // On success ErrorString holds the raw JSON rather than an error.
                Binance.ErrorString = response;
                return true;
            }
            catch
            {
                Binance.ErrorString = url + " : " + response;
                return false;
            } // end of try-catch

        } // end of public async Task<bool> GetFuturesDepositAsync()
        #endregion
    } // end of public class Binance
} // namespace BasketTrader
