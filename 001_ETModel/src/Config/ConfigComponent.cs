using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace ETModel
{
	/// <summary>
	/// Loads every [Config] category whose flags fit this process's AppType from
	/// Config/&lt;ConfigFile&gt;.json, a JSON array of rows; a missing file gives an empty table.
	/// </summary>
	public class ConfigComponent : SingleComponent<ConfigComponent>
	{
		public static bool Fits(Type type, AppType appType)
		{
			ConfigAttribute attribute = type.GetCustomAttribute<ConfigAttribute>(false);
			return attribute != null && !type.IsAbstract && typeof(ACategory).IsAssignableFrom(type) && (attribute.Type & (int)appType) != 0;
		}

		public static List<DData> ReadRows(string configFile)
		{
			List<DData> rows = new List<DData>();
			string path = Path.Combine(App.ConfigDir, configFile + ".json");
			if (!File.Exists(path))
			{
				Log.Warning($"config {configFile}: no file {path}, the table is empty");
				return rows;
			}
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonElement row in document.RootElement.EnumerateArray())
				{
					rows.Add(new DData(row.GetRawText()));
				}
			}
			return rows;
		}

		/// <summary>
		/// A settings file under Config/ (a JSON object).
		/// </summary>
		public static DData ReadSetting(string file)
		{
			return new DData(File.ReadAllText(Path.Combine(App.ConfigDir, file + ".json")));
		}

		private readonly Dictionary<string, ACategory> m_Categories = new Dictionary<string, ACategory>();

		/// <summary>The loaded table of the file, or null.</summary>
		public ACategory GetCategory(string configFile)
		{
			return configFile == null ? null : m_Categories.GetValue(configFile);
		}

		/// <summary>
		/// Loads (or loads again) the tables; the categories set their Instance in EndInit.
		/// </summary>
		public void Load()
		{
			foreach (Type type in Game.EventSystem.Types)
			{
				if (!Fits(type, App.AppType))
				{
					continue;
				}
				ACategory category = (ACategory)Activator.CreateInstance(type);
				category.BeginInit(ReadRows(category.ConfigFile));
				category.EndInit();
				m_Categories[category.ConfigFile] = category;
				Log.Info($"config {category.ConfigFile}: {category.Count} rows");
			}
		}
	}
}
