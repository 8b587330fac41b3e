// Stand-in for the Binance exchange: the small in-memory market and the one account it keeps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BinanceStub
{
    /// <summary>
    /// Errors carry Binance's numeric codes and messages, but this stub applies only the checks in
    /// the code here. Prices follow a fixed curve, there are no fees, and orders other than MARKET
    /// stay open forever.
    /// </summary>
    public class ApiError : Exception
    {
        public int Code { get; }
        public int Status { get; }

        public ApiError(int code, string message, int status = 400) : base(message)
        {
            Code = code;
            Status = status;
        }
    }

    public class Symbol
    {
        public string Name, Base, Quote;
        public double StartPrice, Step, Tick, MinNotional;
        public int Phase;
        public bool Spot, Futures;
    }

    public class Order
    {
        public long Id;
        public string ClientId, Symbol, Side, Type, Status, Book;
        public double Quantity, Price, StopPrice, Executed, AvgPrice;
        public long Time, UpdateTime;
    }

    public class Trade
    {
        public long Id, OrderId, Time;
        public string Symbol, Side, Book;
        public double Price, Quantity;
    }

    public class Position
    {
        public double Amount, EntryPrice;
        public int Leverage = 20;
    }

    public class Market
    {
        public readonly List<Symbol> Symbols = new List<Symbol>
        {
            new Symbol { Name = "BTCUSDT", Base = "BTC", Quote = "USDT", StartPrice = 60000, Step = 0.001, Tick = 0.1, MinNotional = 5, Phase = 0, Spot = true, Futures = true },
            new Symbol { Name = "ETHUSDT", Base = "ETH", Quote = "USDT", StartPrice = 3000, Step = 0.001, Tick = 0.01, MinNotional = 5, Phase = 1, Spot = true, Futures = true },
            new Symbol { Name = "BNBUSDT", Base = "BNB", Quote = "USDT", StartPrice = 600, Step = 0.01, Tick = 0.01, MinNotional = 5, Phase = 2, Spot = true, Futures = true },
            new Symbol { Name = "SOLUSDT", Base = "SOL", Quote = "USDT", StartPrice = 150, Step = 0.1, Tick = 0.01, MinNotional = 5, Phase = 3, Futures = true },
            new Symbol { Name = "XRPUSDT", Base = "XRP", Quote = "USDT", StartPrice = 0.6, Step = 1, Tick = 0.0001, MinNotional = 5, Phase = 4, Futures = true },
            new Symbol { Name = "ADAUSDT", Base = "ADA", Quote = "USDT", StartPrice = 0.45, Step = 1, Tick = 0.0001, MinNotional = 5, Phase = 5, Futures = true },
            new Symbol { Name = "ETHBTC", Base = "ETH", Quote = "BTC", StartPrice = 0.05, Step = 0.001, Tick = 0.00001, MinNotional = 0.0001, Phase = 6, Spot = true },
            new Symbol { Name = "BNBBTC", Base = "BNB", Quote = "BTC", StartPrice = 0.01, Step = 0.01, Tick = 0.000001, MinNotional = 0.0001, Phase = 7, Spot = true },
        };

        public double FuturesWallet = 10000;
        public readonly Dictionary<string, double> SpotBalances = new Dictionary<string, double> { { "USDT", 10000 }, { "BTC", 0.5 }, { "ETH", 5 }, { "BNB", 20 } };
        public readonly Dictionary<string, double> MarginFree = new Dictionary<string, double> { { "USDT", 1000 }, { "BTC", 0.1 } };
        public readonly Dictionary<string, double> MarginBorrowed = new Dictionary<string, double>();
        public readonly Dictionary<string, Position> Positions = new Dictionary<string, Position>();
        public readonly List<Order> Orders = new List<Order>();
        public readonly List<Trade> Trades = new List<Trade>();
        public readonly HashSet<string> ListenKeys = new HashSet<string>();
        private long nextId = 8000000000;

        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public long NextId() => ++nextId;

        public Symbol Find(string name, string book)
        {
            Symbol symbol = Symbols.FirstOrDefault(s => s.Name == name && (book == "futures" ? s.Futures : s.Spot));
            if (symbol == null)
                throw new ApiError(-1121, "Invalid symbol.");
            return symbol;
        }

        /// <summary>The price moves 2 % up and down over four minutes, each symbol in its own phase.</summary>
        public double Price(Symbol symbol, long time)
        {
            // The price here is a sine of the clock alone, so trades and orders never move it,
            // unlike a real market. Bid and ask are always one tick below and above it.
            double price = symbol.StartPrice * (1 + 0.02 * Math.Sin(2 * Math.PI * time / 240000.0 + symbol.Phase));
            return Round(price, symbol.Tick);
        }

        public double Bid(Symbol symbol) => Round(Price(symbol, Now) - symbol.Tick, symbol.Tick);

        public double Ask(Symbol symbol) => Round(Price(symbol, Now) + symbol.Tick, symbol.Tick);

        public static double Round(double value, double step) => Math.Round(Math.Round(value / step) * step, 10);

        public Position PositionOf(string symbol)
        {
            if (!Positions.TryGetValue(symbol, out Position position))
                Positions[symbol] = position = new Position();
            return position;
        }

        public double UnrealizedProfit(Symbol symbol) => (Price(symbol, Now) - PositionOf(symbol.Name).EntryPrice) * PositionOf(symbol.Name).Amount;

        public double InitialMargin() => Symbols.Where(s => s.Futures).Sum(s => Math.Abs(PositionOf(s.Name).Amount) * Price(s, Now) / PositionOf(s.Name).Leverage);

        public double OrderMargin() => Orders.Where(o => o.Book == "futures" && o.Status == "NEW").Sum(o => o.Quantity * o.Price / PositionOf(o.Symbol).Leverage);

        public double AvailableBalance() => FuturesWallet + Symbols.Where(s => s.Futures).Sum(UnrealizedProfit) - InitialMargin() - OrderMargin();

        /// <summary>Checks an order against the symbol's filters, then fills a MARKET order at once and keeps any other open.</summary>
        public Order Place(string book, string symbolName, string side, string type, double quantity, double price, double stopPrice, string clientId)
        {
            Symbol symbol = Find(symbolName, book);
            if (side != "BUY" && side != "SELL")
                throw new ApiError(-1117, "Invalid side.");
            if (!new[] { "MARKET", "LIMIT", "STOP", "STOP_MARKET", "TAKE_PROFIT" }.Contains(type))
                throw new ApiError(-1116, "Invalid orderType.");
            double steps = quantity / symbol.Step;
            if (quantity < symbol.Step || Math.Abs(steps - Math.Round(steps)) > 1e-6)
                throw new ApiError(-1013, "Filter failure: LOT_SIZE");
            if (type != "MARKET" && type != "STOP_MARKET")
            {
                double ticks = price / symbol.Tick;
                if (price <= 0 || Math.Abs(ticks - Math.Round(ticks)) > 1e-6)
                    throw new ApiError(-1013, "Filter failure: PRICE_FILTER");
            }
            double fill = side == "BUY" ? Ask(symbol) : Bid(symbol);
            if (quantity * (type == "MARKET" ? fill : price) < symbol.MinNotional)
                throw new ApiError(-1013, "Filter failure: MIN_NOTIONAL");

            var order = new Order
            {
                Id = NextId(), ClientId = clientId ?? "stub" + nextId, Symbol = symbol.Name, Side = side, Type = type, Book = book,
                Quantity = quantity, Price = type == "MARKET" ? 0 : price, StopPrice = stopPrice, Status = "NEW", Time = Now, UpdateTime = Now,
            };
            if (type == "MARKET")
                Fill(order, symbol, fill);
            Orders.Add(order);
            return order;
        }

        /// <summary>
        /// Fills here charge no trading fee, and no funding is ever applied to positions, unlike on
        /// Binance, where both change the futures wallet.
        /// </summary>
        private void Fill(Order order, Symbol symbol, double price)
        {
            double signed = order.Side == "BUY" ? order.Quantity : -order.Quantity;
            if (order.Book == "futures")
            {
                Position position = PositionOf(symbol.Name);
                if (position.Amount != 0 && Math.Sign(position.Amount) != Math.Sign(signed))
                {
                    double closed = Math.Min(Math.Abs(signed), Math.Abs(position.Amount));
                    FuturesWallet += (price - position.EntryPrice) * closed * Math.Sign(position.Amount);
                    position.Amount = Math.Round(position.Amount + signed, 10);
                    if (Math.Sign(position.Amount) == Math.Sign(signed))
                        position.EntryPrice = price;
                    else if (position.Amount == 0)
                        position.EntryPrice = 0;
                }
                else
                {
                    if (Math.Abs(signed) * price / position.Leverage > AvailableBalance())
                        throw new ApiError(-2019, "Margin is insufficient.");
                    position.EntryPrice = (position.EntryPrice * position.Amount + price * signed) / (position.Amount + signed);
                    position.Amount = Math.Round(position.Amount + signed, 10);
                }
            }
            else
            {
                Dictionary<string, double> balances = order.Book == "margin" ? MarginFree : SpotBalances;
                Take(balances, order.Side == "BUY" ? symbol.Quote : symbol.Base, order.Side == "BUY" ? order.Quantity * price : order.Quantity);
                balances[order.Side == "BUY" ? symbol.Base : symbol.Quote] = Get(balances, order.Side == "BUY" ? symbol.Base : symbol.Quote) + (order.Side == "BUY" ? order.Quantity : order.Quantity * price);
            }
            order.Status = "FILLED";
            order.Executed = order.Quantity;
            order.AvgPrice = price;
            order.UpdateTime = Now;
            Trades.Add(new Trade { Id = NextId(), OrderId = order.Id, Symbol = symbol.Name, Side = order.Side, Book = order.Book, Price = price, Quantity = order.Quantity, Time = Now });
        }

        public static double Get(Dictionary<string, double> balances, string asset) => balances.TryGetValue(asset, out double value) ? value : 0;

        public static void Take(Dictionary<string, double> balances, string asset, double amount)
        {
            if (Get(balances, asset) < amount)
                throw new ApiError(-2010, "Account has insufficient balance for requested action.");
            balances[asset] = Get(balances, asset) - amount;
        }

        public Order Cancel(string book, string symbol, long orderId)
        {
            Order order = Orders.FirstOrDefault(o => o.Book == book && o.Symbol == symbol && o.Id == orderId);
            if (order == null)
                throw new ApiError(-2011, "Unknown order sent.");
            if (order.Status != "NEW")
                throw new ApiError(-2011, "Order is already " + order.Status.ToLower() + ".");
            order.Status = "CANCELED";
            order.UpdateTime = Now;
            return order;
        }

        /// <summary>The value in USDT of one unit of an asset.</summary>
        public double UsdtValue(string asset)
        {
            Symbol symbol = Symbols.FirstOrDefault(s => s.Base == asset && s.Quote == "USDT");
            return asset == "USDT" ? 1 : symbol == null ? 0 : Price(symbol, Now);
        }

        public double MarginNetUsdt() => MarginFree.Sum(a => a.Value * UsdtValue(a.Key)) - MarginBorrowed.Sum(a => a.Value * UsdtValue(a.Key));

        /// <summary>Three times the account's net value may be borrowed, less what is borrowed already.</summary>
        public double MaxBorrowable(string asset)
        {
            double price = UsdtValue(asset);
            if (price <= 0)
                throw new ApiError(-3027, "Not a valid margin asset.");
            // The limit is three times the net margin value less the borrowed value, with no
            // interest and no margin-level tiers. For example, with a net value of 1000 USDT and
            // 500 USDT borrowed, USDT allows 3·1000 − 500 = 2500.
            return Math.Max(0, Math.Round((3 * MarginNetUsdt() - MarginBorrowed.Sum(a => a.Value * UsdtValue(a.Key))) / price, 8));
        }

        public long Borrow(string asset, double amount)
        {
            if (amount <= 0 || amount > MaxBorrowable(asset))
                throw new ApiError(-3006, "Your borrow amount has exceed maximum borrow amount.");
            MarginFree[asset] = Get(MarginFree, asset) + amount;
            MarginBorrowed[asset] = Get(MarginBorrowed, asset) + amount;
            return NextId();
        }

        public long Repay(string asset, double amount)
        {
            if (amount <= 0 || amount > Get(MarginBorrowed, asset))
                throw new ApiError(-3015, "Repay amount exceeds borrow amount.");
            Take(MarginFree, asset, amount);
            MarginBorrowed[asset] = Get(MarginBorrowed, asset) - amount;
            return NextId();
        }
    }
}
