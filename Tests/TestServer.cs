using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ETModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts the server in this process once, the way Program does, with its main loop on a
	/// thread of its own; Run executes test code on that loop.
	/// </summary>
	public static class TestServer
	{
		private static readonly object s_Lock = new object();
		private static bool s_Started;

		/// <summary>The folder the in-process server keeps its databases in.</summary>
		internal static string DataFolder { get; private set; }

		public static void Start()
		{
			lock (s_Lock)
			{
				if (s_Started)
				{
					return;
				}
				Mongo.Open(DataFolder = Directory.CreateTempSubdirectory().FullName);
				ETServer.Program.Start(new Options { AppId = 1 });
				new Thread(ETServer.Program.Loop) { IsBackground = true }.Start();
				s_Started = true;
			}
		}

		/// <summary>
		/// Starts the server as its own process (dotnet Server.dll --AppId 1) on a copy of
		/// Config/ whose ports are moved by 900 (HTTP on 8980), in root (a new folder if none is
		/// given, so its Data/ is its own), and returns once it runs.
		/// </summary>
		public static Process StartProcess(out List<string> lines, string root = null)
		{
			root ??= Directory.CreateTempSubdirectory().FullName;
			foreach (string file in Directory.GetFiles(App.ConfigDir, "*.json", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(root, "Config", Path.GetRelativePath(App.ConfigDir, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy, true);
			}
			string start = Path.Combine(root, "Config", "StartConfig.json");
			File.WriteAllText(start, File.ReadAllText(start).Replace(":20001", ":20901").Replace(":10001", ":10901").Replace(":8080", ":8980"));
			ProcessStartInfo info = new ProcessStartInfo("dotnet", $"\"{typeof(ETServer.Program).Assembly.Location}\" --AppId 1")
			{
				RedirectStandardOutput = true,
				WorkingDirectory = root,
			};
			Process process = Process.Start(info);
			lines = new List<string>();
			string line;
			while ((line = process.StandardOutput.ReadLine()) != null)
			{
				lines.Add(line);
				if (line.Contains("runs"))
				{
					break;
				}
			}
			return process;
		}

		public static T Run<T>(Func<ETTask<T>> action)
		{
			Start();
			TaskCompletionSource<T> result = new TaskCompletionSource<T>();
			ThreadSynchronizationContext.Instance.Post(() => Await(action, result).Coroutine());
			Assert.True(result.Task.Wait(10000), "the main loop did not finish in time");
			return result.Task.Result;
		}

		private static async ETVoid Await<T>(Func<ETTask<T>> action, TaskCompletionSource<T> result)
		{
			try
			{
				result.SetResult(await action());
			}
			catch (Exception e)
			{
				result.SetException(e);
			}
		}
	}
}
