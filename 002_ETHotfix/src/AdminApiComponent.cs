/*
 * On awake, Load scans the event system's types for public static methods marked [AdminApi] whose
 * AppType matches this process and maps each operation to its method. It then registers Handle for
 * the command. Handle reads "oper", finds its method and runs it on the "args" part.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Serves inner command 1005, the monitor's operations {version, oper, args}: each runs the
	/// [AdminApi] method of its AdminOper that this process's roles register.
	/// </summary>
	public class AdminApiComponent : SingleComponent<AdminApiComponent>
	{
		public const int M2A_ADMIN_OPER = 1005;

		private readonly Dictionary<AdminOper, Func<DData, ETTask<DData>>> m_Apis = new Dictionary<AdminOper, Func<DData, ETTask<DData>>>();

		public void Load()
		{
			// Clearing first lets Load run again without keeping the methods of an earlier scan; a
			// later method of the same operation replaces an earlier one.
			m_Apis.Clear();
			foreach (Type type in Game.EventSystem.Types)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					AdminApiAttribute attribute = method.GetCustomAttribute<AdminApiAttribute>();
					if (attribute != null && AppTypeHelper.Is(App.AppType, attribute.AppType))
					{
						m_Apis[attribute.Oper] = method.CreateDelegate<Func<DData, ETTask<DData>>>();
					}
				}
			}
			InnerCommand.Register(M2A_ADMIN_OPER, Handle);
		}

		private ETTask<DData> Handle(DData operArgs)
		{
			AdminOper oper = (AdminOper)operArgs.QueryInt("oper");
			if (!m_Apis.TryGetValue(oper, out Func<DData, ETTask<DData>> api))
			{
				// An unknown operation is answered at once with an UnknownApi error naming this
				// app type.
				ETTask<DData> task = ETTask<DData>.Create(true);
				task.SetResult(AdminResult.Error(AdminResult.UnknownApi, $"{App.AppType} serves no {oper}"));
				return task;
			}
			Log.Info($"admin operation {oper} {operArgs.QueryData("args")}");
			// A missing "args" becomes an empty DData, so a method never gets null.
			return api(operArgs.QueryData("args") ?? new DData());
		}
	}

	[ObjectSystem]
	public class AdminApiComponentAwakeSystem : AwakeSystem<AdminApiComponent>
	{
		public override void Awake(AdminApiComponent self)
		{
			self.Load();
		}
	}
}
