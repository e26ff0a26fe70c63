using UnityEngine;


public class BFNetworkStatus
{
#if UNITY_ANDROID && !UNITY_EDITOR
    internal static bool IsInternetReachable()
    {
	    using(var networkUtils = new AndroidJavaClass("com.selmelix.bfnetworkstatus.NetworkUtils")){
	        return networkUtils.CallStatic<bool>("CanReachInternet");
	    }
    }
#endif
}
