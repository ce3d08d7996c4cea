/*
 * Serves HTTP by reflection. Load scans the event system's types for [HttpHandler] classes meant
 * for this app type, creates one instance of each, and records one route per [Get]/[Post]
 * attribute on its methods, with the class prefix prepended. Listen starts an HttpListener and a
 * background accept loop, which posts each request to ThreadSynchronizationContext. Handle picks a
 * route and fills the method's parameters by type. It then invokes the method, awaits a task
 * result and writes the outcome with a status code. An unmatched request answers 404, and an
 * exception answers 500; both send a DData with code and msg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace ETModel
{
	/// <summary>
	/// The HTTP listener of the HttpAddress in StartConfig; it routes each request to the
	/// [Get]/[Post] method of the [HttpHandler] classes that this process's roles register,
	/// on the main loop, and answers the DData it returns as JSON.
	/// </summary>
	public class HttpComponent : SingleComponent<HttpComponent>
	{
		private class Route
		{
			public string HttpMethod;
			public string Path;
			public AHttpHandler Handler;
			public MethodInfo Method;
		}

		private readonly List<Route> m_Routes = new List<Route>();
		private HttpListener m_Listener;

		/// <summary>The request whose handler is being called (set just before the call).</summary>
		public HttpListenerRequest CurrentRequest { get; private set; }

		public void Load()
		{
			// Clearing first lets Load run again without duplicating routes.
			m_Routes.Clear();
			foreach (Type type in Game.EventSystem.Types)
			{
				HttpHandlerAttribute attribute = type.GetCustomAttribute<HttpHandlerAttribute>(false);
				// Skips unmarked and abstract types, and handlers whose AppType does not cover
				// this process's App.AppType.
				if (attribute == null || type.IsAbstract || !AppTypeHelper.Is(App.AppType, attribute.AppType))
				{
					continue;
				}
				// One instance per handler class serves every route of that class, so any fields
				// it has are shared by all requests.
				AHttpHandler handler = (AHttpHandler)Activator.CreateInstance(type);
				foreach (MethodInfo method in type.GetMethods())
				{
					// A method may carry several route attributes, and each one becomes its own
					// entry.
					foreach (HttpRouteAttribute route in method.GetCustomAttributes<HttpRouteAttribute>())
					{
						m_Routes.Add(new Route { HttpMethod = route.HttpMethod, Path = attribute.Prefix + route.Path, Handler = handler, Method = method });
					}
				}
			}
		}

		public void Listen(string prefix)
		{
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add(prefix);
			m_Listener.Start();
			Log.Info($"HttpComponent listens on {prefix}");
			// Accepting runs on a thread-pool task, so Listen returns at once.
			Task.Run(AcceptLoop);
		}

		private async Task AcceptLoop()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await m_Listener.GetContextAsync();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					// One of these exceptions ends the loop; closing the listener in OnDisposed
					// lands here.
					return;
				}
				// Posting moves the handling off the accept thread onto
				// ThreadSynchronizationContext, where the handlers run.
				ThreadSynchronizationContext.Instance.Post(() => Handle(context).Coroutine());
			}
		}

		private async ETVoid Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			// The first route in load order that fits wins, even when a later route matches
			// exactly: with "/a/" loaded before "/a/b", a request for "/a/b" goes to "/a/".
			Route route = m_Routes.FirstOrDefault(r => r.HttpMethod == request.HttpMethod && (r.Path == path || r.Path.EndsWith("/") && path.StartsWith(r.Path)));
			int status = 200;
			object result;
			CpuProfiler profiler = new CpuProfiler();
			try
			{
				if (route == null)
				{
					status = 404;
					result = new DData("code", 404, "msg", $"no route {request.HttpMethod} {path}");
				}
				else
				{
					// Each parameter is filled by its type; a string gets the path past the route,
					// so route "/pay/" and path "/pay/notify" give "notify". Any other type gets
					// null.
					object[] args = route.Method.GetParameters().Select(p => Argument(p.ParameterType, path.Substring(Math.Min(path.Length, route.Path.Length)), context, profiler)).ToArray();
					object returned;
					// CurrentRequest holds only during the synchronous part of Invoke; after the
					// handler's first real await it is already null.
					CurrentRequest = request;
					try
					{
						returned = route.Method.Invoke(route.Handler, args);
					}
					finally
					{
						CurrentRequest = null;
					}
					// Only ETTask<DData> and ETTask<string> are awaited; any other return value is
					// written as it is.
					result = returned is ETTask<DData> task ? await task : returned is ETTask<string> text ? await text : returned;
				}
			}
			catch (Exception e)
			{
				Log.Error(e);
				status = 500;
				// Invoke wraps a handler's exception, so the inner message is the useful one.
				result = new DData("code", 500, "msg", (e.InnerException ?? e).Message);
			}
			// The elapsed time includes awaiting the handler's task.
			if (profiler.Watch.ElapsedMilliseconds > 1000)
			{
				Log.Warning($"http {path} took {profiler.Watch.ElapsedMilliseconds} ms");
			}
			Write(context.Response, status, result);
		}

		private static object Argument(Type type, string rest, HttpListenerContext context, CpuProfiler profiler)
		{
			if (type == typeof(HttpListenerRequest))
			{
				return context.Request;
			}
			if (type == typeof(HttpListenerResponse))
			{
				return context.Response;
			}
			if (type == typeof(CpuProfiler))
			{
				return profiler;
			}
			return type == typeof(string) ? rest : null;
		}

		/// <summary>
		/// A DData goes as JSON, a string (a payment platform's answer) as it is.
		/// </summary>
		private static void Write(HttpListenerResponse response, int status, object result)
		{
			try
			{
				// A null result is written as an empty DData; any other object is written as its
				// ToString.
				byte[] body = Encoding.UTF8.GetBytes((result ?? new DData()).ToString());
				response.StatusCode = status;
				// Anything that is not a string is labelled JSON.
				response.ContentType = result is string ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
				response.Close();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
			{
			}
		}

		protected override void OnDisposed()
		{
			// Closing the listener makes the pending GetContextAsync fail, which ends AcceptLoop.
			m_Listener?.Close();
			base.OnDisposed();
		}
	}
}
