using System;
using System.Reflection;
using System.Threading;
using ETModel;

namespace ETServer
{
	/// <summary>
	/// The start: dotnet run --project Server -- --AppId 1
	/// </summary>
	public static class Program
	{
		private static volatile bool s_Stopping;

		public static int Main(string[] args)
		{
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				Stop();
			};
			try
			{
				Start(Options.Parse(args));
			}
			catch (Exception e)
			{
				Log.Error(e);
				return 1;
			}
			while (!s_Stopping)
			{
				Game.EventSystem.Update();
				Thread.Sleep(1);
			}
			Game.Scene.Dispose();
			Log.Info($"server {App.AppId} stopped");
			return 0;
		}

		/// <summary>
		/// Takes this process's entry of the start config, scans the assemblies and creates the
		/// components of its roles.
		/// </summary>
		public static void Start(Options options)
		{
			App.Init(options);
			Game.EventSystem.Add(typeof(Game).Assembly);
			Game.EventSystem.Add(Assembly.Load("ETHotfix"));
			Game.Scene.AddComponent<TimerComponent>();
			Game.Scene.AddComponent<ConfigComponent>();
			Log.Info($"server {App.AppId} ({App.AppType}) runs");
		}

		/// <summary>
		/// Ends the main loop.
		/// </summary>
		public static void Stop()
		{
			s_Stopping = true;
		}
	}
}
