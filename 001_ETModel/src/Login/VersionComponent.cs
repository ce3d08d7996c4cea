using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// The lowest client version each client kind may log in with (Config/Version.json);
	/// "default" serves a kind without its own entry.
	/// </summary>
	public class VersionComponent : SingleComponent<VersionComponent>
	{
		public Dictionary<string, string> Versions { get; set; } = new Dictionary<string, string>();
	}
}
