using Newtonsoft.Json;
using System.Net.Http;

namespace BasketTrader
{
    public partial class Binance
    {
        public partial class Loan
        {
        }
    }
}
