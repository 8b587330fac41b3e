/*
 * Sends one HTTP request to the given URL and returns the response body as text, picking the verb
 * by comparing the method argument with resolved table strings. Each verb branch creates its own
 * HttpClient with two default headers, one holding lastErrorText and one holding ApiKey, and
 * disposes it after the call. The two branches that send a body encode the json argument as UTF-8.
 * An exception inside a branch sets the result to a fixed table string instead of propagating.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace BasketTrader
{
    public partial class Binance
    {
        /// <summary>
        /// The method argument must equal one of four resolved strings exactly (ordinal,
        /// case-sensitive); if it matches none, no request is sent.
        /// </summary>
        public static async Task<string> SendRequest(string json, string url, string method)
        {
            // The default result, returned unchanged when the method matches no branch.
            string result = StringTable.StringResolver.Get(5172);
            // This sets the protocol for the whole process through the static ServicePointManager,
            // not just for this request, and it is reapplied on every call.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // This branch calls GetAsync, and the json argument is ignored.
            if (method == StringTable.StringResolver.Get(4752))
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // Headers added to DefaultRequestHeaders apply to every request from this
                        // client. If Add rejects a value, it throws, and the catch below handles
                        // it.
                        client.DefaultRequestHeaders.Add(StringTable.StringResolver.Get(5242), lastErrorText);
                        client.DefaultRequestHeaders.Add(StringTable.StringResolver.Get(5266), ApiKey);
                        using (HttpResponseMessage response = await client.GetAsync(new Uri(url)))
                        {
                            // GetAsync does not throw on a non-success status code, so an error
                            // response body is returned just like a success body.
                            result = await response.Content.ReadAsStringAsync();
                        }
                    }
                }
                catch (Exception)
                {
                    // Network, URI and header failures all end here, so the returned text does not
                    // show which kind of failure occurred.
                    result = StringTable.StringResolver.Get(5216);
                }
            }

            if (method == StringTable.StringResolver.Get(4482))
            {
                try
                {
                    // The content is built before the client. A null json makes GetBytes throw,
                    // and the catch turns that into the fixed failure result.
                    byte[] body = Encoding.UTF8.GetBytes(json);
                    ByteArrayContent content = new ByteArrayContent(body);
                    content.Headers.ContentType = new MediaTypeHeaderValue(StringTable.StringResolver.Get(4494));
                    using (HttpClient client = new HttpClient())
                    {
                        client.DefaultRequestHeaders.Add(StringTable.StringResolver.Get(5242), lastErrorText);
                        client.DefaultRequestHeaders.Add(StringTable.StringResolver.Get(5266), ApiKey);
                        using (HttpResponseMessage response = await client.PostAsync(new Uri(url), content))
                        {
                            byte[] reply = await response.Content.ReadAsByteArrayAsync();
                            // The reply bytes are decoded as UTF-8 whatever charset the response
                            // declares.
                            result = Encoding.UTF8.GetString(reply, 0, reply.Length);
                        }
                    }
                }
                catch (Exception)
                {
                    result = StringTable.StringResolver.Get(5216);
                }
            }

            // This matches the PostAsync branch above, except that it sends with PutAsync.
            if (method == StringTable.StringResolver.Get(5294))
            {
                try
                {
                    byte[] body = Encoding.UTF8.GetBytes(json);
                    ByteArrayContent content = new ByteArrayContent(body);
                    content.Headers.ContentType = new MediaTypeHeaderValue(StringTable.StringResolver.Get(4494));
                    using (HttpClient client = new HttpClient())
                    {
                        client.DefaultRequestHeaders.Add(StringTable.StringResolver.Get(5242), lastErrorText);
                        client.DefaultRequestHeaders.Add(StringTable.StringResolver.Get(5266), ApiKey);
                        using (HttpResponseMessage response = await client.PutAsync(new Uri(url), content))
                        {
                            byte[] reply = await response.Content.ReadAsByteArrayAsync();
                            result = Encoding.UTF8.GetString(reply, 0, reply.Length);
                        }
                    }
                }
                catch (Exception)
                {
                    result = StringTable.StringResolver.Get(5216);
                }
            }

            // The DeleteAsync branch sends no body and ignores json, as the GetAsync branch does.
            if (method == StringTable.StringResolver.Get(5304))
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        client.DefaultRequestHeaders.Add(StringTable.StringResolver.Get(5242), lastErrorText);
                        client.DefaultRequestHeaders.Add(StringTable.StringResolver.Get(5266), ApiKey);
                        using (HttpResponseMessage response = await client.DeleteAsync(new Uri(url)))
                        {
                            result = await response.Content.ReadAsStringAsync();
                        }
                    }
                }
                catch (Exception)
                {
                    result = StringTable.StringResolver.Get(5216);
                }
            }

            // This returns the response body, the default value or the failure string. Failures
            // inside the branches never escape as exceptions.
            return result;
        }
    }
}
