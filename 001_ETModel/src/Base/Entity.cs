/*
 * Owns child components keyed by their exact type, registers each new child with the event system
 * before running its awake systems, and disposes every child when it is itself disposed.
 */
using System;
using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// A component that holds other components, one of each type.
	/// </summary>
	public class Entity : Component
	{
		private readonly Dictionary<Type, Component> m_Components = new Dictionary<Type, Component>();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { Parent = this };
			// Dictionary.Add throws on a second component of the same type, before anything is
			// registered.
			m_Components.Add(typeof(T), component);
			Game.EventSystem.Add(component);
			Game.EventSystem.Awake(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			m_Components.TryGetValue(typeof(T), out Component component);
			return component as T;
		}

		protected override void OnDisposed()
		{
			foreach (Component component in m_Components.Values)
			{
				component.Dispose();
			}
			m_Components.Clear();
			base.OnDisposed();
		}
	}
}
