using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Web;

namespace ETModel
{
	/// <summary>
	/// The base of [HttpHandler] classes.
	/// </summary>
	public abstract class AHttpHandler
	{
		/// <summary>
		/// The request's arguments: the query string, and a POST body in JSON or as a form; null
		/// when it carries none.
		/// </summary>
		protected DData GetRequestData(HttpListenerRequest request)
		{
			DData data = new DData();
			Add(data, request.QueryString);
			if (request.HasEntityBody)
			{
				string body;
				using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
				{
					body = reader.ReadToEnd();
				}
				if (body.TrimStart().StartsWith("{"))
				{
					foreach (var kv in new DData(body))
					{
						data[kv.Key] = kv.Value;
					}
				}
				else
				{
					Add(data, HttpUtility.ParseQueryString(body));
				}
			}
			return data.Count == 0 ? null : data;
		}

		private static void Add(DData data, NameValueCollection values)
		{
			foreach (string key in values.AllKeys)
			{
				if (key != null)
				{
					data[key] = values[key];
				}
			}
		}
	}
}
