{
  "version": 2,
  "adsDatas": [
    {
      "key": "alpha",
      "appid": "alpha-app-0001",
      "bannerAds": { "weight": 60, "adsIds": ["alpha-banner-01"] },
      "interstitialAds": { "weight": 60, "adsIds": ["alpha-inter-01", "alpha-inter-02"] },
      "rewardedVideoAds": { "weight": 60, "adsIds": ["alpha-video-01"] },
      "nativeAds": { "weight": 60, "adsIds": ["alpha-native-01"] },
      "splashAds": { "weight": 60, "adsIds": ["alpha-splash-01"] }
    },
    {
      "key": "beta",
      "appid": "beta-app-0002",
      "bannerAds": { "weight": 40, "adsIds": ["beta-banner-01"] },
      "interstitialAds": { "weight": 40, "adsIds": ["beta-inter-01"] },
      "rewardedVideoAds": { "weight": 40, "adsIds": ["beta-video-01"] },
      "nativeAds": { "weight": 40, "adsIds": ["beta-native-01"] },
      "splashAds": { "weight": 40, "adsIds": ["beta-splash-01"] }
    }
  ]
}
