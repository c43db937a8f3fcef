// Stand-in for the game engine (UnityEngine): AndroidJavaObject/AndroidJavaClass and a stand-in device activity.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            return Invoke(methodName, args) is T t ? t : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return GetStaticValue(fieldName) is T t ? t : default(T);
        }

        /// <summary>
        /// Any call on a plain object does nothing and answers null, where Unity calls the named
        /// Java method.
        /// </summary>
        internal virtual object Invoke(string methodName, object[] args) => null;

        internal virtual object GetStaticValue(string fieldName) => null;

        /// <summary>
        /// Holds no Java reference, so nothing is released; Unity's Dispose frees the underlying
        /// Java object.
        /// </summary>
        public void Dispose() { }

        internal static void ResetDevice() => DeviceActivity.bannerShown = false;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) => this.className = className;

        internal override object GetStaticValue(string fieldName)
        {
            return className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? DeviceActivity.instance : null;
        }
    }

    // The game's Java activity: ads always ready, no store or market; ads call AdsManager back next frame.
    sealed class DeviceActivity : AndroidJavaObject
    {
        internal static readonly DeviceActivity instance = new DeviceActivity();
        internal static bool bannerShown;

        internal override object Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            Console.WriteLine("[device] " + methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
            switch (methodName)
            {
                case "isBannerAdShown": return bannerShown;
                case "showBannerAd": bannerShown = true; break;
                case "hideBannerAd": bannerShown = false; break;
                case "showInterstitialAd":
                    Engine.Post(() => SendToAdsManager("OnInterstitialAdDismissed"));
                    break;
                case "showRewardedVideoAd":
                    Engine.Post(() =>
                    {
                        SendToAdsManager("OnRewardedVideoAdDidRewardUser");
                        SendToAdsManager("OnRewardedVideoAdDismissed");
                    });
                    break;
            }
            if (methodName.StartsWith("is")) return methodName.EndsWith("AdReady");
            return null;
        }

        static void SendToAdsManager(string message)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                if (b.GetType().Name == "AdsManager")
                {
                    b.gameObject.SendMessage(message, "");
                    return;
                }
        }
    }
}
