/*
 * Checks the server's start-up and runtime parts. One test runs the server as a separate process
 * and stops it with SIGINT. The others use the in-process server, its timers, the event registry,
 * the subclass scan and Fix64 fixed-point arithmetic.
 */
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
			using (Process process = TestServer.StartProcess(out List<string> lines))
			{
				Assert.Contains(lines, l => l.Contains("config Throne/ThroneLevelConfig: 6 rows"));
				// SIGINT sent through kill stands in for Ctrl+C. The output read after it must
				// report the stop, and the exit code must be 0.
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
			// A zero-length wait is still awaited on the main loop, so "second" is added only
			// after that wait completes.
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
			// These arguments do not match the registered Action<int, string>, so nothing is added
			// and the list ends as just "1a".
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
			// -3 / 2 is -1.5, and an int_value of -1 shows it truncates toward zero.
			Assert.Equal(-1, (Fix64.New(-3) / 2).int_value);
			Assert.True(Fix64.Abs(-half) == half && half < 1 && FP.Hundred / 100f == 1);
		}
	}
}
