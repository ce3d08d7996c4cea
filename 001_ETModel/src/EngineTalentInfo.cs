/*
 * Keeps a role's engine-talent level, per-key star levels in StarValue and per-id bonus bits in
 * EngineTalentFlagValue. Both helpers are public statics that act on whichever instance is passed
 * to them.
 */
namespace ETModel
{
	public class EngineTalentInfo : IRoleObject
	{
		public static readonly FragmentValue StarValue = new FragmentValue("0v", 10);
		public static readonly BitFlagValue32 EngineTalentFlagValue= new BitFlagValue32("0w", 1);

		public override string DataKey
		{
			get { return "enginetalent"; }
		}

		public int Level
		{
			get { return GetInt("lv", 0); }
			set { SetInt("lv", value); }
		}
		/// <summary>
		/// Builds an instance with no domain and false for both flags, unlike the domain
		/// constructor below, which passes true for both.
		/// </summary>
		public EngineTalentInfo(DData db) : base(null, db, false, false) { }
		public EngineTalentInfo(DDomain domain, DData db) : base(domain, db, true, true) { }


		public int GetLevel(int key) { return (int)StarValue.Get(this, key); }
		public void SetLevel(int key, int level) { StarValue.Set(this, key, level); }
		public void AddLevel(int key, int level = 1) { StarValue.Add(this, key, level); }

		public bool CheckEngineTalentBonus(int id)
		{
			return EngineTalentFlagValue.Check(this, id);
		}
		public void SetEngineTalentBonus(int id, bool flag = true)
		{
			EngineTalentFlagValue.Set(this, id, flag);
		}
		public void ResetEngineTalentBonus(int id)
		{
			EngineTalentFlagValue.Reset(this, id);
		}


	}
}
