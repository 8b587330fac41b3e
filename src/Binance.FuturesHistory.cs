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
            histBuyCount = -1;
            string sTimeStamp = await GenerateTimeStamp();
            string sQuery = "symbol=" + symbol + "&timestamp=" + sTimeStamp;
            sQuery = sQuery + "&signature=" + GenerateSignature( Secret, sQuery );
            string sUrl = BaseUrl + "/fapi/v1/userTrades?" + sQuery;

            string Responce = await ExecuteMethodRequest( "", sUrl, "GET" );
            ErrorString = sUrl + " : " + Responce;

            if( Responce == "[]" ) {
                histBuyCount = 0;
                return null;
            }

            if( Responce.Length < 5 ) {
                histBuyCount = -1;
                return null;
            }

            if( Responce.ToLower().Contains( "error" ) && Responce.ToLower().Contains( "<html" ) && Responce.ToLower().Contains( "body>" ) ) {
                ErrorString = CONNECTIONERROR;
                return null;
            }

            if( ( Responce.Substring( 0, 5 ) == "{\"cod" ) || Responce.Contains( "\"msg\"" ) ) {
                // Наверняка ошибка
                histBuyCount = -1;
                return null;
            }

            try {
                List<HistOrdersFutures> Ahist = JsonConvert.DeserializeObject<List<HistOrdersFutures>>( Responce );

                if( Ahist.Count <= 0 ) {
                    histBuyCount = -1;
                    return null;
                }

                histBuyCount = Ahist.Count;
                return Ahist;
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
            var Responce = await ExecuteRequest( "", BaseUrl + "/fapi/v1/time" );

            if( Responce.Length < 5 ) {
                return -1;
            }

            if( Responce.ToLower().Contains( "error" ) && Responce.ToLower().Contains( "<html" ) && Responce.ToLower().Contains( "body>" ) ) {
                ErrorString = CONNECTIONERROR;
                return -1;
            }

            if( Responce.Substring( 0, 5 ) == "{\"cod" ) {
                return -1;
            }

            try {
                Time t = JsonConvert.DeserializeObject<Time>( Responce );

                return t.ServerTime;
            } catch( Exception ) {
                return -1;
            }
        }
    }
}
