// Stand-in for the Binance exchange (spot, USDT futures, margin, user data streams) and for the
// licence server, which always refuses. Start: mono BinanceStub.exe [port] [apiKey] [secret]
using System;
using System.Threading;

namespace BinanceStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18090;
            string apiKey = args.Length > 1 ? args[1] : "demo-key";
            string secret = args.Length > 2 ? args[2] : "demo-secret";
            using (var exchange = new Exchange(port, apiKey, secret))
            {
                exchange.Start();
                Console.WriteLine("Binance stand-in on http://127.0.0.1:" + port + "/ (API key '" + apiKey + "', secret '" + secret + "')");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
