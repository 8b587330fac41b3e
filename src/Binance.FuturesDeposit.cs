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
            if (Binance.FuturesDepo != null) Binance.FuturesDepo.Clear();

            string timestamp = await Binance.GenerateTimeStamp();
            string Param = "timestamp=" + timestamp;
            Param = Param + "&signature=" + GenerateSignature(Secret, Param);
            string url = Binance.BaseUrl + "/fapi/v2/account?" + Param;

            string response = await Binance.ExecuteMethodRequest("", url, "GET");
            if (response.Length < 5)
            {
                Binance.ErrorString = response + " - empty response";
                return false;
            }

            if (response.ToLower().Contains("error") && response.ToLower().Contains("unavailable") && response.ToLower().Contains("restricted"))
            {
                Binance.ErrorString = "Service unavailable from a restricted location";
                return false;
            }

            if (response.Substring(0, 5) == "{\"cod" || response.Contains("\"code\""))
            {
                Binance.ErrorString = url + " : " + response;
                return false;
            }

            AccountInfoFutures _myTradeAccountInfoFutures;
            try
            {
                _myTradeAccountInfoFutures = JsonConvert.DeserializeObject<AccountInfoFutures>(response);
                if (_myTradeAccountInfoFutures == null)
                {
                    Binance.ErrorString = url + " : " + response;
                    return false;
                }

                Binance.FuturesDepo.Add("USDT" + " " + string.Format("Wallet Balance: {0}", _myTradeAccountInfoFutures.TotalMarginBalance));
                Binance.FuturesDepo.Add("Order Balance = " + _myTradeAccountInfoFutures.TotalOpenOrderInitialMargin);
                Binance.FuturesDepo.Add("Total Balance = " + _myTradeAccountInfoFutures.TotalPositionInitialMargin);
                Binance.FuturesDepo.Add("Total Wallet Balance = " + _myTradeAccountInfoFutures.TotalUnrealizedProfit);
                Binance.FuturesDepo.Add("  ");
                Binance.FuturesDepo.Add("Balances: ");

                accountInfoFut = _myTradeAccountInfoFutures;
                Binance.FullBalance = _myTradeAccountInfoFutures.TotalMarginBalance;
                Binance.FreeBalance = _myTradeAccountInfoFutures.MaxWithdrawAmount;

                if (_myTradeAccountInfoFutures.Balance != null)
                {
                    foreach (BalancesFutures _balancesFutures in _myTradeAccountInfoFutures.Balance)
                    {
                        Binance.FuturesDepo.Add(_balancesFutures.WalletBalance + "  " + _balancesFutures.Symbol);
                    } // end of foreach (var _balances in _myTradeAccountInfoFuture.Balance)
                }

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
