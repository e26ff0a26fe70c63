using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// The GUI manager's panels and popup queue. Panels are loaded by name as their prefabs would be: a GameObject
	/// of that name with the panel component of that name, awake and hidden until shown. Popups and toasts asked
	/// for are shown one at a time in the order asked, popups only while the current state allows them.
	/// </summary>
	internal partial class PopupManager
	{
		#region GUI members
		internal FitFlapBackgroundHolder fitFlapBackgroundHolder = new FitFlapBackgroundHolder();
		internal UIManagers manager = new UIManagers();
		internal Camera gameCamera;
		#endregion

		/// <summary>
		/// The panel kept over the game while a game mode loads.
		/// </summary>
		private const string LOADING_SCREEN_NAME = "TipsLoadingScreen";

		/// <summary>
		/// How many floating-text prefabs the GUI holds.
		/// </summary>
		private const int FLOATING_TEXT_PREFAB_COUNT = 4;

		/// <summary>
		/// The panels whose class is not named like them.
		/// </summary>
		private static readonly Dictionary<string, string> s_panelClassNames = new Dictionary<string, string>()
		{
			{ "MenuASelectionPanel", "MenuSelectionPanel" },
			{ "MenuTutorialPanel", "MenuTutoPanel" },
			{ "CalibrationPanel", "GameCalibrationPanel" },
			{ "RatePopup", "LabelPopup" },
			{ "WinFlapsPopup", "LabelPopup" },
			{ "LooseWeightPopup", "MenuLoseWeight" },
			{ "CountdownPanel", "CountdownLabelPanel" },
		};

		/// <summary>
		/// Sets the manager up once it is registered: its root object and frame updates, the loading overlay and
		/// the default popups.
		/// </summary>
		internal void Initialize()
		{
			if (m_initialized)
				return;
			m_initialized = true;

			m_root = new GameObject("PopupManager");
			m_root.AddComponent<PopupManagerUpdater>().popupManager = this;
			feedbackManager = fitFlapBackgroundHolder.feedbackBorder;
			manager.uiFloatingTextManager = new UIFloatingTextManager(m_root.transform);
			GameObject[] floatingTextPrefabs = new GameObject[FLOATING_TEXT_PREFAB_COUNT];
			for (int i = 0; i < floatingTextPrefabs.Length; i++)
			{
				floatingTextPrefabs[i] = new GameObject("FloatingText" + i);
				floatingTextPrefabs[i].AddComponent<UILabel>();
				floatingTextPrefabs[i].transform.parent = m_root.transform;
				floatingTextPrefabs[i].SetActive(false);
			}
			manager.uiFloatingTextManager.config.additionalPrefabs = floatingTextPrefabs;

			ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.HidePanel, new EventBus.EventCallback(OnHidePanel));
			ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.DismissCurrentPopup, parameter => DismissCurrentPopup());

			m_loadingScreen = GetPanel(LOADING_SCREEN_NAME) as BKLoadingScreen;
			foreach (string popupName in m_defaultPopups)
			{
				RequirePopup(popupName);
			}
		}

		#region Panels

		/// <summary>
		/// The panel of this name, loaded (hidden) if it is not yet.
		/// </summary>
		internal BKPanel GetPanel(string name)
		{
			BKPanel panel;
			if (m_panels.TryGetValue(name, out panel) && panel != null)
				return panel;

			string className;
			if (!s_panelClassNames.TryGetValue(name, out className))
				className = name;
			Type panelClass = typeof(BKPanel).Assembly.GetType(className);
			if (panelClass == null || panelClass.IsAbstract || !typeof(BKPanel).IsAssignableFrom(panelClass))
				panelClass = typeof(BKPanel);

			GameObject panelObject = new GameObject(name);
			panelObject.SetActive(false);
			panel = panelObject.AddComponent(panelClass) as BKPanel;
			m_panels[name] = panel;
			SetPrefabData(panel);
			panelObject.SetActive(true);
			panelObject.SetActive(false);
			if (panelObject.transform.parent == null)
				panelObject.transform.parent = m_root.transform;
			return panel;
		}

		/// <summary>
		/// What the panel prefabs held beyond their widgets: the prefabs they instantiate.
		/// </summary>
		private static void SetPrefabData(BKPanel panel)
		{
			SetMenuScreensPrefabData(panel);
			SetAroundGamePrefabData(panel);
			MenuWallOfferPanel wall = panel as MenuWallOfferPanel;
			if (wall != null)
			{
				wall.achievementPrefabs = OfferWidgetPrefab("OfferWidget");
				wall.achievementIncrementalPrefabs = OfferWidgetPrefab("OfferWidgetIncremental");
			}
			GameLeaderboardPanel leaderboard = panel as GameLeaderboardPanel;
			if (leaderboard != null)
			{
				leaderboard.rows = LeaderboardRows(leaderboard.transform);
			}
			GameResultPanel result = panel as GameResultPanel;
			if (result != null)
			{
				result.rows = LeaderboardRows(result.transform);
				GameObject badge = new GameObject("newRecordSprite");
				badge.transform.parent = result.newRecordWidget.transform;
				badge.AddComponent<UISprite>().spriteName = "NewRecord";
			}
			GamePlayPanel play = panel as GamePlayPanel;
			if (play != null)
			{
				play.CheatingLocalizationKeys = new List<string> { "HUD_CHEATING_1", "HUD_CHEATING_2" };
				play.cheatingLabel.transform.parent = play.cheatObject.transform;
				play.cheatObject.SetActive(false);
			}
			MenuSelectionPanel selection = panel as MenuSelectionPanel;
			if (selection != null)
			{
				selection.playButtonLabel.transform.parent = selection.playButton.transform;
				selection.buyButtonLabel.transform.parent = selection.buyButton.transform;
			}
			BKCalibrationPanel calibration = panel as BKCalibrationPanel;
			if (calibration != null)
			{
				// A centred player's arms beat in the two targets; nothing of them moves at the top, left and right edges.
				PictureZone(calibration.hotspotTargetTop, 0.5f, 0.7f, 0.4f, 0.3f);
				PictureZone(calibration.hotspotTargetBot, 0.5f, 0.4f, 0.4f, 0.4f);
				PictureZone(calibration.hotspotTop, 0.5f, 0.95f, 1f, 0.1f);
				PictureZone(calibration.hotspotLeft, 0.1f, 0.5f, 0.2f, 1f);
				PictureZone(calibration.hotspotRight, 0.9f, 0.5f, 0.2f, 1f);
			}
		}

		/// <summary>
		/// A zone of the camera picture centred at (x, y), of the given width and height (0..1 of the picture).
		/// </summary>
		private static void PictureZone(HotSpot hotspot, float x, float y, float width, float height)
		{
			hotspot.transform.position = new Vector3(x, y, 0f);
			hotspot.size = new Vector2(width, height);
		}

		/// <summary>
		/// What the prefabs held around the game: the settings' web pages (terms of service for each platform, the
		/// studio's other games) shown with their tabs, and its Upsight announcement; the Upsight ads anchor of the
		/// wall's store tab; the free-flaps video button of the avatar screen; the carousels' drag zone; the flight's
		/// buttons that the player also presses by moving in their zone of the camera picture (home, revive, play again).
		/// </summary>
		private static void SetAroundGamePrefabData(BKPanel panel)
		{
			if (panel is CarouselBase)
			{
				GameObject inputObject = new GameObject("InputPanel");
				inputObject.transform.parent = panel.transform;
				inputObject.AddComponent<CarouselInputPanel>();
			}
			GameCommonPanel common = panel as GameCommonPanel;
			if (common != null)
			{
				RumbleButton(common.homeButton.AddComponent<BKButton>(), "Home", new Vector3(0.1f, 0.9f, 0f));
			}
			GameContinuePanel continuePanel = panel as GameContinuePanel;
			if (continuePanel != null)
			{
				RumbleButton(continuePanel.reviveButton.button, BKEventType.Continue.ToString(), new Vector3(0.9f, 0.9f, 0f));
			}
			GameResultPanel resultPanel = panel as GameResultPanel;
			if (resultPanel != null)
			{
				RumbleButton(resultPanel.playAgainButton.button, BKEventType.PlayAgain.ToString(), new Vector3(0.9f, 0.9f, 0f));
			}
			FitFlapSettingsPanel settings = panel as FitFlapSettingsPanel;
			if (settings != null)
			{
				BKWebViewPanel tos = TabPage<BKWebViewPanel>(settings.tosButton, "TosWebView");
				tos.links = new List<Link>();
				foreach (LinkPlatform platform in new LinkPlatform[] { LinkPlatform.Any, LinkPlatform.Apple, LinkPlatform.Android })
				{
					Link link = new Link();
					link.platform = platform;
					link.URL = "http://www.studio.example/fitflap/terms" + (platform == LinkPlatform.Any ? string.Empty : "-" + platform.ToString().ToLower());
					tos.links.Add(link);
				}
				TabPage<MellatroWebView>(settings.tabs.widgets.Find(tab => tab.eventKey == "MoreGamesSelected"), "MoreGamesWebView").Url = "http://www.studio.example/";
				settings.gameObject.AddComponent<PlayHavenAnnoucement>().placementID = "settings_announcement";
			}
			MenuWallOfferPanel wall = panel as MenuWallOfferPanel;
			if (wall != null)
			{
				TabPage<UpsightAdsAnchor>(wall.tabs.widgets[1], "AdsAnchor").zoneID = "more_flaps";
			}
			MenuSelectionPanel selection = panel as MenuSelectionPanel;
			if (selection != null)
			{
				GameObject freeFlapsObject = new GameObject("FreeFlapsButton");
				freeFlapsObject.transform.parent = selection.freeFlapsLabel.transform;
				freeFlapsObject.AddComponent<BKAdsButton>().eventKey = "FreeFlaps";
			}
		}

		/// <summary>
		/// A button clicked or, with the camera, charged by movement in its zone centred at the picture position.
		/// </summary>
		private static void RumbleButton(BKButton button, string eventKey, Vector3 picturePosition)
		{
			button.behaviour = BKButton.EButtonBehaviour.ClickAndRumble;
			button.eventKey = eventKey;
			button.transform.position = picturePosition;
		}

		/// <summary>
		/// A page shown while its tab is selected: hidden until then, under the tab.
		/// </summary>
		private static T TabPage<T>(ATwoStateWidget tab, string name) where T : MonoBehaviour
		{
			GameObject pageObject = new GameObject(name);
			pageObject.SetActive(false);
			pageObject.transform.parent = tab.transform;
			tab.gameObjectsToActivate.Add(pageObject);
			return pageObject.AddComponent<T>();
		}

		/// <summary>
		/// The rows of a post-run leaderboard: the mode's three best runs.
		/// </summary>
		private static GameLeaderboardRow[] LeaderboardRows(Transform parent)
		{
			GameLeaderboardRow[] rows = new GameLeaderboardRow[3];
			for (int i = 0; i < rows.Length; i++)
			{
				GameObject rowObject = new GameObject("Row" + (i + 1));
				rowObject.transform.parent = parent;
				rows[i] = rowObject.AddComponent<GameLeaderboardRow>();
			}
			return rows;
		}

		private static GameObject OfferWidgetPrefab(string name)
		{
			GameObject prefab = Resources.Load<GameObject>(name);
			if (prefab.GetComponent<OfferWidget>() == null)
			{
				prefab.AddComponent<OfferWidget>();
				prefab.AddComponent<UIAnchor>();
			}
			return prefab;
		}

		/// <summary>
		/// What the menu screens' prefabs held: the carousels' buttons, the wall's tabs and store offers, the
		/// settings' tabs, and their sliders and mirror toggle wired to the events the settings states listen to.
		/// </summary>
		private static void SetMenuScreensPrefabData(BKPanel panel)
		{
			if (panel is LanguageSelectionPanel)
				CarouselButtons<LanguageSelectionButton>((CarouselBase)panel, BKEventType.Next.ToString());
			if (panel is GameModeSelectionPanel)
				CarouselButtons<GameModeSelectionButton>((CarouselBase)panel, string.Empty);
			StorePanel store = panel as StorePanel;
			if (store != null)
			{
				CarouselButtons<StoreSelectionButton>(store, "Purchase");
				store.tweenScale = store.statusLabel.gameObject.AddComponent<TweenScale>();
			}
			MenuWallOfferPanel wall = panel as MenuWallOfferPanel;
			if (wall != null)
			{
				GameObject storeTab = new GameObject("StoreTab");
				storeTab.transform.parent = wall.transform;
				wall.RestorePurchaseButton.transform.parent = storeTab.transform;
				wall.RestorePurchaseButton.AddComponent<BKButton>().eventKey = "RestorePurchase";
				foreach (KeyValuePair<string, Package> entry in ServiceLocator<GameContext>.Instance.StoreDatasManager.listPackage)
				{
					if (entry.Value.IsPurchasableVisible)
						StoreOffer(storeTab.transform, entry.Value);
				}
				Tab(wall.tabs, "AchievementsTab", string.Empty).gameObjectsToActivate.Add(wall.scrollAchievements.gameObject);
				Tab(wall.tabs, "StoreTab", string.Empty).gameObjectsToActivate.Add(storeTab);
				wall.tabs.widgets[0].defaultState = true;
			}
			BKSettingsPanel settings = panel as BKSettingsPanel;
			if (settings != null)
			{
				SliderEvent(settings.musicSlider, "VolumeMusChanged");
				SliderEvent(settings.sfxSlider, "VolumeSfxChanged");
				settings.mirrorToggle.eventKey = "ChangePreviewMode";
			}
			FitFlapSettingsPanel fitFlapSettings = panel as FitFlapSettingsPanel;
			if (fitFlapSettings != null)
			{
				Tab(fitFlapSettings.tabs, "SettingsTab", "SettingsSelected").defaultState = true;
				fitFlapSettings.tosButton.transform.parent = fitFlapSettings.tabs.transform;
				fitFlapSettings.tosButton.eventKey = "TosSelected";
				fitFlapSettings.tabs.widgets.Add(fitFlapSettings.tosButton);
				Tab(fitFlapSettings.tabs, "MoreGamesTab", "MoreGamesSelected");
				Tab(fitFlapSettings.tabs, "CreditsTab", "CreditsSelected");
			}
		}

		/// <summary>
		/// Three buttons of a carousel (the selected element in the middle), sending the event key.
		/// </summary>
		private static void CarouselButtons<T>(CarouselBase carousel, string eventKey) where T : CarouselButton
		{
			carousel.Buttons = new CarouselButton[3];
			for (int i = 0; i < carousel.Buttons.Length; i++)
			{
				GameObject buttonObject = new GameObject(typeof(T).Name + i);
				buttonObject.transform.parent = carousel.transform;
				carousel.Buttons[i] = buttonObject.AddComponent<T>();
				carousel.Buttons[i].eventKey = eventKey;
			}
		}

		/// <summary>
		/// A tab added to a selection group, sending the event key when clicked.
		/// </summary>
		private static SelectableWidget Tab(SingleSelectionGroup group, string name, string eventKey)
		{
			GameObject tabObject = new GameObject(name);
			tabObject.transform.parent = group.transform;
			SelectableWidget tab = tabObject.AddComponent<SelectableWidget>();
			tab.eventKey = eventKey;
			group.widgets.Add(tab);
			return tab;
		}

		/// <summary>
		/// An offer of the wall's store tab: the package's name and price on a button that buys it with coins, or
		/// with real money when it has no coin price.
		/// </summary>
		private static void StoreOffer(Transform storeTab, Package package)
		{
			bool withCoins = package.CoinsCost > 0;
			GameObject offerObject = new GameObject("Offer_" + package.PackageName);
			offerObject.transform.parent = storeTab;
			BKButton button = offerObject.AddComponent<BKButton>();
			button.eventKey = withCoins ? "BuyWithCoins" : "BuyWithRealMoney";
			button.strArg = package.PackageName;
			GameObject labelObject = new GameObject("priceLabel");
			labelObject.transform.parent = offerObject.transform;
			labelObject.AddComponent<UILabel>().text = package.DefaultName + " " + (withCoins ? package.CoinsCost.ToString() : package.StorePrice);
		}

		/// <summary>
		/// A slider sending the event key, with itself as sender, when it is moved.
		/// </summary>
		private static void SliderEvent(UISlider slider, string eventKey)
		{
			slider.onChange.Add(new EventDelegate(delegate
			{
				BKEventParameter parameter = new BKEventParameter();
				parameter.sender = slider;
				ServiceLocator<GameContext>.Instance.EventManager.FireEvent(eventKey, parameter);
			}));
		}

		/// <summary>
		/// The loaded panels that are a T; the panel named after T is loaded if there is none.
		/// </summary>
		internal T[] GetPanelInstancesOfType<T>() where T : BKPanel
		{
			List<T> panels = new List<T>();
			foreach (BKPanel panel in m_panels.Values)
			{
				T found = panel as T;
				if (found != null)
					panels.Add(found);
			}
			if (panels.Count == 0)
			{
				T loaded = GetPanel(typeof(T).Name) as T;
				if (loaded != null)
					panels.Add(loaded);
			}
			return panels.ToArray();
		}

		/// <summary>
		/// Shows the panel of this name (loading it if needed) and returns it.
		/// </summary>
		internal BKPanel ShowPanel(string name)
		{
			BKPanel panel = GetPanel(name);
			m_hidingPanels.Remove(name);
			if (!m_showingPanels.Contains(name))
				m_showingPanels.Add(name);
			panel.ShowPanel();
			return panel;
		}

		/// <summary>
		/// Hides the panel of this name if it is shown (without its transition when at once).
		/// </summary>
		internal void HidePanel(string name, bool atOnce = false)
		{
			BKPanel panel;
			if (name == null || !m_panels.TryGetValue(name, out panel) || panel == null || !panel.gameObject.activeSelf)
				return;
			m_showingPanels.Remove(name);
			if (!m_hidingPanels.Contains(name))
				m_hidingPanels.Add(name);
			panel.Dismiss(atOnce);
		}

		/// <summary>
		/// Hides the current popup: the queued popup shown, else the panel shown last.
		/// </summary>
		internal void DismissCurrentPopup()
		{
			if (m_currentPopup != null)
				HidePanel(m_currentPopup.name);
			else if (m_openPanels.Count > 0)
				HidePanel(m_openPanels[m_openPanels.Count - 1]);
		}

		/// <summary>
		/// Loads the panels of these names.
		/// </summary>
		internal void LoadPanels(List<string> names)
		{
			foreach (string name in names)
			{
				GetPanel(name);
			}
		}

		/// <summary>
		/// Destroys every loaded panel but the loading overlay; they are loaded again when asked for.
		/// </summary>
		internal void UnloadAllLoadedPanels()
		{
			string overlayName = m_loadingScreen != null ? m_loadingScreen.name : null;
			foreach (BKPanel panel in m_panels.Values)
			{
				if (panel != null && panel != m_loadingScreen)
					UnityEngine.Object.Destroy(panel.gameObject);
			}
			m_panels.Clear();
			m_popups.Clear();
			if (m_loadingScreen != null)
				m_panels[overlayName] = m_loadingScreen;
			m_openPanels.RemoveAll(name => name != overlayName);
			m_showingPanels.RemoveAll(name => name != overlayName);
			m_hidingPanels.RemoveAll(name => name != overlayName);
			m_lockingPanels.Clear();
			m_currentPopup = null;
			m_currentToast = null;
		}

		private void OnHidePanel(BKEventParameter parameter)
		{
			HidePanel(parameter.stringParameter);
		}

		#endregion

		#region Popup queue

		/// <summary>
		/// Loads the popup of this name ahead of its use (the default popups once the manager is set up).
		/// </summary>
		internal void RequirePopup(string name)
		{
			if (!m_initialized)
				return;
			GetPanel(name);
		}

		/// <summary>
		/// Takes an awakened popup in: it is known by its name and kept under the manager's root.
		/// </summary>
		internal void RequirePopup(BKPopup popup)
		{
			m_popups[popup.name] = popup;
			m_panels[popup.name] = popup;
			if (m_root != null)
				popup.transform.parent = m_root.transform;
		}

		/// <summary>
		/// A popup request is queued (toasts apart); any other parameter is the PanelShown notice of a panel.
		/// </summary>
		internal void RequirePopup(BKEventParameter parameter)
		{
			PopupRequest request = parameter as PopupRequest;
			if (request != null)
			{
				if (request.PopupToOpen == null)
				{
					Debug.LogError("[PopupManager] popup request without popup name");
					return;
				}
				if (GetPanel(request.PopupToOpen) is ToastPopup)
					m_toastQueue.AddLast(request);
				else
					m_popupQueue.AddLast(request);
				return;
			}

			string name = parameter.stringParameter;
			m_showingPanels.Remove(name);
			m_openPanels.Remove(name);
			m_openPanels.Add(name);
		}

		/// <summary>
		/// A popup request is shown now; any other parameter is the PanelHiden notice of a panel, which frees the
		/// place of the popup or toast it was.
		/// </summary>
		internal void HandlePopup(BKEventParameter parameter)
		{
			PopupRequest request = parameter as PopupRequest;
			if (request != null)
			{
				ShowPopup(request);
				return;
			}

			string name = parameter.stringParameter;
			m_hidingPanels.Remove(name);
			m_showingPanels.Remove(name);
			m_openPanels.Remove(name);
			m_lockingPanels.Remove(name);
			if (m_currentPopup != null && m_currentPopup.name == name)
				m_currentPopup = null;
			if (m_currentToast != null && m_currentToast.name == name)
				m_currentToast = null;
		}

		/// <summary>
		/// Shows the popup the request names, filled with the request's data.
		/// </summary>
		internal void ShowPopup(PopupRequest request)
		{
			BKPopup popup = GetPanel(request.PopupToOpen) as BKPopup;
			if (popup == null)
			{
				Debug.LogError("[PopupManager] no popup named " + request.PopupToOpen);
				return;
			}
			popup.ApplyData(request);
			ToastPopup toast = popup as ToastPopup;
			if (toast != null)
				m_currentToast = toast;
			else
				m_currentPopup = popup;
			if (request.LockInteractions && !m_lockingPanels.Contains(popup.name))
				m_lockingPanels.Add(popup.name);
			ShowPanel(popup.name);
		}

		/// <summary>
		/// Shows the panels of the list and empties it.
		/// </summary>
		internal void ShowPopup(List<string> panelNames)
		{
			foreach (string name in panelNames.ToArray())
			{
				ShowPanel(name);
			}
			panelNames.Clear();
		}

		#endregion
	}

	/// <summary>
	/// Runs the GUI manager each frame.
	/// </summary>
	internal class PopupManagerUpdater : MonoBehaviour
	{
		internal PopupManager popupManager;

		void Update()
		{
			popupManager.Update();
			popupManager.manager.uiFloatingTextManager.Update();
		}
	}
}
