using ETModel;
// Placeholders while issue 18's pieces are written.
namespace ETHotfix
{
	public class Theme_HomoTask : Theme_Expired { public virtual string DoShop(Role role, int no, int num = 1) => null; }
	public class Theme_TaskGroup : Theme_Expired { }
	public class Theme_RankHomoTask : Theme_RankTask { }
	public class Activity { }
	public abstract class AActivityHandler
	{
		public int ID; public string Name; public string MailTitle;
		protected virtual void OnInitialized() { }
		protected virtual void OnDispose() { }
		protected virtual void OnStep(Role role, Activity activity) { }
		public virtual void OnDaily(Activity activity) { }
		protected virtual void DoExpiredTaskBonus(Role role, Activity activity, bool expired = true) { }
		protected virtual void DoExtraBonus(Role role, Activity activity, BonusInfos bonus) { }
		protected virtual BonusInfos BuildExtraBonus(Role role, Activity activity, ActivityConfig config, BonusInfos bonus = null, bool msg = false) => bonus;
		protected void LogToDB(Role role, Activity activity, int no, bool expired) { }
	}
}
