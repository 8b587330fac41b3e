/*
 * Holds Binance constants, the futures account and order URLs built on BaseUrl, a static TimeStamp
 * set by parsing what GenerateTimeStamp returns, and helpers that give invariant number text and
 * Unix-millisecond stamps.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace BasketTrader
{
    public partial class Binance
    {
        public const string CONNECTIONERROR = "Connection error: the exchange answered with an error page";
        public const int RECV_WINDOW = 5000;
        private const string TestOrder = "TEST";
        private const string NewOrder = "NEW";
        private const string CancelOrderRequest = "CANCEL";
        private const string MediaApplication = "application/json";

        public static long TimeStamp;
        public static AccountInfoFutures accountInfoFut;

        public static string FuturesAccountUrl => BaseUrl + "/fapi/v2/account";
        public static string Binance_POST_ORDER_Futures => BaseUrl + "/fapi/v1/order";

        private static async Task GetAsyncGETServerTime()
        {
            TimeStamp = long.Parse(await GenerateTimeStamp());
        }

        public static string NtoStr(double number)
        {
            // Invariant culture keeps the decimal point, so 0.5 gives "0.5" even where the user's
            // culture writes "0,5".
            return number.ToString(CultureInfo.InvariantCulture);
        }

        public static long GetStartTS()
        {
            // This is 24 hours before now: a now of 1,700,000,000,000 ms gives 1,699,913,600,000.
            return DateTimeOffset.UtcNow.AddHours(-24).ToUnixTimeMilliseconds();
        }

        public static long GetNowTS()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
