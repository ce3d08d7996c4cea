using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;

namespace ETModel
{
	/// <summary>
	/// How roles look to others, by role id: the name (its account), icon and frame (its profile's
	/// "icon" and "frame"). Roles online are read as they are; others once from Mongo.Role.
	/// </summary>
	public class FigureComponent : SingleComponent<FigureComponent>
	{
		private readonly Dictionary<string, DData> m_Figures = new Dictionary<string, DData>();

		private DData Get(string guid)
		{
			Player player = SingleComponent<PlayerComponent>.Instance?.Players.Values.FirstOrDefault(p => p.Guid == guid);
			if (player != null)
			{
				return Figure(player.Account, player.Role.DB.QueryData("profile"));
			}
			return m_Figures.GetValueOrDefault(guid) ?? new DData("name", guid, "icon", 0, "frame", 0);
		}

		private static DData Figure(string account, DData profile)
		{
			return new DData("name", account, "icon", profile?.QueryInt("icon") ?? 0, "frame", profile?.QueryInt("frame") ?? 0);
		}

		/// <summary>
		/// The figure of a role, reading it from its document when it is neither online nor known.
		/// </summary>
		public async ETTask<DData> LoadAsync(string guid)
		{
			if (!m_Figures.ContainsKey(guid) && long.TryParse(guid, out long id) && SingleComponent<PlayerComponent>.Instance?.Players.Values.Any(p => p.Guid == guid) != true)
			{
				RoleDocument document = await Mongo.Role.FindAsync<RoleDocument>(d => d.Id == id);
				if (document != null)
				{
					m_Figures[guid] = Figure(document.Account, new DData(document.Data.ToJson(new MongoDB.Bson.IO.JsonWriterSettings { OutputMode = MongoDB.Bson.IO.JsonOutputMode.RelaxedExtendedJson })).QueryData("profile"));
				}
			}
			return Get(guid);
		}

		public string GetName(string guid)
		{
			return Get(guid).QueryString("name");
		}

		public int GetIcon(string guid)
		{
			return Get(guid).QueryInt("icon");
		}

		public int GetFrame(string guid)
		{
			return Get(guid).QueryInt("frame");
		}
	}

	/// <summary>
	/// The zone cup: its season started at Timer.StartTime ("StartTime" of Config/CupMatch.json).
	/// </summary>
	public class CupMatchComponent : SingleComponent<CupMatchComponent>
	{
		public CupMatchTimer Timer { get; } = new CupMatchTimer { StartTime = ConfigComponent.ReadSetting("CupMatch").QueryLong("StartTime") };
	}

	public class CupMatchTimer
	{
		public long StartTime { get; set; }
	}
}
