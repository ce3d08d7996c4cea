namespace ETModel
{
	/// <summary>The counted deeds the tasks check, by their number.</summary>
	public enum TASKTYPE
	{
		TASK_1100 = 1100,
		/// <summary>An emblem put on.</summary>
		TASK_1109 = 1109,
		/// <summary>Emblems made by composing all.</summary>
		TASK_1110 = 1110,
	}

	/// <summary>Counted deeds of the battles, by their number.</summary>
	public enum TaskType
	{
		/// <summary>Exercise battles won, counted by their ids.</summary>
		ExerciseBattle = 1201,
	}

	/// <summary>
	/// The role's task counts, under "task": how often each counted deed was done; a deed kept
	/// for one key (a hero, a boss, ...) is under "type_key".
	/// </summary>
	public class TaskRecord : IRoleObject
	{
		public override string DataKey => "task";

		public int Get(int type)
		{
			return GetInt(type.ToString(), 0);
		}

		public int Get(int type, int key)
		{
			return GetInt($"{type}_{key}", 0);
		}

		public void Add(int type, int count)
		{
			SetInt(type.ToString(), Get(type) + count);
		}

		public TaskRecord(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
