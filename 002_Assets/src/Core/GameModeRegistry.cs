using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// The game modes by name. Only the current mode's GameObject is active: loading a mode leaves the current one
	/// (its state exits, then the mode) and enters the new one's first state.
	/// </summary>
	internal class GameModeRegistry
	{
		#region Private members
		private List<string> m_names = new List<string>();
		private List<GameMode> m_modes = new List<GameMode>();
		private GameMode m_current;
		private string m_currentName;
		#endregion

		/// <summary>
		/// Adds a mode under its name; it stays inactive until loaded.
		/// </summary>
		internal void Register(GameMode mode, string name)
		{
			int index = m_names.IndexOf(name);
			if (index >= 0)
			{
				m_modes[index] = mode;
			}
			else
			{
				m_names.Add(name);
				m_modes.Add(mode);
			}
			if (mode != m_current)
			{
				mode.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Leaves the current mode and enters the mode of the given name.
		/// </summary>
		internal void Load(string name)
		{
			int index = name != null ? m_names.IndexOf(name) : -1;
			if (index < 0)
			{
				Debug.LogError("[GameModes] no game mode named " + name);
				return;
			}
			GameMode next = m_modes[index];

			GameMode previous = m_current;
			if (previous != null)
			{
				previous.StopMode();
				previous.gameObject.SetActive(false);
			}

			m_current = next;
			m_currentName = name;
			GameModeInfo modeInfo = ServiceLocator<GameContext>.Instance.ModeInfo;
			modeInfo.CurrentGameMode = name;
			modeInfo.FlapStatus = next is MotionGameMode;
			modeInfo.inputMethod = modeInfo.FlapStatus ? CameraMode.Camera : CameraMode.Touch;

			next.gameObject.SetActive(true);
			if (next.states.Count > 0 && next.states[0] is BKLoadingState)
			{
				ServiceLocator<GameContext>.Instance.panelManager.ddolOverlay.ShowPanel();
			}
			next.StartMode();
		}

		/// <summary>
		/// The current mode as T, null if there is none or it is no T.
		/// </summary>
		internal T GetCurrent<T>() where T : GameMode
		{
			return m_current as T;
		}

		/// <summary>
		/// The name of the current mode.
		/// </summary>
		internal string GetCurrent()
		{
			return m_currentName;
		}

		/// <summary>
		/// The names of all the modes.
		/// </summary>
		internal string[] GetAll()
		{
			return m_names.ToArray();
		}

		/// <summary>
		/// The current mode if it is a T, else the first registered mode that is a T.
		/// </summary>
		internal T FindGameModeOfType<T>() where T : GameMode
		{
			T current = m_current as T;
			if (current != null)
			{
				return current;
			}
			foreach (GameMode mode in m_modes)
			{
				T found = mode as T;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
