/*
 * Keeps one packed set of per-index status flags in the "recordd" record; CheckStatus reads them
 * and SetStatus writes them, setting the flag by default.
 */
namespace ETModel
{
	public class DailyRecordData : IRoleObject
	{
		static readonly BitFlagValue s_FlagValue = new BitFlagValue("0f", 1);


		public override string DataKey
		{
			get { return "recordd"; }
		}

		public bool CheckStatus(int no) { return s_FlagValue.Check(this, no); }
		public void SetStatus(int no, bool flag = true) { s_FlagValue.Set(this, no, flag); }

		public DailyRecordData(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
