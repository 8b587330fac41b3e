/*
 * Fetches futures candlesticks and sets leverage through Binance futures REST endpoints: each
 * method builds a query string, sends it through the shared request helpers, screens the raw
 * response text, then parses the JSON. Failures come back as null or zero, and the details go into
 * the shared static ErrorString, which both methods overwrite. Only SetLeverage signs its request,
 * using a timestamp and the stored secret.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BasketTrader
{
  public partial class Binance
  {
    /// <summary>
    /// Returns up to limit candles, newest first, skipping any whose volume is zero, or null on any
    /// failure.
    /// </summary>
    public static async Task<List<double[]>> GetKData(string symbol, string tf, int limit)
    {
      string response = null;
      int batchSize = limit;
      // The request asks for at most 1000 rows, so a limit of 1500 still yields no more than 1000
      // candles.
      if (batchSize > 1000)
      {
        batchSize = 1000;
      }
      string query = "symbol=" + symbol + "&interval=" + tf + "&limit=" + batchSize.ToString();
      string url = Binance.BaseUrl + "/fapi/v1/klines?" + query;
      response = await Binance.ExecuteRequest(query, url);
      // ErrorString is set before the checks, so it holds this call's URL and response even when
      // parsing succeeds.
      Binance.ErrorString = url + "，RESPONSE_:" + response;
      // Responses under five characters count as failures, which also keeps the Substring(0, 5)
      // check below from throwing.
      if (response.Length < 5)
      {
        Binance.ErrorString = url + "，RESPONSE_:" + response;
        return null;
      }
      // A response that contains all three marker strings is reported with a fixed message instead
      // of the URL.
      if (response.ToLower().Contains(StringTable.StringResolver.Get(7334))
        && response.ToLower().Contains(StringTable.StringResolver.Get(7348))
        && response.ToLower().Contains(StringTable.StringResolver.Get(7362)))
      {
        Binance.ErrorString = StringTable.StringResolver.Get(7376);
        return null;
      }
      if (response.Substring(0, 5) == StringTable.StringResolver.Get(5158))
      {
        Binance.ErrorString = url + "，RESPONSE_:" + response;
        return null;
      }
      List<double[]> data = null;
      try
      {
        List<double[]> kdata = JsonConvert.DeserializeObject<List<double[]>>(response);
        List<double[]> trimKdata = new List<double[]>();
        // The loop walks backwards, so with rows A, B, C, D (D newest), a zero-volume C and a
        // limit of 3, the result is D, B, A.
        for (int index = kdata.Count - 1; index >= 0; index--)
        {
          // In a Binance kline array, index 5 is the volume.
          bool isOpened = kdata[index][5] > 0.0;
          if (isOpened)
          {
            trimKdata.Add(kdata[index]);
            if (trimKdata.Count >= limit)
            {
              break;
            }
          }
        }
        data = trimKdata;
      }
      catch
      {
        // This also catches rows with fewer than six fields.
        data = null;
        Binance.ErrorString = "Error while parsing response:" + url + "，RESPONSE_:" + response;
      }
      return data;
    }

    public static async Task<int> SetLeverage(string symbol, int leverage)
    {
      string timeStamp = await Binance.GenerateTimeStamp();
      string string_for_signature = "symbol=" + symbol + "&leverage=" + leverage.ToString() + "&recvWindow=5000&timestamp=" + timeStamp;
      string signature = Binance.GenerateSignature(Binance.Secret, string_for_signature);
      // The signature covers the exact string built above, so it must be appended last.
      string_for_signature = string_for_signature + "&signature=" + signature;
      string url = Binance.BaseUrl + "/fapi/v1/leverage?" + string_for_signature;
      string httpResponse = await Binance.ExecuteMethodRequest("", url, "POST");
      if (httpResponse.Length < 5)
      {
        Binance.ErrorString = httpResponse + StringTable.StringResolver.Get(5552);
        return 0;
      }
      if (httpResponse.ToLower().Contains(StringTable.StringResolver.Get(7334))
        && httpResponse.ToLower().Contains(StringTable.StringResolver.Get(7348))
        && httpResponse.ToLower().Contains(StringTable.StringResolver.Get(7362)))
      {
        Binance.ErrorString = StringTable.StringResolver.Get(7376);
        return 0;
      }
      if (httpResponse.Substring(0, 5) == StringTable.StringResolver.Get(5158)
        || httpResponse.Contains(StringTable.StringResolver.Get(5578)))
      {
        Binance.ErrorString = url + "，RESPONSE_:" + httpResponse;
        return 0;
      }
      Leverage levObj;
      try
      {
        levObj = JsonConvert.DeserializeObject<Leverage>(httpResponse);
      }
      catch
      {
        Binance.ErrorString = url + "，RESPONSE_:" + httpResponse;
        return 0;
      }
      // A null result is treated as failure so that Lever is never read from a missing object.
      if (levObj == null)
      {
        Binance.ErrorString = url + "，RESPONSE_:" + httpResponse;
        return 0;
      }
      Binance.ErrorString = httpResponse;
      // Zero means failure on every other path, so callers test for it.
      return levObj.Lever;
    }
  }
}
