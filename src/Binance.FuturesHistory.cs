/*
 * Fetches the symbol's futures trade history and the futures server clock, and reports the
 * failures checked here as null or -1 rather than throwing. The trade request is signed with a
 * timestamp from GenerateTimeStamp. Its outcome is also left in the shared histBuyCount and
 * ErrorString fields, so callers read them after awaiting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BasketTrader {
    public partial class Binance {
        /// <summary>
        /// Получение списка ордеров с фьючерсов
        /// </summary>
        /// <param name="symbol">Символ</param>
        /// <returns></returns>
        public async static Task<List<HistOrdersFutures>> GetHistOrdersFutures( string symbol ) {
            // Preset to -1 so every failure exit leaves -1; 0 means an empty trade list, and a
            // positive value is the number of trades returned.
            histBuyCount = -1;
            string sTimeStamp = await GenerateTimeStamp();
            string sQuery = "symbol=" + symbol + "&timestamp=" + sTimeStamp;
            // The signature covers only the symbol and timestamp, so it must be computed before it
            // is appended.
            sQuery = sQuery + "&signature=" + GenerateSignature( Secret, sQuery );
            string sUrl = BaseUrl + "/fapi/v1/userTrades?" + sQuery;

            string response = await ExecuteMethodRequest( "", sUrl, "GET" );
            // Set even on success, so it always holds the last URL and raw reply.
            ErrorString = sUrl + " : " + response;

            if( response == "[]" ) {
                histBuyCount = 0;
                return null;
            }

            // Also guarantees the Substring(0, 5) calls below cannot throw.
            if( response.Length < 5 ) {
                histBuyCount = -1;
                return null;
            }

            if( response.ToLower().Contains( "error" ) && response.ToLower().Contains( "<html" ) && response.ToLower().Contains( "body>" ) ) {
                ErrorString = CONNECTIONERROR;
                return null;
            }

            // An error object starting with "cod" or carrying "msg" would otherwise reach the list
            // deserializer.
            if( ( response.Substring( 0, 5 ) == "{\"cod" ) || response.Contains( "\"msg\"" ) ) {
                // Наверняка ошибка
                histBuyCount = -1;
                return null;
            }

            try {
                List<HistOrdersFutures> history = JsonConvert.DeserializeObject<List<HistOrdersFutures>>( response );

                if( history.Count <= 0 ) {
                    histBuyCount = -1;
                    return null;
                }

                histBuyCount = history.Count;
                return history;
            } catch( Exception ) {
                histBuyCount = -1;
                return null;
            }
        }

        /// <summary>
        /// Получает время с сервера фьючерсов
        /// </summary>
        /// <returns></returns>
        public static async Task<long> GetTimeFut() {
            var response = await ExecuteRequest( "", BaseUrl + "/fapi/v1/time" );

            if( response.Length < 5 ) {
                return -1;
            }

            if( response.ToLower().Contains( "error" ) && response.ToLower().Contains( "<html" ) && response.ToLower().Contains( "body>" ) ) {
                ErrorString = CONNECTIONERROR;
                return -1;
            }

            if( response.Substring( 0, 5 ) == "{\"cod" ) {
                return -1;
            }

            try {
                Time t = JsonConvert.DeserializeObject<Time>( response );

                return t.ServerTime;
            } catch( Exception ) {
                return -1;
            }
        }
    }
}
