using UnityEngine;

namespace Assets.Scripts.Commom
{
    /// <summary>
    /// Calls on the Android activity: exit, ads, the pause ad and vibration.
    /// </summary>
    public static class AndroidUtil
    {
        /// <summary>
        /// Audit builds show no ads.
        /// </summary>
        public static bool _isAudit = false;

        public const string ACTION_AD_WATCH = "ad_watch";
        public const string ACTION_EXIT_BACK = "exit_back";

        static AndroidJavaObject Activity
        {
            get { return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); }
        }

        public static void callAndroid(string action)
        {
            Activity.Call("callAndroid", action);
        }

        /// <summary>
        /// Asks for a rewarded ad; the activity answers later through the callback.
        /// </summary>
        public static void callPay(string action, WatchingVedio callback)
        {
            Activity.Call("callPay", action, callback);
        }

        public static void showPauseAd(bool isShow = false, int delay = 0)
        {
            Activity.Call("showPauseAd", isShow, delay);
        }

        public static void Vibrate(long milliseconds)
        {
            Activity.Call("vibrate", milliseconds);
        }
    }
}
