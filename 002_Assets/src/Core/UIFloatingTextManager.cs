using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// The prefabs of the floating texts.
	/// </summary>
	internal class UIFloatingTextConfig
	{
		internal GameObject[] additionalPrefabs = new GameObject[0];
	}

	/// <summary>
	/// Short-lived texts over the GUI ("+10" coins, lost heart...): each one is a copy of a prefab, shown for a
	/// while at a position, reachable by its id.
	/// </summary>
	internal class UIFloatingTextManager
	{
		/// <summary>
		/// Seconds a floating text stays.
		/// </summary>
		internal float textDuration = 1f;

		internal UIFloatingTextConfig config = new UIFloatingTextConfig();

		#region Private members
		private Dictionary<int, GameObject> m_texts = new Dictionary<int, GameObject>();
		private Dictionary<int, float> m_endTimes = new Dictionary<int, float>();
		private int m_nextId;
		private Transform m_parent;
		#endregion

		internal UIFloatingTextManager(Transform parent)
		{
			m_parent = parent;
		}

		/// <summary>
		/// Shows a copy of the prefab with the text at the position; returns its id.
		/// </summary>
		internal int AddFloatingText(string text, Vector3 position, GameObject prefab, Camera cam = null)
		{
			// Without a prefab, an empty object has no UILabel, so the text is dropped.
			GameObject floatingText = prefab != null ? Object.Instantiate(prefab) : new GameObject("FloatingText");
			floatingText.transform.parent = m_parent;
			floatingText.transform.position = position;
			floatingText.SetActive(true);
			UILabel label = floatingText.GetComponentInChildren<UILabel>();
			if (label != null)
				label.text = text;

			// Ids count up from 0 and are never reused, so a stale id returns null.
			int id = m_nextId++;
			m_texts.Add(id, floatingText);
			// Created at 12.5 s with textDuration 1, the text goes once Time.time reaches 13.5.
			m_endTimes.Add(id, Time.time + textDuration);
			return id;
		}

		/// <summary>
		/// The label of the floating text of this id (its transform if it has none), null once it is gone.
		/// </summary>
		internal Component GetTextWithID(int id)
		{
			GameObject floatingText;
			if (!m_texts.TryGetValue(id, out floatingText))
				return null;
			// The label is preferred, the transform is the fallback.
			UILabel label = floatingText.GetComponentInChildren<UILabel>();
			if (label != null)
				return label;
			return floatingText.transform;
		}

		/// <summary>
		/// Removes the texts whose time is over.
		/// </summary>
		internal void Update()
		{
			// Expired ids are collected first because a Dictionary cannot be changed while it is
			// enumerated.
			List<int> over = null;
			foreach (KeyValuePair<int, float> endTime in m_endTimes)
			{
				if (Time.time >= endTime.Value)
				{
					if (over == null)
						over = new List<int>();
					over.Add(endTime.Key);
				}
			}
			if (over == null)
				return;
			foreach (int id in over)
			{
				// Destroy takes effect later in the frame. The entries go now, so GetTextWithID
				// returns null at once.
				Object.Destroy(m_texts[id]);
				m_texts.Remove(id);
				m_endTimes.Remove(id);
			}
		}
	}

	/// <summary>
	/// The GUI's helper managers.
	/// </summary>
	internal class UIManagers
	{
		internal UIFloatingTextManager uiFloatingTextManager;
	}
}
