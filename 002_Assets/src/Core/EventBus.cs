using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// The game's event bus: one registry of listeners keyed by event name (a BKEventType by its name).
	/// </summary>
	internal class EventBus
	{
		public delegate void EventCallback(BKEventParameter parameter);

		#region Private members
		private Dictionary<string, List<EventCallback>> m_listeners = new Dictionary<string, List<EventCallback>>();
		#endregion

		internal void Subscribe(string key, EventCallback callback)
		{
			List<EventCallback> listeners;
			if (!m_listeners.TryGetValue(key, out listeners))
			{
				listeners = new List<EventCallback>();
				m_listeners.Add(key, listeners);
			}
			listeners.Add(callback);
		}

		internal void Subscribe(BKEventType type, EventCallback callback)
		{
			Subscribe(type.ToString(), callback);
		}

		/// <summary>
		/// Removes one subscription of an equal callback (same method on the same object).
		/// </summary>
		internal void Unsubscribe(string key, EventCallback callback)
		{
			List<EventCallback> listeners;
			if (m_listeners.TryGetValue(key, out listeners))
			{
				listeners.Remove(callback);
			}
		}

		internal void Unsubscribe(BKEventType type, EventCallback callback)
		{
			Unsubscribe(type.ToString(), callback);
		}

		internal void FireEvent(string key)
		{
			FireEvent(key, new BKEventParameter());
		}

		internal void FireEvent(BKEventType type)
		{
			FireEvent(type.ToString(), new BKEventParameter());
		}

		internal void FireEvent(BKEventType type, BKEventParameter parameter)
		{
			FireEvent(type.ToString(), parameter);
		}

		/// <summary>
		/// Whether anybody listens to the key.
		/// </summary>
		internal bool HasListener(string key)
		{
			List<EventCallback> listeners;
			return m_listeners.TryGetValue(key, out listeners) && listeners.Count > 0;
		}

		/// <summary>
		/// Calls every listener of the key. Listeners may subscribe or unsubscribe meanwhile: the ones
		/// unsubscribed before their turn are skipped, the ones added wait for the next event.
		/// </summary>
		internal void FireEvent(string key, BKEventParameter parameter)
		{
			if (parameter == null)
			{
				parameter = new BKEventParameter();
			}

			List<EventCallback> listeners;
			if (!m_listeners.TryGetValue(key, out listeners))
			{
				return;
			}

			foreach (EventCallback callback in listeners.ToArray())
			{
				if (listeners.Contains(callback))
				{
					callback(parameter);
				}
			}
		}
	}
}
