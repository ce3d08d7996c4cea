/*
 * Stores a role's diamond-adventure progress: level, next level, current node, state, an over
 * flag, refresh day and diamond tally, held as plain keyed ints and a bool. Two packed per-task
 * tables sit beside them, one for task progress and one for task reward values, both indexed by
 * task id.
 */
namespace ETModel
{
	/// <summary>
	/// 钻石大冒险 - 角色玩法数据。
	/// </summary>
	public class DiamondAdventure : IRoleObject
	{
		static readonly FragmentValue s_TaskSave = new FragmentValue("0a", 8);
		static readonly FragmentValue s_TaskReward = new FragmentValue("0b", 8);
		public override string DataKey => "diamonad";

		public DiamondAdventure(DDomain domain, DData db) : base(domain, db, true, true) { }

		public int Level
		{
			get => GetInt("lv", 0);
			set => SetInt("lv", value);
		}

		public int NextLevel
		{
			get => GetInt("nlv", 0);
			set => SetInt("nlv", value);
		}

		public int InNode
		{
			get => GetInt("node", 0);
			set => SetInt("node", value);
		}

		public int State
		{
			get => GetInt("state", 0);
			set => SetInt("state", value);
		}

		public bool IsOver
		{
			get => GetBoolean("iso", false);
			set => SetBoolean("iso", value);
		}

		public int RefreshDay
		{
			get => GetInt("day", 0);
			set => SetInt("day", value);
		}

		public int GetDiamond
		{
			get => GetInt("gd", 0);
			set => SetInt("gd", value);
		}

		public int GetTaskValue(int taskId)
		{
			return (int)s_TaskSave.Get(this, taskId);
		}

		/// <summary>
		/// Adds to the task's stored progress instead of replacing it, with a default step of 1;
		/// SetTaskValue is the call that overwrites.
		/// </summary>
		public void AddTaskValue(int taskId, int value = 1)
		{
			s_TaskSave.Add(this, taskId, value);
		}

		public void SetTaskValue(int taskId, int value)
		{
			s_TaskSave.Set(this, taskId, value);
		}

		public int GetTaskRewardValue(int taskId)
		{
			return (int)s_TaskReward.Get(this, taskId);
		}

		public void SetTaskRewardValue(int taskId, int value)
		{
			s_TaskReward.Set(this, taskId, value);
		}
	}
}
