using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ETModel
{
	/// <summary>
	/// What this process is: its options, its entry of the start config and the config folder.
	/// </summary>
	public static class App
	{
		public static Options Options { get; private set; } = new Options();

		public static StartConfig Config { get; private set; } = new StartConfig { AppId = 1, AppType = AppType.All };

		public static List<StartConfig> StartConfigs { get; private set; } = new List<StartConfig>();

		public static int AppId => Config.AppId;

		public static AppType AppType => Config.AppType;

		public static int DistId => Config.DistId;

		/// <summary>Whether the fake store takes orders; off unless a test turns it on.</summary>
		public static bool SupportFakeStore { get; set; }

		/// <summary>
		/// The Config folder: the nearest one above the working folder or the program's folder.
		/// </summary>
		public static string ConfigDir { get; } = FindConfigDir();

		private static string FindConfigDir()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, "Config");
					if (File.Exists(Path.Combine(path, "StartConfig.json")))
					{
						return path;
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Config");
		}

		/// <summary>
		/// Reads Config/StartConfig.json and takes the entry of the options' AppId.
		/// </summary>
		public static void Init(Options options)
		{
			JsonSerializerOptions json = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
			List<StartConfig> configs = JsonSerializer.Deserialize<List<StartConfig>>(File.ReadAllText(Path.Combine(ConfigDir, "StartConfig.json")), json);
			StartConfig config = configs.FirstOrDefault(c => c.AppId == options.AppId)
					?? throw new ArgumentException($"AppId {options.AppId} is not in StartConfig.json");
			config.ManagerServer = new ManagerServerConfig(configs);
			Options = options;
			StartConfigs = configs;
			Config = config;
		}
	}
}
