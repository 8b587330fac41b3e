/*
 * Holds the program's fixed texts in one table keyed by integer ids: log messages, status labels,
 * HTTP verbs and headers, API paths and query fragments. Other code asks StringResolver.Get for an
 * id and joins the result into messages and requests. For example, 9978, an error text of
 * "timeout" and 1238 give "Could not read the order book: timeout\r\n".
 */
using System.Collections.Generic;

namespace BasketTrader
{
    public static class StringTable
    {
        public static class StringResolver
        {
            /// <summary>
            /// Full log messages end in "\r\n", while fragments are meant to be joined around a
            /// value: 9354, a symbol X and 9428 read "Symbol X stands twice in the first
            /// basket\r\n". Keys must stay unique, because the initializer calls Add and a repeated
            /// key would make the first use of StringResolver throw.
            /// </summary>
            private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
            {
                { 328, "." }, { 582, "/status.txt" }, { 604, "/" }, { 626, "Configuration" }, { 646, "Secret" },
                { 662, "PASSPHRASE_PLACEHOLDER" }, { 682, "SALT_PLACEHOLDER" }, { 694, "SHA1" }, { 730, "Key" }, { 746, "License" },
                { 764, "First basket value" }, { 800, "Second basket value" }, { 840, "Spread" }, { 880, "Entry spread" },
                { 912, "Change %" }, { 944, "Take-profit level" }, { 992, "Stop level" }, { 1030, "Open positions" },
                { 1072, "Unrealized profit" }, { 1100, "Updated" }, { 1132, "Trading stopped\r\n" }, { 1166, "0." }, { 1238, "\r\n" },
                { 4142, "true" }, { 4482, "POST" }, { 4494, "application/json" }, { 4752, "GET" }, { 5158, "Error" },
                { 5172, "" }, { 5216, "Error: the request could not be sent" }, { 5242, "X-MBX-CLIENT" }, { 5266, "X-MBX-APIKEY" },
                { 5294, "PUT" }, { 5304, "DELETE" }, { 5374, "\"msg\"" }, { 5388, "/api/v3/exchangeInfo" }, { 5432, "timestamp=" },
                { 5490, "&signature=" }, { 5552, " - empty response" }, { 5578, "\"code\"" }, { 5594, "LOT_SIZE" },
                { 5614, "PRICE_FILTER" }, { 5642, "MIN_NOTIONAL" }, { 5670, "Unknown symbol" }, { 5716, "," }, { 6294, "[]" },
                { 6324, "false" }, { 6338, "/api/v3/userDataStream" }, { 6386, "Error: empty response" },
                { 6410, "Error: the exchange refused the listen key" }, { 6438, "Error: no listen key in the answer" },
                { 6516, "/api/v3/userDataStream?listenKey=" }, { 6822, "asset=" }, { 7140, "/sapi/v1/margin/loan?" },
                { 7334, "error" }, { 7348, "unavailable" }, { 7362, "restricted" }, { 7376, "Service unavailable from a restricted location" },
                { 7418, "/fapi/v1/openOrders?" }, { 7718, "/fapi/v2/positionRisk?" }, { 7900, "Empty response: " }, { 7934, " Response: " },
                { 8178, "/fapi/v1/ticker/bookTicker" }, { 8234, "Could not read the open orders: " }, { 8280, "Connected to the exchange\r\n" },
                { 8314, "Could not read the deposit wallet: " }, { 8362, "Wallet: " }, { 8386, "BasketTrader" },
                { 8398, "The licence was refused\r\n" }, { 8454, "The licence was refused: " }, { 8492, "The licence is not valid for this bot\r\n" },
                { 8534, "Loading the futures symbols\r\n" }, { 8594, "Could not load the futures symbols\r\n" },
                { 8694, "The exchange lists no futures symbols: " }, { 8782, "No futures symbols were loaded: " },
                { 8848, "The symbol lists are empty\r\n" }, { 8918, "Trade" }, { 8932, "Short" }, { 8956, "Auto" }, { 8972, "Amount" },
                { 8988, "Symbols" }, { 9006, "Saved symbol " }, { 9066, " is not listed by the exchange\r\n" }, { 9130, "Symbols2" },
                { 9148, "Period" }, { 9164, "The first basket is empty\r\n" }, { 9252, "Leverage for " }, { 9276, " was not set: " },
                { 9354, "Symbol " }, { 9428, " stands twice in the first basket\r\n" }, { 9460, "#" }, { 9466, "The second basket is empty\r\n" },
                { 9554, " stands twice in the second basket\r\n" }, { 9586, "The first basket has no symbols\r\n" },
                { 9708, "The second basket has no symbols\r\n" }, { 9830, "A basket may hold at most three symbols" },
                { 9978, "Could not read the order book: " }, { 10036, "Demo licence" }, { 10118, "Trading started\r\n" },
                { 10150, ".txt" }, { 10162, "Quotes file: " },
            };

            /// <summary>
            /// Get reads through the indexer, so an id missing from the table throws
            /// KeyNotFoundException instead of returning null. Any new id used in code must be
            /// added to the table above.
            /// </summary>
            public static string Get(int id)
            {
                return Strings[id];
            }
        }
    }
}
