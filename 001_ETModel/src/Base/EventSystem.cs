/*
 * Scans each assembly once, keeps its types and builds two registries from attributes: object
 * systems by component type and async event handlers by event argument type. Live components are
 * indexed by InstanceId so that Load and Update can run their systems; numbered sync events hold
 * delegates registered by id. Every dispatch catches and logs each handler's exception, so the
 * remaining handlers still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ETModel
{
	/// <summary>
	/// Knows the scanned assemblies' types, runs the object systems on live components and
	/// dispatches the numbered sync events.
	/// </summary>
	public class EventSystem
	{
		private readonly List<Assembly> m_Assemblies = new List<Assembly>();
		private readonly List<Type> m_Types = new List<Type>();
		private readonly Dictionary<Type, List<IObjectSystem>> m_Systems = new Dictionary<Type, List<IObjectSystem>>();
		private readonly Dictionary<long, Component> m_Components = new Dictionary<long, Component>();
		private readonly Dictionary<int, List<Delegate>> m_Events = new Dictionary<int, List<Delegate>>();
		private readonly Dictionary<Type, List<IAsyncEvent>> m_AsyncEvents = new Dictionary<Type, List<IAsyncEvent>>();

		public IReadOnlyList<Type> Types => m_Types;

		public void Add(Assembly assembly)
		{
			// Scanning the same assembly again would register every handler and system a second
			// time.
			if (m_Assemblies.Contains(assembly))
			{
				return;
			}
			m_Assemblies.Add(assembly);
			foreach (Type type in assembly.GetTypes())
			{
				m_Types.Add(type);
				if (!type.IsAbstract && type.GetCustomAttribute<AsyncEventAttribute>(false) != null)
				{
					// Each [AsyncEvent] type needs a public parameterless constructor and must
					// implement IAsyncEvent, or this line throws.
					IAsyncEvent handler = (IAsyncEvent)Activator.CreateInstance(type);
					if (!m_AsyncEvents.TryGetValue(handler.GetEventType(), out List<IAsyncEvent> handlers))
					{
						m_AsyncEvents.Add(handler.GetEventType(), handlers = new List<IAsyncEvent>());
					}
					handlers.Add(handler);
				}
				if (type.IsAbstract || type.GetCustomAttribute<ObjectSystemAttribute>(false) == null)
				{
					continue;
				}
				// An [ObjectSystem] type that is not an IObjectSystem is skipped; a system is
				// keyed by the component type its Type() returns.
				if (Activator.CreateInstance(type) is IObjectSystem system)
				{
					if (!m_Systems.TryGetValue(system.Type(), out List<IObjectSystem> systems))
					{
						m_Systems.Add(system.Type(), systems = new List<IObjectSystem>());
					}
					systems.Add(system);
				}
			}
		}

		/// <summary>
		/// The concrete types of the scanned assemblies that derive from the given one.
		/// </summary>
		public Type[] GetSubclass(Type baseType)
		{
			// The base type itself is excluded; an interface also works, since IsAssignableFrom
			// matches its implementing types.
			return m_Types.Where(t => !t.IsAbstract && t != baseType && baseType.IsAssignableFrom(t)).ToArray();
		}

		public void Add(Component component)
		{
			// The indexer, not Add, so adding the same component again only overwrites its entry.
			m_Components[component.InstanceId] = component;
		}

		public void Remove(Component component)
		{
			// Needs the InstanceId still set; Component.Dispose calls this before it zeroes the
			// id.
			m_Components.Remove(component.InstanceId);
		}

		private void RunSystems<TSystem>(Component component, Action<TSystem, Component> run) where TSystem : IObjectSystem
		{
			// Systems are looked up by the exact runtime type, so a system written for a base
			// class does not run on its subclasses.
			if (!m_Systems.TryGetValue(component.GetType(), out List<IObjectSystem> systems))
			{
				return;
			}
			// OfType keeps only the wanted kind, for example just the awake systems among all the
			// systems listed for a type.
			foreach (TSystem system in systems.OfType<TSystem>())
			{
				try
				{
					run(system, component);
				}
				catch (Exception e)
				{
					Log.Error(e);
				}
			}
		}

		public void Awake(Component component)
		{
			RunSystems<IAwakeSystem>(component, (s, c) => s.Run(c));
		}

		/// <summary>
		/// Runs the load systems of every live component.
		/// </summary>
		public void Load()
		{
			// The components are copied first, so a system may add or dispose components during
			// the pass.
			foreach (Component component in m_Components.Values.ToArray())
			{
				RunSystems<ILoadSystem>(component, (s, c) => s.Run(c));
			}
		}

		public void Update()
		{
			foreach (Component component in m_Components.Values.ToArray())
			{
				// A component that an earlier system in this pass disposed is skipped.
				if (!component.IsDisposed)
				{
					RunSystems<IUpdateSystem>(component, (s, c) => s.Run(c));
				}
			}
		}

		private void Register(int id, Delegate action)
		{
			if (!m_Events.TryGetValue(id, out List<Delegate> actions))
			{
				m_Events.Add(id, actions = new List<Delegate>());
			}
			// Duplicates are allowed: a delegate registered twice runs twice.
			actions.Add(action);
		}

		public void Register<A>(int id, Action<A> action) => Register(id, (Delegate)action);

		public void Register<A, B>(int id, Action<A, B> action) => Register(id, (Delegate)action);

		public void UnRegister(int id, Delegate action)
		{
			if (m_Events.TryGetValue(id, out List<Delegate> actions))
			{
				// List.Remove drops only the first matching entry.
				actions.Remove(action);
			}
		}

		public void Run<A>(int id, A a)
		{
			if (!m_Events.TryGetValue(id, out List<Delegate> actions))
			{
				return;
			}
			// Only delegates of exactly Action<A> run, so an Action<A, B> registered under the
			// same id is ignored; the list is copied so that a handler may register or unregister
			// while it runs.
			foreach (Action<A> action in actions.OfType<Action<A>>().ToArray())
			{
				try
				{
					action(a);
				}
				catch (Exception e)
				{
					Log.Error(e);
				}
			}
		}

		public void Run<A, B>(int id, A a, B b)
		{
			if (!m_Events.TryGetValue(id, out List<Delegate> actions))
			{
				return;
			}
			foreach (Action<A, B> action in actions.OfType<Action<A, B>>().ToArray())
			{
				try
				{
					action(a, b);
				}
				catch (Exception e)
				{
					Log.Error(e);
				}
			}
		}

		/// <summary>
		/// Runs the [AsyncEvent] handlers of the argument's type one after another; a handler's
		/// exception is logged and the next one still runs.
		/// </summary>
		public async ETTask PublishAsync<T>(T arg)
		{
			if (!m_AsyncEvents.TryGetValue(typeof(T), out List<IAsyncEvent> handlers))
			{
				return;
			}
			foreach (IAsyncEvent handler in handlers)
			{
				try
				{
					// Handlers run one at a time: each is awaited before the next one starts.
					await handler.Handle(arg);
				}
				catch (Exception e)
				{
					Log.Error(e);
				}
			}
		}
	}
}
