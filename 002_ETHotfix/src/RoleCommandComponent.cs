/*
 * Builds a registry of every RoleCommand subclass, one instance each, keyed by its msg id; Awake
 * fills it and Get looks commands up.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The game server's role commands, by their msg id.
	/// </summary>
	public class RoleCommandComponent : SingleComponent<RoleCommandComponent>
	{
		private readonly Dictionary<int, RoleCommand> m_Commands = new Dictionary<int, RoleCommand>();

		public void Load()
		{
			// Clearing first lets Load run again; two commands sharing a msg id make
			// Dictionary.Add throw.
			m_Commands.Clear();
			foreach (Type type in Game.EventSystem.GetSubclass(typeof(RoleCommand)))
			{
				RoleCommand command = (RoleCommand)Activator.CreateInstance(type);
				m_Commands.Add(command.GetMsgID(), command);
			}
		}

		public RoleCommand Get(int msgId)
		{
			return m_Commands.GetValue(msgId);
		}
	}

	[ObjectSystem]
	public class RoleCommandComponentAwakeSystem : AwakeSystem<RoleCommandComponent>
	{
		public override void Awake(RoleCommandComponent self)
		{
			self.Load();
		}
	}
}
