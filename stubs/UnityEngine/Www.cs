// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine): a real HTTP POST of the form's
// url-encoded data, made in the background with HttpClient (which honours the http_proxy setting).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) { fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}

	public class WWW : IDisposable
	{
		static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
		readonly Task request;
		public string text { get; private set; } = "";
		public string error { get; private set; }
		public bool isDone { get { return request.IsCompleted; } }

		/// <summary>The response is released as soon as it is read, so nothing is left to free here.</summary>
		public void Dispose() { }

		/// <summary>One client for each http_proxy setting, read when the request is made.</summary>
		static HttpClient Client()
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
			lock (clients)
			{
				if (!clients.TryGetValue(proxy, out HttpClient client))
				{
					HttpClientHandler handler = proxy == "" ? new HttpClientHandler { UseProxy = false } : new HttpClientHandler { Proxy = new WebProxy(proxy) };
					clients[proxy] = client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(20) };
				}
				return client;
			}
		}

		public WWW(string url, byte[] postData)
		{
			request = Task.Run(async () =>
			{
				try
				{
					ByteArrayContent content = new ByteArrayContent(postData ?? new byte[0]);
					content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					using (HttpResponseMessage response = await Client().PostAsync(url, content))
					{
						text = await response.Content.ReadAsStringAsync();
						if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					error = e.GetBaseException().Message;
				}
			});
		}
	}
}
