/*
 * Nests the exchange API key, secret and URL in settings objects whose public setters let a
 * deserializer or caller fill them.
 */
namespace BasketTrader
{
    public class Config
    {
        public ExchangeSettings Exchange { get; set; }

        public class ExchangeSettings
        {
            public ApiSettings Api { get; set; }
        }

        public class ApiSettings
        {
            public string Key { get; set; }
            public string Secret { get; set; }
            public string Url { get; set; }
        }
    }
}
