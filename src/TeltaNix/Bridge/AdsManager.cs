/*
 * Picks and shows ads through a native Android object, choosing among several configured ad
 * sources by weight. Start loads a saved or built-in AdsConfig, fetches a newer one over HTTP when
 * it can, and hands the result to the native side as JSON. Show methods store a caller callback
 * and reset the result flags. The public On* methods receive results back and complete that
 * callback with a clicked or rewarded flag. Ad-show events are also reported to the analytics
 * manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TeltaNix.Manager;
using TeltaNix.Utils;
using TeltaNix.Analytics;

namespace TeltaNix.Bridge
{
    /// <summary>
    /// Root of the JSON ads configuration. Its public field names are the JSON keys that
    /// JsonUtility reads and writes and that are stored in PlayerPrefs.
    /// </summary>
    [System.Serializable]
    public class AdsConfig
    {
        /// <summary>
        /// Compared with a fetched configuration; only a strictly greater remote version replaces
        /// the current one.
        /// </summary>
        public int version;
        public AdsData[] adsDatas;
    }

    /// <summary>
    /// One ad source. The key identifies it in native calls, and each ad format carries its own
    /// weight and id list.
    /// </summary>
    [System.Serializable]
    public class AdsData
    {
        public string key;
        public string appid;
        public AdsIds bannerAds;
        public AdsIds interstitialAds;
        public AdsIds rewardedVideoAds;
        public AdsIds nativeAds;
        public AdsIds splashAds;
    }

    /// <summary>
    /// The weight sets the chance of this source being picked for a format. An empty adsIds array
    /// removes the source from picking.
    /// </summary>
    [System.Serializable]
    public class AdsIds
    {
        public int weight;
        public string[] adsIds;
    }

    /// <summary>
    /// Result parsed from the message passed to OnAdsDismissed.
    /// </summary>
    [System.Serializable]
    public class AdsResult
    {
        public bool clicked;
        public bool rewarded;
    }

    public class AdsManager : MonoBehaviour
    {
        /// <summary>
        /// Caller's completion handler for the ad currently shown. A new show replaces it, and the
        /// interstitial and rewarded dismiss handlers clear it after calling it.
        /// </summary>
        private System.Action<bool> callback;
        private AdsConfig adsConfig;
        /// <summary>
        /// Set by the reward callback and reported by OnRewardedVideoAdDismissed; reset at each
        /// rewarded show.
        /// </summary>
        private bool rewardPlayer = false;
        /// <summary>
        /// Set by either click callback and reported when an interstitial is dismissed.
        /// </summary>
        private bool adsClicked;

        /// <summary>
        /// PlayerPrefs key holding the last remote configuration JSON that was accepted.
        /// </summary>
        const string PLAYER_PREF_ADS_CONFIG_KEY = "PLAYER_PREF_ADS_CONFIG_KEY";

        /// <summary>
        /// True only when a DALDANOManager instance exists and has noAds set or a positive
        /// noAdsTimer. Without an instance, ads are allowed.
        /// </summary>
        public bool noAds
        {
            get
            {
                if(DALDANOManager.IsInstanceExists)
                {
                    if(DALDANOManager.instance.noAds || DALDANOManager.instance.noAdsTimer > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        void Start()
        {
            Initialize();
        }

        /// <summary>
        /// The local load must come first so the version check has a configuration to compare
        /// against. Native initialisation waits in the callback until the fetch has finished or
        /// been skipped.
        /// </summary>
        void Initialize()
        {
            LoadLocalConfig();
            CheckUpdateConfig(()=>
            {
                AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
                if (jo != null)
                {
                    string paramString = JsonUtility.ToJson(adsConfig);
                    jo.Call("initAds", paramString);
                }
            });
        }

        void LoadLocalConfig()
        {
            // A saved remote configuration takes priority over the manager's built-in one; an
            // empty string means none has been saved.
            string sConfig = PlayerPrefs.GetString(PLAYER_PREF_ADS_CONFIG_KEY);
            if(!string.IsNullOrEmpty(sConfig))
            {
                adsConfig = JsonUtility.FromJson<AdsConfig>(sConfig);
            }
            else if(DALDANOManager.IsInstanceExists)
            {
                adsConfig = DALDANOManager.instance.adsConfig;
            }
        }

        public bool NoAdsEnabled()
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            // Without the Java object, this reports that no-ads is enabled.
            if (jo == null) return true;
            return jo.Call<bool>("isNoAdsEnabled");
        }

        public void ShowBannerAd(int index = 0)
        {
            // Returns early while a banner is on screen, so a visible banner is not requested
            // again.
            if(IsBannerAdShown())
            {
                return;
            }
            List<AdsIds> adsIdsList = new List<AdsIds>();
            // Every source is a candidate for banners, whether or not the native side has one
            // loaded. The weighted pick returns an index straight into adsDatas.
            for(int i = 0; i < adsConfig.adsDatas.Length; i++)
            {
                adsIdsList.Add(adsConfig.adsDatas[i].bannerAds);
            }
            int type = GetAdsByWeight(adsIdsList);
            if(type < 0)
            {
                return;
            }
            // The analytics event is sent before the native call, even if the Java object turns
            // out to be missing.
            OnAdsShow("Banner");
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                jo.Call("showBannerAd", adsConfig.adsDatas[type].key,index);
            }
        }

        public void HideBannerAd()
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                jo.Call("hideBannerAd");
            }
        }

        public bool IsBannerAdShown()
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo == null) return false;
            return jo.Call<bool>("isBannerAdShown");
        }

        /// <summary>
        /// True as soon as any source reports a ready interstitial for this index. False when ads
        /// are off or there is no Java object.
        /// </summary>
        public bool IsInterstitialAdReady(int index = 0)
        {
            if(noAds)
            {
                return false;
            }
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                for (int i = 0; i < adsConfig.adsDatas.Length; i++)
                {
                    if (jo.Call<bool>("isInterstitialAdReady", adsConfig.adsDatas[i].key, index))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void ShowInterstitialAd(System.Action<bool> callback = null,int index = 0)
        {
            // When nothing is ready, the callback is neither stored nor called.
            if (IsInterstitialAdReady(index))
            {
                this.callback = callback;
                this.adsClicked = false;
                OnAdsShow("Interstitial");
                AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
                if (jo != null)
                {
                    // Only ready sources take part in the weighted pick, and adsIndexList maps the
                    // pick back to adsDatas. For example, with sources 0 and 2 ready, a pick of 1
                    // selects adsDatas[2].
                    List<AdsIds> adsIdsList = new List<AdsIds>();
                    List<int> adsIndexList = new List<int>();
                    for (int i = 0; i < adsConfig.adsDatas.Length; i++)
                    {
                        if (jo.Call<bool>("isInterstitialAdReady", adsConfig.adsDatas[i].key, index))
                        {
                            adsIdsList.Add(adsConfig.adsDatas[i].interstitialAds);
                            adsIndexList.Add(i);
                        }
                    }

                    int weightIndex = GetAdsByWeight(adsIdsList);
                    int realIndex = weightIndex >= 0 ? adsIndexList[weightIndex] : -1;
                    if(realIndex >= 0)
                    {
                        jo.Call("showInterstitialAd", adsConfig.adsDatas[realIndex].key,index);
                    }
                    else
                    {
                        // With no weighted pick, the dismissal path runs at once, so the callback
                        // receives false because adsClicked was just reset.
                        OnInterstitialAdDismissed(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the interstitial check, this one does not consult noAds.
        /// </summary>
        public bool IsRewardedVideoAdReady(int index = 0)
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                for (int i = 0; i < adsConfig.adsDatas.Length; i++)
                {
                    if (jo.Call<bool>("isRewardedVideoAdReady", adsConfig.adsDatas[i].key, index))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void ShowRewardedVideoAd(System.Action<bool> callback = null,int index = 0)
        {
            if (IsRewardedVideoAdReady(index))
            {
                this.callback = callback;
                // Reset so that a reward from an earlier video does not carry over into this one.
                this.rewardPlayer = false;
                this.adsClicked = false;
                OnAdsShow("RewardedVideo");
                AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
                if (jo != null)
                {
                    List<AdsIds> adsIdsList = new List<AdsIds>();
                    List<int> adsIndexList = new List<int>();
                    for (int i = 0; i < adsConfig.adsDatas.Length; i++)
                    {
                        if (jo.Call<bool>("isRewardedVideoAdReady", adsConfig.adsDatas[i].key,index))
                        {
                            adsIdsList.Add(adsConfig.adsDatas[i].rewardedVideoAds);
                            adsIndexList.Add(i);
                        }
                    }
                    int weightIndex = GetAdsByWeight(adsIdsList);
                    int realIndex = weightIndex >= 0 ? adsIndexList[weightIndex] : -1;
                    if(realIndex >= 0)
                    {
                        jo.Call("showRewardedVideoAd", adsConfig.adsDatas[realIndex].key,index);
                    }
                    else
                    {
                        // Ends the attempt immediately; rewardPlayer is still false, so the
                        // callback reports no reward.
                        OnRewardedVideoAdDismissed(string.Empty);
                    }
                }
            }
        }

        public bool IsNativeAdReady(int index = 0)
        {
            if (noAds)
            {
                return false;
            }
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                for (int i = 0; i < adsConfig.adsDatas.Length; i++)
                {
                    if (jo.Call<bool>("isNativeAdReady", adsConfig.adsDatas[i].key,index))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Native ads go straight to the current Unity activity instead of the DALDANOUtils object.
        /// </summary>
        public void ShowNativeAd(int index = 0)
        {
            if (noAds)
            {
                return;
            }

            // Every source is a candidate regardless of readiness, and the pick indexes adsDatas
            // directly.
            List<AdsIds> adsIdsList = new List<AdsIds>();
            for (int i = 0; i < adsConfig.adsDatas.Length; i++)
            {
                adsIdsList.Add(adsConfig.adsDatas[i].nativeAds);
            }

            int realIndex = GetAdsByWeight(adsIdsList);
            if (realIndex < 0)
            {
                return;
            }

            // UnityPlayer.currentActivity is the usual way to reach the running Android activity
            // from Unity.
            AndroidJavaClass currentActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (currentActivityClass != null)
            {
                AndroidJavaObject currentActivity = currentActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
                if (currentActivity != null)
                {
                    currentActivity.Call("showNativeAd", adsConfig.adsDatas[realIndex].key,index);
                }
            }
        }

        public void HideNativeAd(int index = 0)
        {
            AndroidJavaClass currentActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (currentActivityClass != null)
            {
                AndroidJavaObject currentActivity = currentActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
                if (currentActivity != null)
                {
                    currentActivity.Call("hideNativeAd",index);
                }
            }
        }

        /// <summary>
        /// Weighted random pick. It sums the weights of sources that have at least one id, draws an
        /// integer in [0, total) and returns the source whose cumulative range contains the draw.
        /// With weights 3 and 1, draws 0 to 2 give index 0 and a draw of 3 gives index 1. It
        /// returns -1 when no source has ids or the weights sum to zero, because the draw is then 0
        /// and never below a cumulative bound of 0.
        /// </summary>
        int GetAdsByWeight(List<AdsIds> adsIds)
        {
            int total = 0;
            for(int i = 0; i < adsIds.Count; i++)
            {
                if(adsIds[i].adsIds.Length > 0)
                {
                    total+= adsIds[i].weight;
                }
            }

            // The integer overload of Random.Range excludes the upper bound.
            int rand = UnityEngine.Random.Range(0,total);
            int count = 0;
            for(int i = 0; i < adsIds.Count; i++)
            {
                if(adsIds[i].adsIds.Length == 0)
                {
                    continue;
                }
                // count holds the summed weights of earlier eligible sources, so each source owns
                // the range [count, count + weight).
                if(rand < adsIds[i].weight + count)
                {
                    return i;
                }
                count += adsIds[i].weight;
            }

            return -1;
        }


        /// <summary>
        /// Calls the callback immediately when there is no manager or no web request helper, and
        /// otherwise from inside the HTTP response handler.
        /// </summary>
        void CheckUpdateConfig(System.Action callback)
        {
            if(!DALDANOManager.IsInstanceExists)
            {
                callback();
                return;
            }
            // Builds the query string, for example
            // appid=<gameId>&platform=android&channel=<adsChannel>; the channel part is added only
            // when one is set.
            string url = "appid="+DALDANOManager.instance.gameId;
            url += "&platform=android";
            if(!string.IsNullOrEmpty(DALDANOManager.instance.adsChannel))
            {
                url+="&channel="+DALDANOManager.instance.adsChannel;
            }
            if(DALDANOManager.webRequest)
            {
                DALDANOManager.webRequest.HttpGet(DALDANOManager.instance.adsHostUrl,url,(downloadHandler)=>
                {
                    // A failed or empty response keeps the current configuration, but the callback
                    // still runs so initialisation continues.
                    if(downloadHandler != null && !string.IsNullOrEmpty(downloadHandler.text))
                    {
                        string sConfig = downloadHandler.text;
                        AdsConfig remoteAdsConfig = JsonUtility.FromJson<AdsConfig>(sConfig);
                        // The raw JSON is saved only when it is accepted, so the next start loads
                        // this version first.
                        if (remoteAdsConfig != null && remoteAdsConfig.version > adsConfig.version)
                        {
                            PlayerPrefs.SetString(PLAYER_PREF_ADS_CONFIG_KEY, sConfig);
                            adsConfig = remoteAdsConfig;
                        }
                    }
                    if(callback != null)
                    {
                        callback();
                    }
                });
            }
            else if(callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Sends the current configuration JSON to the native side under "refresh".
        /// </summary>
        void Refresh()
        {
            AndroidJavaObject jo = DALDANOUtils.GetAndroidJavaObject();
            if (jo != null)
            {
                string paramString = JsonUtility.ToJson(adsConfig);
                jo.Call("refresh", paramString);
            }
        }

        /***************** Callback from java ***************/

        public void OnInterstitialDidFailToPresentScreen(string message)
        {
            Debug.LogError("In Unity, receive interstitialDidFailToPresentScreen...");
            if (callback != null)
            {
                callback(false);
            }
            callback = null;
        }

        public void OnInterstitialAdClicked(string message)
        {
            adsClicked = true;
        }

        public void OnInterstitialAdDismissed(string message)
        {
            // Reports whether the ad was clicked, then drops the callback so it fires only once
            // per show.
            if (callback != null)
            {
                callback(adsClicked);
            }
            callback = null;
        }
        //---------------Rewarded Video--------------
        public void OnRewardedVideoAdDidRewardUser(string message)
        {
            rewardPlayer = true;
        }

        public void OnRewardedVideoAdClicked(string message)
        {
            adsClicked = true;
        }

        /// <summary>
        /// Reports the flag set by OnRewardedVideoAdDidRewardUser; that call must arrive before
        /// this dismissal for the reward to count.
        /// </summary>
        public void OnRewardedVideoAdDismissed(string message)
        {
            if (callback != null)
            {
                callback(rewardPlayer);
            }
            callback = null;
        }

        /************ Callback from native ***************/

        public void OnAdsDismissed(string message)
        {
            Debug.Log("Callback from iOS ... " + message);
            // The message is expected to be JSON with clicked and rewarded fields; only rewarded
            // is used here.
            AdsResult result = JsonUtility.FromJson<AdsResult>(message);
            if (callback != null)
            {
                // A reward also sends a rewardedVideoResult analytics event before the callback
                // runs.
                if(result.rewarded)
                {
                    OnRewardedVideoResult(true);
                }
                callback(result.rewarded);
            }
        }
        

        /// <summary>
        /// Sends an "adsShow" custom event tagged with the ad type. It is skipped when no analytics
        /// manager is set, using Unity's object-to-bool test.
        /// </summary>
        void OnAdsShow(string type)
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData.Add("adType", type);
            if (DALDANOManager.analyticsManager)
            {
                DALDANOManager.analyticsManager.CustomEvent("adsShow", eventData);
            }
        }

        void OnRewardedVideoResult(bool result)
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData.Add("rewardedVideoResult", result ? "true" : "false");
            if (DALDANOManager.analyticsManager)
            {
                DALDANOManager.analyticsManager.CustomEvent("rewardedVideoResult", eventData);
            }
        }

        /// <summary>
        /// Asks the Android activity for a boolean by method name. Any exception is logged and
        /// yields false.
        /// </summary>
        public bool isShowoppogame()
        {
            try
            {
                // The using blocks release the Java references after the call.
                using (AndroidJavaClass currentActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject currentActivity = currentActivityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        return currentActivity.Call<bool>("isShowoppogame");
                    }
                }
            }
            catch (System.Exception e) {
                Debug.Log("isShowoppogame error:"+e.Message);
            }
            return false;
        }

        /// <summary>
        /// Calls a void method on the activity by name; failures are logged and otherwise ignored.
        /// </summary>
        public void oppoGame()
        {
            try
            {
                using (AndroidJavaClass currentActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject currentActivity = currentActivityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        currentActivity.Call("oppoGame");
                        Debug.Log("oppoGame  ------------------------------"); 
                    }
                }
            }
            catch (System.Exception e) {
                Debug.Log("oppoGame error:"+e.Message);
            }
           
        }

    }
}
