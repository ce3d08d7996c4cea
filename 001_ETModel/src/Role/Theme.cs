using System;
using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>The kinds of theme (ThemesConfig ThemeId).</summary>
	public static class ThemeConstants
	{
		public enum Type
		{
			ExerciseType = 60,
		}
	}

	/// <summary>The kinds of theme that draw (ThemesConfig ThemeId).</summary>
	public enum ThemeFuncType
	{
		WheelDraw = 61,
		ShapeDraw2 = 62,
		ThroneDraw = 63,
	}

	/// <summary>
	/// A role's state in one run of a theme (an event), kept in the role's "themes" under its
	/// index (the theme's id): the run's times (0: unbounded), its loop variant, the day step it
	/// has reached, its progress and its claimed entries.
	/// </summary>
	public class Theme : IRoleObject
	{
		// The claim flags count from 0 (entry 0 is claimable); Clear(o, n) clears whole words.
		public static readonly BitFlagValue32 BonusFlag = new BitFlagValue32("bf", 1, 0);
		public static readonly BitFlagValue32 FreeBonusFlag = new BitFlagValue32("fbf", 1, 0);
		public static readonly BitFlagValue32 VipBonusFlag = new BitFlagValue32("vbf", 1, 0);
		public static readonly BitFlagValue32 TaskBonusFlag = new BitFlagValue32("tbf", 1, 0);
		public static readonly BitFlagValue32 TaskVipBonusFlag = new BitFlagValue32("tvbf", 1, 0);

		/// <summary>Task progress by task id, a whole int each (tasks whose pool names no DataKey).</summary>
		public static readonly FragmentValue32 TaskProgValue = new FragmentValue32("tpv", 32);

		private static readonly FragmentValue32 s_ProgFragValue = new FragmentValue32("pfv", 16);

		public Theme(DDomain domain, DData db) : base(domain, db, false, true) { }

		public override string DataKey => Index.ToString();

		public int ID => GetInt("ID", 0);

		/// <summary>The theme's key in the role's themes: its id.</summary>
		public int Index => ID;

		public long StartTime { get { return GetLong("st", 0); } set { SetLong("st", value); } }

		public long EndTime { get { return GetLong("et", 0); } set { SetLong("et", value); } }

		/// <summary>Which loop variant of the theme's table the run uses.</summary>
		public int Loops { get { return GetInt("lp", 0); } set { SetInt("lp", value); } }

		/// <summary>Whole days from the run's start to the day the role last saw.</summary>
		public int Step { get { return GetInt("sp", 0); } set { SetInt("sp", value); } }

		/// <summary>The run's day the role is in, from 1.</summary>
		public int StepDays => Step + 1;

		public int ProgValue { get { return GetInt("pv", 0); } set { SetInt("pv", value); } }

		/// <summary>The progress the server's players share (a rush theme's).</summary>
		public int ShareProgValue { get { return GetInt("spv", 0); } set { SetInt("spv", value); } }

		/// <summary>The day step the run's tasks count for.</summary>
		public int TaskStep { get { return GetInt("tsp", 0); } set { SetInt("tsp", value); } }

		public int ProgValue2 { get { return GetInt("pv2", 0); } set { SetInt("pv2", value); } }

		public int ProgValue3 { get { return GetInt("pv3", 0); } set { SetInt("pv3", value); } }

		public long ProgLong2 { get { return GetLong("pl2", 0); } set { SetLong("pl2", value); } }

		public long ProgLong3 { get { return GetLong("pl3", 0); } set { SetLong("pl3", value); } }

		/// <summary>
		/// The progress of each entry from 1 (entry 0's is ProgValue), e.g. its purchases; up to
		/// 65535 each.
		/// </summary>
		public FragmentValue32 ProgFragValue => s_ProgFragValue;

		public bool IsVip { get { return GetBoolean("vip", false); } set { SetBoolean("vip", value); } }

		public bool IsBuyVip { get { return GetBoolean("bvip", false); } set { SetBoolean("bvip", value); } }

		/// <summary>The groups (bits by number) whose VIP the role has.</summary>
		public int GroupVip { get { return GetInt("gv", 0); } set { SetInt("gv", value); } }

		/// <summary>The groups (bits by number) whose VIP the role bought.</summary>
		public int BuyGroupVip { get { return GetInt("bgv", 0); } set { SetInt("bgv", value); } }

		/// <summary>
		/// The stored list itself, which callers change in place and set again so it is saved; a
		/// list read back from the document is stored as a List first.
		/// </summary>
		protected List<T> GetList<T>(string key)
		{
			List<T> list = DB.QueryList<T>(key);
			if (list != null)
			{
				DB.Set(key, list);
			}
			return list;
		}
	}

	/// <summary>A theme whose progress all the server's players make together.</summary>
	public class ThemeRush : Theme
	{
		public ThemeRush(DDomain domain, DData db) : base(domain, db) { }
	}

	/// <summary>
	/// The role's themes, under "themes"; each keeps the name of its class under "T".
	/// </summary>
	public class ThemeContainer : DContainer
	{
		public override string DataKey => "themes";

		public ThemeContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			Type type = typeof(Theme).Assembly.GetType("ETModel." + data.QueryString("T")) ?? typeof(Theme);
			return (Theme)Activator.CreateInstance(type, Domain, data);
		}

		/// <summary>A new run of the theme of this class (a Theme subclass's name, empty for Theme).</summary>
		public Theme Add(int id, string type)
		{
			return (Theme)New(id.ToString(), new DData("ID", id, "T", type ?? ""));
		}

		public Theme Get(int id)
		{
			return GetItem(id.ToString()) as Theme;
		}

		public void Remove(int index)
		{
			Remove(index.ToString());
		}

		public IEnumerable<Theme> Values => Items.Cast<Theme>().ToList();
	}
}
