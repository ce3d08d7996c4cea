/*
 * Reads the player-level attribute rows and keeps a set of their Attr names, so IsPlayerAttr
 * answers by hash lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An attribute of the player rather than of its units.
	/// </summary>
	public class PlayerAttrConfig : IConfig
	{
		protected string m_Attr;
		public string Attr { get { Initialize(); return m_Attr; } protected set { m_Attr = value; } }

		/// <summary>
		/// Returns false once initialized; otherwise reads Attr and defers to the base, and the
		/// Attr getter triggers this lazily.
		/// </summary>
		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Attr = QueryString("Attr");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class PlayerAttrConfigCategory : ACategory<PlayerAttrConfig>
	{
		public static PlayerAttrConfigCategory Instance;

		public override Type ConfigType => typeof(PlayerAttrConfig);
		public override string ConfigFile => "Attr/PlayerAttrConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		private HashSet<string> m_Attrs = new HashSet<string>();

		/// <summary>
		/// Rebuilt whole on each call, so names removed from the table vanish; duplicate Attr
		/// values collapse into one entry.
		/// </summary>
		protected override void OnInitialized()
		{
			m_Attrs = new HashSet<string>(Values.Select(c => c.Attr));
		}

		public bool IsPlayerAttr(string attr)
		{
			return m_Attrs.Contains(attr);
		}
	}
}
