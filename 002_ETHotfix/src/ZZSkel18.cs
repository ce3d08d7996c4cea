using ETModel;
// Placeholders while issue 18's pieces are written.
namespace ETHotfix
{
	public abstract class AZoneThemeModuleHandler<T>
	{
		public T Module; public bool IsWorking; public int ID; public string Name; public long StartTime;
		protected abstract string ModuleName { get; }
		protected virtual void OnInitialized() { }
		protected virtual void OnDispose() { }
		protected virtual void OnScheduled(bool runInitEvent) { }
		protected virtual void OnStartModule() { }
		public virtual void Reset() { }
	}
	public class VoidClashBattleModule { }
	public class VoidClashBattleData { }
	public class ThemeBossGameModule { }
}
