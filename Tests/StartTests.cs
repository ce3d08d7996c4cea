using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void ServerProcess_LoadsTables_Runs_AndStopsOnCtrlC()
		{
			// A copy of Config/ on other ports, so this process and the test server both listen.
			string root = Directory.CreateTempSubdirectory().FullName;
			foreach (string file in Directory.GetFiles(App.ConfigDir, "*.json", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(root, "Config", Path.GetRelativePath(App.ConfigDir, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			string start = Path.Combine(root, "Config", "StartConfig.json");
			File.WriteAllText(start, File.ReadAllText(start).Replace(":20001", ":20901").Replace(":10001", ":10901").Replace(":8080", ":8980"));
			string dll = typeof(ETServer.Program).Assembly.Location;
			ProcessStartInfo info = new ProcessStartInfo("dotnet", $"\"{dll}\" --AppId 1")
			{
				RedirectStandardOutput = true,
				WorkingDirectory = root,
			};
			using (Process process = Process.Start(info))
			{
				List<string> lines = new List<string>();
				string line;
				while ((line = process.StandardOutput.ReadLine()) != null)
				{
					lines.Add(line);
					if (line.Contains("runs"))
					{
						break;
					}
				}
				Assert.Contains(lines, l => l.Contains("config Throne/ThroneLevelConfig: 6 rows"));
				Process.Start("kill", $"-INT {process.Id}").WaitForExit();
				string rest = process.StandardOutput.ReadToEnd();
				Assert.True(process.WaitForExit(10000));
				Assert.Equal(0, process.ExitCode);
				Assert.Contains("server 1 stopped", rest);
			}
		}

		private static async ETTask<int> WaitTwice(List<string> steps)
		{
			await TimerComponent.Instance.WaitAsync(20);
			steps.Add("first");
			await TimerComponent.Instance.WaitAsync(0);
			steps.Add("second");
			return steps.Count;
		}

		[Fact]
		public void Timers_CompleteAwaitersFromTheMainLoop()
		{
			List<string> steps = new List<string>();
			Assert.Equal(2, TestServer.Run(() => WaitTwice(steps)));
			Assert.Equal(new[] { "first", "second" }, steps);
		}

		[Fact]
		public void Events_RunRegisteredActions_UntilUnregistered()
		{
			List<string> seen = new List<string>();
			System.Action<int, string> action = (n, s) => seen.Add($"{n}{s}");
			Game.EventSystem.Register(90001, action);
			Game.EventSystem.Run(90001, 1, "a");
			Game.EventSystem.Run(90001, "wrong shape");
			Game.EventSystem.UnRegister(90001, action);
			Game.EventSystem.Run(90001, 2, "b");
			Assert.Equal(new[] { "1a" }, seen);
		}

		[Fact]
		public void GetSubclass_FindsTheConcreteCategoriesOfABase()
		{
			TestServer.Start();
			System.Type[] shops = Game.EventSystem.GetSubclass(typeof(PlayShopConfigCategory));
			Assert.Equal(new[] { typeof(EmblemShopConfigCategory) }, shops);
		}

		[Fact]
		public void Fix64_IsExactFixedPoint()
		{
			Fix64 half = Fix64.New(1) / 2;
			Assert.Equal(Fix64.New(3), Fix64.New(1.5f) * 2);
			Assert.Equal(0.5f, half.flt_value);
			Assert.Equal(-1, (Fix64.New(-3) / 2).int_value);
			Assert.True(Fix64.Abs(-half) == half && half < 1 && FP.Hundred / 100f == 1);
		}
	}
}
