/*
 * Fetches signed account data from an exchange API into shared static fields. Each method builds a
 * timestamped query, signs it with Secret, sends it and parses the reply. OpenOrdersAsync screens
 * the reply against several resolved strings before deserializing it and stores the order count in
 * buyCount. GetFutAccountInfoAsync stores its result in accountInfoFut. Failures mostly surface as
 * null or false, with details in ErrorString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace BasketTrader
{
	public partial class Binance
	{
		public static async Task<List<OpenOrders>> OpenOrdersAsync()
		{
			// -1 marks the count as unknown; only one specific reply sets it to 0, and only a
			// parsed list sets it to the real count.
			buyCount = -1;
			string timeStamp = await GenerateTimeStamp();
			string parms = StringTable.StringResolver.Get(5432) + timeStamp;
			// The signature is computed before it is appended, so it covers only the timestamp
			// query.
			parms = parms + StringTable.StringResolver.Get(5490) + GenerateSignature(Secret, parms);
			string url = BaseUrl + StringTable.StringResolver.Get(7418) + parms;
			string req = await SendRequest("", url, StringTable.StringResolver.Get(4752));
			ErrorString = url + StringTable.StringResolver.Get(1238) + req;
			if (req == StringTable.StringResolver.Get(6294))
			{
				buyCount = 0;
				return null;
			}
			// Replies shorter than five characters stop here, which keeps the Substring(0, 5)
			// check below from throwing.
			if (req.Length < 5)
			{
				return null;
			}
			if (req.ToLower().Contains(StringTable.StringResolver.Get(7334))
				&& req.ToLower().Contains(StringTable.StringResolver.Get(7348))
				&& req.ToLower().Contains(StringTable.StringResolver.Get(7362)))
			{
				ErrorString = StringTable.StringResolver.Get(7376);
				return null;
			}
			if (req.Substring(0, 5) == StringTable.StringResolver.Get(5158) || req.Contains(StringTable.StringResolver.Get(5578)))
			{
				return null;
			}
			try
			{
				// A parse exception goes to the catch, returning null with buyCount still -1.
				List<OpenOrders> orders = JsonConvert.DeserializeObject<List<OpenOrders>>(req);

				if (orders == null)
				{
					return null;
				}
				buyCount = orders.Count;
				return orders;
			}
			catch
			{
				return null;
			}
		}
		public static async Task<bool> GetFutAccountInfoAsync()
		{
			try
			{
				string req = "";
				try
				{
					string query = "timestamp=" + await Binance.GenerateTimeStamp();
					req = await Binance.SendRequest("", FuturesAccountUrl + "?" + query + "&signature=" + GenerateSignature(Secret, query), "GET");
					if (req.ToLower().Contains("asset"))
					{
						accountInfoFut = JsonConvert.DeserializeObject<AccountInfoFutures>(req);
						// Only the USDT entry's Free is replaced with the account-level
						// AvailableBalance.
						foreach(BalancesFutures balance in accountInfoFut.Balance)
						{
							if(balance.Symbol == "USDT")
							{
								balance.Free = accountInfoFut.AvailableBalance;
							}
						}
						return true;
					}
				}
				catch (Exception ex)
				{
					ErrorString = req + " " + ex.Message;
					return false;
				}
				// A reply without "asset" leaves accountInfoFut and ErrorString unchanged.
				return false;
			}
			catch
			{
				return false;
			}
		}
	}
}
