using System.Linq;

namespace ETModel
{
	/// <summary>
	/// A row of an activity table: its number, name, reset rule, unlock condition and product,
	/// and the group of a task row (0: not a task).
	/// </summary>
	public abstract class ActivityConfig : IConfig
	{
		public virtual int No { get; protected set; }

		public virtual string Name { get; protected set; }

		public virtual int Reset { get; protected set; }

		public virtual int Cond { get; protected set; }

		public virtual string Product { get; protected set; }

		public virtual int Price { get; protected set; }

		public virtual string Icon { get; protected set; }

		public virtual int Group { get; protected set; }

		/// <summary>The row's first reward, or null.</summary>
		public BonusInfo GetFirstBonus()
		{
			return GetBonusInfos().FirstOrDefault();
		}
	}
}
