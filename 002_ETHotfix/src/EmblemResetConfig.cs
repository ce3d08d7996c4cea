/*
 * Declares the server-side table of emblem reset rows together with the row type. The category
 * gives the row type and the Emblem/EmblemResetConfig data path, and publishes itself through the
 * static Instance. Each row fills its six integer columns the first time any of its getters calls
 * Initialize.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EmblemResetConfigCategory: ETModel.ACategory<EmblemResetConfig>
	{
		public static EmblemResetConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EmblemResetConfig);}}
		public override string ConfigFile { get { return "Emblem/EmblemResetConfig";}}		

		/// <summary>
		/// Instance is assigned only after base.EndInit returns, so if that call throws, the
		/// earlier value (null before any load) is kept. If EndInit runs again, the newest category
		/// replaces the old one.
		/// </summary>
		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EmblemResetConfig: ETModel.IConfig 
	{
		protected int m_Quality;

		public int Quality
		{
			get
			{
				Initialize();
				return m_Quality;
			}
			protected set
			{
				m_Quality = value;
			}
		}

		protected int m_Item;

		public int Item
		{
			get
			{
				Initialize();
				return m_Item;
			}
			protected set
			{
				m_Item = value;
			}
		}

		protected int m_Amount;

		public int Amount
		{
			get
			{
				Initialize();
				return m_Amount;
			}
			protected set
			{
				m_Amount = value;
			}
		}

		protected int m_Gold;

		public int Gold
		{
			get
			{
				Initialize();
				return m_Gold;
			}
			protected set
			{
				m_Gold = value;
			}
		}

		protected int m_Stone;

		public int Stone
		{
			get
			{
				Initialize();
				return m_Stone;
			}
			protected set
			{
				m_Stone = value;
			}
		}

		protected int m_Epic;

		public int Epic
		{
			get
			{
				Initialize();
				return m_Epic;
			}
			protected set
			{
				m_Epic = value;
			}
		}

		public EmblemResetConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// An already initialized row returns false without querying. Otherwise the six ints are
		/// stored through their setters, so no getter is re-entered, and the result of
		/// base.Initialize is returned.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			this.Quality = QueryInt("Quality");
			Item = QueryInt("Item");
			Amount = QueryInt("Amount");
			Gold = QueryInt("Gold");
			Stone = QueryInt("Stone");
			Epic = QueryInt("Epic");
			return base.Initialize();
		}
	}
}
