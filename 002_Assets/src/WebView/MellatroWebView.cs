/*
 * Shows a web page for Url while the component is enabled and hides it while disabled. The load
 * callbacks record whether the load succeeded and which Url was loaded. Enabling again reloads
 * only after a failure or a Url change, and the callback and margin setup repeats only until a
 * load succeeds.
 */
using UnityEngine;

using Kogarasi.WebView;

public class MellatroWebView : WebViewBehavior, IWebViewCallback {

    public string Url;

    private bool LoadSucceeded = false;
    private string LoadedUrl = string.Empty;

    void OnEnable()
    {
        if(!LoadSucceeded)
        {
            setCallback(this); //　コールバック関数の設定

            // 画面上にWebviewのマージンを設定します。
            //　今回はメニューボタンの大きさを考慮してヘッダー部だけ記事が切れないようにガバガバ空けておく。
            SetMargins(0,(int)(Screen.height * 0.22f),0,(int)(Screen.height * 0.005f)); 
        }
        if(LoadedUrl != Url || !LoadSucceeded)
        {
            LoadURL(Url);
        }
        SetVisibility(true);
    }

    void OnDisable()
    {
        SetVisibility(false);
    }

    public void OnLoadStart(string url)
    {
    }
    public void OnLoadFinish(string url)
    {
        LoadSucceeded = true;
        // Records the Url field rather than the url argument, because OnEnable compares LoadedUrl
        // against Url.
        LoadedUrl = Url;
    }
    public void OnLoadFail(string url)
    {
        LoadSucceeded = false;
    }
}
