/*
 * Shows a web view over a UI sprite's screen area, loading the link chosen for the running
 * platform on enable and hiding the view on disable. Margins come from the sprite's on-screen
 * position through the GUI camera, or are scaled from the margin fields when either is missing.
 * The load callbacks record which URL finished, so a later enable skips reloading the same link,
 * and each callback fires an event carrying a URL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core;
using Kogarasi.WebView;

/**
 * A panel that displays a WebView.
 */
class BKWebViewPanel : WebViewBehavior, IWebViewCallback {

public UISprite window;
public float marginLeft;
public float marginTop;
public float marginRight;
public float marginBottom;
public List<Link> links;
// private implementation

private Camera guiCamera;

private int _GetX()
{
	if (window != null && guiCamera != null)
		return (int)(guiCamera.WorldToScreenPoint(window.gameObject.transform.position).x - window.width / 2.0f + marginLeft);
	else
	{
		// On a 1024x768 screen the divisor is 1536*1.333 = 2048, so a marginLeft of 100 gives
		// 100/2048*1024 = 50 pixels.
		float aspectRatio = (float)Screen.width / Screen.height;
		float nGUIScreenWidth = 1536 * aspectRatio;
		float normX = marginLeft/nGUIScreenWidth;
		return (int) (normX * Screen.width);
	}
}
private int _GetY()
{
	// WorldToScreenPoint measures y from the bottom, so this subtracts from Screen.height to get a
	// top-down offset.
	if (window != null && guiCamera != null)
		return (int)(Screen.height - guiCamera.WorldToScreenPoint(window.transform.position).y - window.height / 2.0f + marginTop);
	else
	{
		// On a 768-high screen a marginTop of 100 gives 100/1536*768 = 50 pixels.
		float normY = marginTop/1536.0f;
		return (int) (normY * Screen.height);
	}	
}
private int _GetWidth()
{
	// The gap from the sprite's right edge to the screen's right edge, plus marginRight.
	if (window != null && guiCamera != null)
		return (int)(Screen.width - guiCamera.WorldToScreenPoint(window.transform.position).x - window.width / 2.0f + marginRight);
	else
	{
		float aspectRatio = (float)Screen.width / Screen.height;
		float nGUIScreenWidth = 1536 * aspectRatio;
		float normW = marginRight/nGUIScreenWidth;
		return (int) (normW * Screen.width);
	}	
}
private int _GetHeight()
{
	// The gap from the screen's bottom to the sprite's bottom edge, plus marginBottom.
	if (window != null && guiCamera != null)
		return (int)(guiCamera.WorldToScreenPoint(window.transform.position).y - window.height / 2.0f + marginBottom);
	else 
	{
		float normH = marginBottom/1536.0f;
		return (int) (normH * Screen.height);
	}	
}
/// <summary>
/// These recompute the margins on every read.
/// </summary>
int kMarginLeft
{
	get { return this._GetX(); }
}
int kMarginTop
{
	get { return this._GetY(); }
}
int kMarginRight
{
	get { return this._GetWidth(); }
}
int kMarginBottom
{
	get { return this._GetHeight(); }
}

	//--------------------------------------------------
	//----------------- Private API --------------------
	//--------------------------------------------------

	bool hasLoaded = false;
	/// <summary>
	/// lastRead is the URL last requested; lastUrl is the one whose load last finished.
	/// </summary>
	string lastRead=string.Empty;
	string lastUrl=string.Empty;
	/// <summary>
	/// One shared parameter object; each callback overwrites its string before firing.
	/// </summary>
	BKEventParameter param = new BKEventParameter();
	
	/**
	 * Called when the panel is enabled.
	 * Displays the URL for the current platform.
	 */
	void OnEnable() {
		
		// Setup runs until a load finishes, and again after a failed load, because OnLoadFail
		// clears hasLoaded.
		if (!hasLoaded) {
			this.setCallback(this);
			guiCamera = ServiceLocator<GameContext>.Instance.VirtualCameraTools.guiCamera;

			SetMargins(kMarginLeft, kMarginTop, kMarginRight, kMarginBottom);
		}

		// Platforms not listed below keep Any.
		LinkPlatform platform = LinkPlatform.Any;
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				platform = LinkPlatform.Apple;
				break;
			case RuntimePlatform.OSXPlayer:
				platform = LinkPlatform.Apple;
				break;
			case RuntimePlatform.Android:
				platform = LinkPlatform.Android;
				break;
			case RuntimePlatform.WP8Player:
				platform = LinkPlatform.WindowsPhone;
				break;
		}
		
		// find the right proper link
		string lastLink = string.Empty;
		if (links != null)
		{
			foreach (Link l in links)
			{
				// A platform match always replaces the choice, so the last match wins; an Any link
				// counts only while nothing is chosen. On Android, [Any A, Android B] gives B, and
				// so does [Android B, Any A].
				if (l.platform == platform || (l.platform == LinkPlatform.Any && lastLink.CompareTo(string.Empty) == 0))
					lastLink = l.URL;
			}
		}
		
		// Reloads when the chosen link differs from the last finished URL, or when nothing has
		// loaded yet.
		if (string.Compare(lastUrl, lastLink) != 0 || !hasLoaded)
		{
			lastRead = lastLink;
			LoadURL(lastLink);
		} 

		// The view is shown on every enable, even when nothing is reloaded.
		SetVisibility(true);
	}
	
	void OnDisable() {
		SetVisibility(false);
	}

	//--------------------------------------------------
	//----------------- IWebViewCallback ---------------
	//--------------------------------------------------

	public void OnLoadStart(string url) {
		// load
		param.stringParameter = url;
		ServiceLocator<GameContext>.Instance.EventManager.FireEvent("WVStarting", param);

	}

	public void OnLoadFinish(string url) {
		hasLoaded = true;
		// Stores the requested link, not the callback's URL, so the comparison in OnEnable matches
		// the link string.
		lastUrl = lastRead;

		param.stringParameter = lastUrl;
		ServiceLocator<GameContext>.Instance.EventManager.FireEvent("WVLoadFinish", param);

	}
	
	public void OnLoadFail(string url) {
		hasLoaded = false;

		param.stringParameter = lastRead;
		ServiceLocator<GameContext>.Instance.EventManager.FireEvent("WVLoadFailed", param);
	}
}
