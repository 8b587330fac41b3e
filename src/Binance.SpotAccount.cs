/*
 * Fetches Binance spot account data: signed requests for the wallet and a symbol's open orders,
 * and an unsigned request for the order book. The signed calls build the query as recvWindow, then
 * timestamp, then a signature over that exact string with Secret, and send it as a GET. Responses
 * are screened for error text and deserialized with Newtonsoft.Json, and null comes back on any
 * failure. The order book is copied from LevelII pairs into Depth lists of Quote.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BasketTrader
{
    public partial class Binance
    {
        public static async Task<Wallet> Account()
        {
            var PostData = "recvWindow=60000";
            PostData += "&timestamp=" + await GenerateTimeStamp();
            // The signature covers PostData as it stands here, so any parameter appended after
            // this line would not be signed.
            PostData += "&signature=" + GenerateSignature(Secret, PostData);

#pragma warning disable 
            var response = await ExecuteMethodRequest(PostData, $"{BaseUrl}/api/v3/account?{PostData}", "GET");
#pragma warning restore

            // The raw response goes into the shared ErrorString even on success, so a caller can
            // inspect it after a null result.
            ErrorString = response;

            // Replies under five characters return null, which also guards the five-character
            // Substring below.
            if (response.Length < 5) return null;

            if (response.Substring(0, 5) == "error" || response.Contains("unreadable_marker")) return null;

            try
            {
                return JsonConvert.DeserializeObject<Wallet>(response);
            }
            catch
            {
                return null;
            }
        }


        public static async Task<List<OpenOrders>> GetOpenOrders(string symbol)
        {
            try
            {
                var PostData = $"symbol={symbol}&recvWindow=60000";
                PostData += "&timestamp=" + await GenerateTimeStamp();
                PostData += "&signature=" + GenerateSignature(Secret, PostData);


#pragma warning disable 
                var response = await ExecuteMethodRequest(PostData, $"{BaseUrl}/api/v3/openOrders?{PostData}", "GET");
#pragma warning restore
                // Only replies not starting with "error" are parsed; other replies reach the null
                // at the end, and any exception returns null from the catch.
                if (response.Substring(0, 5) == "error" == false)
                {
                    return JsonConvert.DeserializeObject<List<OpenOrders>>(response);
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        public static async Task<Depth> GetOrderBook(string symbol)
        {
            // The request is unsigned, with no timestamp, and asks for up to 100 levels per side.
            var query = $"symbol={symbol}&limit=100";
            var url = $"{BaseUrl}/api/v1/depth?{query}";

            var response = await ExecuteRequest(query, url);

            if (response.Length < 5) return null;

            if (response.ToLower().Contains("unreadable_marker")) return null;

            response = response.Replace("\"", "");

            LevelII levelTwo = JsonConvert.DeserializeObject<LevelII>(response);

            // If either side is missing or empty, the result is null, so a returned Depth always
            // has both asks and bids.
            if (levelTwo == null || levelTwo.Bids == null || levelTwo.Bids.Count <= 0 || levelTwo.Asks == null || levelTwo.Asks.Count <= 0) return null;

            Depth depth = new Depth();
            List<Quote> asks = new List<Quote>();
            List<Quote> bids = new List<Quote>();
            Quote quote;

            //Sell Side
            for (int i = 0; i < levelTwo.Asks.Count; i++)
            {
                quote = new Quote();
                // Each level is a pair: index 0 is the rate and index 1 the quantity, kept in
                // response order.
                quote.Rate = levelTwo.Asks[i][0];
                quote.Quantity = levelTwo.Asks[i][1];

                asks.Add(quote);
            }

            //Buy Side
            for (int i = 0; i < levelTwo.Bids.Count; i++)
            {
                quote = new Quote();
                quote.Rate = levelTwo.Bids[i][0];
                quote.Quantity = levelTwo.Bids[i][1];

                bids.Add(quote);
            }


            depth.Asks = asks;
            depth.Bids = bids;
            return depth;
        }
    }
}
