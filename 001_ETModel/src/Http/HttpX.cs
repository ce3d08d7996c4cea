using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace ETModel
{
	/// <summary>
	/// Outgoing HTTP: the body of the answer, or null when the call fails.
	/// </summary>
	public static class HttpX
	{
		internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public static async ETTask<string> GetAsync(string url)
		{
			try
			{
				return await Client.GetStringAsync(url);
			}
			catch (Exception e)
			{
				Log.Warning($"GET {url} failed: {e.Message}");
				return null;
			}
		}
	}

	public static class HttpH
	{
		/// <summary>
		/// Posts JSON with a Bearer token; the body of the answer, or null when the call fails.
		/// </summary>
		public static async ETTask<string> PostJsonBearerAsync(string url, string bearer, string json)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
				HttpResponseMessage response = await HttpX.Client.SendAsync(request);
				return await response.Content.ReadAsStringAsync();
			}
			catch (Exception e)
			{
				Log.Warning($"POST {url} failed: {e.Message}");
				return null;
			}
		}
	}
}
