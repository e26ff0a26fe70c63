using UnityEngine;

namespace Core
{
	/// <summary>
	/// The game's services, reached through ServiceLocator&lt;GameContext&gt;.Instance. This part: events, game modes,
	/// GUI (panels and popups), coroutine host.
	/// </summary>
	partial class GameContext
	{
		#region Backbone services
		internal EventBus EventManager = new EventBus();
		internal GameModeRegistry GameModes = new GameModeRegistry();
		internal GameModeInfo ModeInfo = new GameModeInfo();
		internal VirtualCameraTools VirtualCameraTools = new VirtualCameraTools();
		private GameObjectManager m_gameObjectManager = new GameObject("GameObjectManager").AddComponent<GameObjectManager>();
		private PopupManager m_panelManager;
		#endregion

		/// <summary>
		/// The GUI manager: panels by name, popup queue, loading overlay. Made at first use, since it listens to the
		/// event bus of this context.
		/// </summary>
		internal PopupManager panelManager
		{
			get
			{
				if (m_panelManager == null)
				{
					m_panelManager = new PopupManager();
					m_panelManager.Initialize();
				}
				return m_panelManager;
			}
		}

		/// <summary>
		/// The popup queue (kept by the GUI manager).
		/// </summary>
		internal PopupManager Popups
		{
			get { return panelManager; }
		}

		/// <summary>
		/// The behaviour that hosts coroutines of objects that may not run them themselves.
		/// </summary>
		internal MonoBehaviour GetGameObjectManager()
		{
			return m_gameObjectManager;
		}
	}
}
