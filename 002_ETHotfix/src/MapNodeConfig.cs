using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A map node (Id: its key, see MapKeyHelper) and the type of node it is.
	/// </summary>
	public class MapNodeConfig : IConfig
	{
		protected int m_NodeType;
		public int NodeType { get { Initialize(); return m_NodeType; } protected set { m_NodeType = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			NodeType = QueryInt("NodeType");

			return base.Initialize();
		}
	}

	/// <summary>
	/// A map of nodes by key.
	/// </summary>
	public abstract class MapNodeConfigCategory : ACategory<MapNodeConfig>
	{
		public override Type ConfigType => typeof(MapNodeConfig);

		/// <summary>
		/// The node type at a key; 0 for a key the map lacks.
		/// </summary>
		public int GetMapNodeType(int key)
		{
			return Get(key)?.NodeType ?? 0;
		}
	}
}
