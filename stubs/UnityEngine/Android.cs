// Stand-in for the Unity engine's Android bridge: AndroidJavaClass gives the activity as
// "currentActivity"; the activity logs every call. An ad asked for with "callPay" answers on a
// later frame, never inside the call, through the AndroidJavaProxy handed in: "closed, not
// rewarded", unless a test's own call to RewardNextAd asked for a reward.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal static bool rewardNextAd;
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        /// <summary>For tests only: the next ad answers "rewarded".</summary>
        public static void RewardNextAd()
        {
            rewardNextAd = true;
        }

        public void Call(string methodName, params object[] args)
        {
            Engine.Print("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            if (methodName != "callPay") return;
            AndroidJavaProxy proxy = args.OfType<AndroidJavaProxy>().FirstOrDefault();
            bool rewarded = rewardNextAd;
            rewardNextAd = false;
            Engine.Later(() =>
            {
                Engine.Print("[android] ad closed, " + (rewarded ? "rewarded" : "not rewarded"));
                proxy?.Invoke(rewarded ? "onAdRewarded" : "onAdClosed", new object[0]);
            });
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(fieldName == "currentActivity" ? "UnityPlayerActivity" : fieldName);
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        /// <summary>Called from the Java side: runs the method of that name.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            Engine.Method(GetType(), methodName)?.Invoke(this, args);
            return null;
        }

        public override string ToString()
        {
            return javaInterface;
        }
    }
}
