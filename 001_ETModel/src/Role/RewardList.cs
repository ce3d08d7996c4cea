using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// What the role has been given while a request runs: each grant with its instance id (0 for
	/// a counted item), its class, amount and magic type.
	/// </summary>
	public class RewardList
	{
		public List<(long Uid, int ClassId, int Amount, int MagicType)> Items { get; } = new List<(long, int, int, int)>();

		public void Add(long uid, int classId, int amount, int magicType)
		{
			Items.Add((uid, classId, amount, magicType));
		}

		/// <summary>
		/// Takes an instance's grants off the list.
		/// </summary>
		public void Remove(long uid)
		{
			Items.RemoveAll(item => item.Uid == uid);
		}
	}
}
