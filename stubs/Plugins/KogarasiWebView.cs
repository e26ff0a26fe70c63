// Stand-in for Kogarasi's Unity WebView plug-in (a native web view laid over the game).
// Nothing is shown: the view records its URL and visibility for the host, takes its margins, and reports every URL loaded.
// The callback names take the project's PascalCase.
using UnityEngine;

namespace Kogarasi.WebView
{
	public interface IWebViewCallback
	{
		void OnLoadStart(string url);
		void OnLoadFinish(string url);
		void OnLoadFail(string url);
	}

	public class WebViewBehavior : MonoBehaviour
	{
		IWebViewCallback m_callback;
		string m_url;
		bool m_visible;
		(int left, int top, int right, int bottom) m_margins;

		/// <summary>The last URL loaded.</summary>
		public string Url { get { return m_url; } }

		/// <summary>Whether the web view would be shown.</summary>
		public bool Visible { get { return m_visible; } }

		public void setCallback(IWebViewCallback callback)
		{
			m_callback = callback;
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
			m_margins = (left, top, right, bottom);
		}

		public void LoadURL(string url)
		{
			m_url = url;
			if (m_callback != null)
			{
				m_callback.OnLoadStart(url);
				m_callback.OnLoadFinish(url);
			}
		}

		public void SetVisibility(bool visibility)
		{
			m_visible = visibility;
		}
	}
}
