/*
 * Keeps popups and panels by name and shows queued popups one at a time. The constructor
 * subscribes to panel-shown and panel-hidden events and requests a fixed set of default popups.
 * Update counts down a delay before showing pending panels, starts the next toast when none is
 * displayed, and shows the head of the popup queue when none is current and the game mode's state
 * allows popups. CurrentState reports Locked while any panel locks the overlay, Busy while panels
 * show or hide or the delay runs, and Idle otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Core
{
	internal partial class PopupManager
	{
		#region Public members
		internal LoadingOverlayTransition overlayTransition;
		internal FeedbackManager feedbackManager;
		internal Camera overlayCamera;
		#endregion

		#region Private members
		private BKLoadingScreen m_loadingScreen;
		private List<string> m_defaultPopups;
		/// <summary>
		/// First-in first-out queue of popup requests, and a separate one for toasts, so a toast
		/// never waits behind a regular popup.
		/// </summary>
		private LinkedList<PopupRequest> m_popupQueue;
		private BKPopup m_currentPopup;
		private LinkedList<PopupRequest> m_toastQueue;
		private ToastPopup m_currentToast;
		private Dictionary<string, BKPopup> m_popups;
		private Dictionary<string, BKPanel> m_panels;
		private List<string> m_openPanels;
		private List<string> m_hidingPanels;
		private List<string> m_showingPanels;
		private List<string> m_lockingPanels;
		private bool m_initialized;
		private List<string> m_pendingPanels = new List<string>();
		private GameObject m_root;
		/// <summary>
		/// Seconds left before m_pendingPanels are shown. While positive it also keeps CurrentState
		/// at Busy.
		/// </summary>
		private float m_delay;
		#endregion

		internal enum OverlayState
		{
			Idle		=	0,
			Busy		=	1,
			Locked		=	2
		}

		internal PopupManager()
		{
			m_defaultPopups = new List<string>();
			m_defaultPopups.Add("MessagePopup");
			m_defaultPopups.Add("MenuCastPopup");
			m_defaultPopups.Add("MenuCastDevicePopup");
			m_defaultPopups.Add("MenuCastSelectionPopup");
			m_defaultPopups.Add("MenuCameraPopup");
			m_defaultPopups.Add("MenuHelpUsPopup");
			m_defaultPopups.Add("MenuNoCastPopup");
			m_defaultPopups.Add("NoNetworkPopup");
			m_popupQueue = new LinkedList<PopupRequest>();
			m_toastQueue = new LinkedList<PopupRequest>();
			m_popups = new Dictionary<string, BKPopup>();
			m_panels = new Dictionary<string, BKPanel>();
			m_openPanels = new List<string>();
			m_hidingPanels = new List<string>();
			m_showingPanels = new List<string>();
			m_lockingPanels = new List<string>();
			ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.PanelShown, new EventBus.EventCallback(RequirePopup));
			ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.PanelHiden, new EventBus.EventCallback(HandlePopup));
			foreach (string popupName in m_defaultPopups)
			{
				RequirePopup(popupName);
			}
		}

		internal BKLoadingScreen ddolOverlay
		{
			get { return m_loadingScreen; }
		}

		internal OverlayState CurrentState
		{
			get
			{
				// Locking takes precedence: one locking panel reports Locked even while others are
				// still showing or hiding.
				if (m_lockingPanels.Count != 0)
					return OverlayState.Locked;
				if (m_showingPanels.Count == 0 && m_hidingPanels.Count == 0 && m_delay <= 0.0f)
					return OverlayState.Idle;
				return OverlayState.Busy;
			}
		}

		private void OnDestroy()
		{
			ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.PanelShown, new EventBus.EventCallback(RequirePopup));
			ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.PanelHiden, new EventBus.EventCallback(HandlePopup));
		}

		internal void Update()
		{
			if (m_delay > 0.0f)
			{
				m_delay -= Time.deltaTime;
				if (m_delay <= 0.0f)
				{
					ShowPopup(m_pendingPanels);
				}
			}

			if (m_currentToast == null)
			{
				if (m_toastQueue.Count > 0)
				{
					// The toast is handed to HandlePopup before it leaves the queue, and one toast
					// at most starts per call.
					PopupRequest toast = m_toastQueue.First.Value;
					HandlePopup(toast);
					m_toastQueue.RemoveFirst();
				}
			}

			// When the game state blocks popups, the request stays at the head, so every later
			// request waits behind it.
			if (m_currentPopup == null && m_popupQueue.Count > 0)
			{
				PopupRequest request = m_popupQueue.First.Value;
				if (ServiceLocator<GameContext>.Instance.GameModes.GetCurrent<GameMode>().GetState().AllowsPopups)
				{
					ShowPopup(request);
					m_popupQueue.RemoveFirst();
				}
			}
		}
	}
}
