/*
 * Checks the game's rules for level paths, unlocks, rewards, random picks, ad networks,
 * localization and cached remote content. Each test sets saved prefs, settings or the random seed
 * directly, drives the UI with commands and reads the results back. RandomGives pins the next draw
 * before any action that picks at random, so the test knows which slot or network is chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaNix.Manager;
using UnityEngine;
using Xunit;

public class TeltaNixRuleTests : TeltaNixTest
{
    [Fact]
    public void ManagerOutlivesSceneLoadsAndCopyDestroysItself()
    {
        Begin();
        var first = M;
        Play("load Main", "load Main");
        // Loading Main twice leaves exactly one manager, the same instance as before, still
        // sharing its object with the save manager.
        Assert.Same(first, Assert.Single(UnityEngine.Object.FindObjectsOfType<DALDANOManager>()));
        Assert.Same(first.gameObject, Save.gameObject);
        Assert.Contains("[scene] loaded Game (1)", Out("click StartButton"));
    }

    [Fact]
    public void SwitchersChooseTheLevelPathAndLabel()
    {
        Begin();
        (Save.GetUserPref("level-0-0").value, Save.GetUserPref("level-0-1").value) = (1, 1);
        // With the list switcher off, choosing Extreme starts level-1-0 straight away with no
        // level list.
        M.gameSettings.switchers.Single(s => s.type == SwitcherType.LIST).value = false;
        string o = Out("load Main", "click LevelsButton", "click Extreme");
        Assert.Contains("[device] missionBegin(level-1-0)", o);
        Assert.Contains("[scene] loaded Game (1)", o);
        // With the category switcher off the levels button is gone and the label drops the
        // category number.
        M.gameSettings.switchers.Single(s => s.type == SwitcherType.CATEGORY).value = false;
        Play("load Main");
        Assert.Null(Obj("LevelsButton"));
        Assert.Equal("Level 1", Txt("LevelLabel"));
    }

    [Fact]
    public void NextLevelStopsAtLastLevelUnlessUnlimited()
    {
        Begin();
        foreach (string l in new[] { "level-0-0", "level-0-1", "level-0-2", "level-1-0", "level-1-2" })
            Save.GetUserPref(l).value = 1;
        (Save.GetUserPref("category-0").value, Save.GetUserPref("category-1").value) = (9, 3);
        Play("load Main");
        Assert.Equal("Level 1-3", Txt("LevelLabel"));
        // With category prefs 9 and 3, the label shows 1-3 and progress and stars read 3 and 5.
        Assert.Equal((3, 5), (M.progress, M.stars));
        Play("click StartButton", "click TutorialDoneButton", "click ForwardLevelButton");
        // Forward on level 2, the last level of category 0, stays on level 2.
        Assert.Equal(2, M.level);
        Assert.NotNull(Obj("Tower3(Clone)"));
        // In Extreme, forward from level 1 goes to level 2 without an unlock screen because
        // level-1-2 is already marked done.
        Play("load Main", "click LevelsButton", "click Extreme", "click LevelButton2", "click ForwardLevelButton");
        Assert.Null(Obj("UnlockLevelScreen(Clone)"));
        Assert.Equal(2, M.level);
        Assert.NotNull(Obj("Tower2(Clone)"));
        Assert.True(M.IsLevelLocked(3));
    }

    [Fact]
    public void ItemsUnlockByProgressStarsPrefAndLogins()
    {
        Begin();
        // One completed level and 249 coins leave the stars and rich badges locked; 250 coins and
        // one more level unlock all four.
        M.CompleteLevel();
        Save.GetUserPref("currency-0").value = 249;
        Play("click ShopButton", "click Badges");
        Assert.Equal(new[] { false, false, true, true }, Locks());
        Assert.True(ItemButton("badge_login").activeMark.activeSelf);
        Save.GetUserPref("level-1-0").value = 1;
        Save.GetUserPref("currency-0").value = 250;
        // Leaving and reopening the shop rebuilds the item buttons so the new lock states show.
        Play("click ShopBackButton", "click ShopButton", "click Badges");
        Assert.Equal(new[] { false, false, false, false }, Locks());
    }

    /// <summary>
    /// Lock marks of the four badges, in this fixed order.
    /// </summary>
    static bool[] Locks() => new[] { "badge_login", "badge_progress", "badge_stars", "badge_rich" }.Select(id => ItemButton(id).lockedMark.activeSelf).ToArray();

    [Fact]
    public void ShopRandomUnlockAndVideoCoinsWithTheirToasts()
    {
        Begin("click ShopButton", "click Powers");
        // Powers are all unlocked, so random unlock only toasts; in Hats with no coins it toasts
        // about coins.
        Assert.Contains(Toast("All items are unlocked."), Out("click UnlockRandomButton"));
        Play("click Hats");
        Assert.Contains(Toast("Not enough coins."), Out("click UnlockRandomButton"));
        Assert.Contains(Toast("Watch the whole video to get the reward."), ClickDismissingVideo("ShopVideoButton"));
        // Two fully watched videos give 100 coins each, 200 in all.
        Play("click ShopVideoButton", "click ShopVideoButton");
        Assert.Equal((200, "200"), (Coins, Txt("ShopCoinLabel")));
        // A random unlock spends all 200 coins and opens one hat, leaving two of the three locked.
        Play("click UnlockRandomButton");
        Assert.Equal(0, Coins);
        Assert.Equal(2, new[] { "hat_red", "hat_gold", "hat_crown" }.Count(id => ItemButton(id).lockedMark.activeSelf));
        M.UpdateCurrency(200, 0);
        Play("click Badges", "click UnlockRandomButton");
        // With another 200 coins a random badge unlock leaves two of the four badges locked.
        Assert.Equal(2, Locks().Count(l => l));
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void NewerLocalAdsConfigIsKeptAndNoVideoToasts()
    {
        // A local config with version 99 outranks the server's version 2, so it is passed to the
        // ads init unchanged; its empty network list gives no videos.
        PlayerPrefs.SetString("PLAYER_PREF_ADS_CONFIG_KEY", "{\"version\":99,\"adsDatas\":[]}");
        StartGame();
        Assert.Contains("[device] initAds({\"version\":99,\"adsDatas\":[]})", TakeOutput());
        Play("click AgreeButton", "click ShopButton");
        Assert.Null(Obj("ShopVideoButton"));
        Assert.Contains(Toast("No video right now, please try again later."), Out("click ShopBackButton", "click NoAdsButton", "click NoAdsConfirmButton"));
        Play("click SpinWheelButton");
        Assert.Contains(Toast("No video right now, please try again later."), Out("click SpinVideoButton"));
    }

    [Fact]
    public void DailyRewardLastDayGivesLockedShopItemElseItsCurrency()
    {
        Begin();
        var log = Save.GetPlayerLog();
        // With six claims made, the seventh gives the locked hat_red instead of coins, records it
        // in the save history and counts 7.
        log.claimTimes = 6;
        Play("click DailyRewardButton", "click ClaimButton", "wait 3");
        Assert.Equal(("hat_red", "+1", 0), (Spr("RewardIcon"), Txt("RewardCount"), Coins));
        Assert.Equal("hat_red", Assert.Single(SavedFile().GetPlayerLog().ultraRewardClaimHistories).shopItemId);
        Assert.True(Save.GetItemSave("hat_red").unlocked);
        Assert.Equal(7, log.claimTimes);
        Play("click RewardCloseButton", "click DailyRewardCloseButton");
        (log.claimTimes, log.claimDate) = (13, "");
        M.gameSettings.dailyRewardSetting.ultraRewardFromShopItems = false;
        Play("click DailyRewardButton", "click ClaimButton", "wait 3");
        Assert.Equal(("+500", 500), (Txt("RewardCount"), Coins));
    }

    [Fact]
    public void SpinPicksSlotByWeight()
    {
        Begin();
        M.UpdateCurrency(3, 1);
        Play("click SpinWheelButton");
        // Draws 29 and 30 fall on either side of the first two slots' boundary and 99 on the last;
        // three tickets spent and one won leave 1.
        foreach (var (r, icon, count) in new[] { (29, "coin", "+50"), (30, "ticket", "+1"), (99, "hat_red", "+1") })
        {
            RandomGives(r, 100);
            Play("click SpinButton", "wait 9");
            Assert.Equal((icon, count), (Spr("RewardIcon"), Txt("RewardCount")));
            Play("click RewardCloseButton");
        }
        Assert.Equal((50, 1), (Coins, M.GetCurrency(1)));
        Assert.True(Save.GetItemSave("hat_red").unlocked);
        // Once hat_red is unlocked, the last slot offers hat_gold.
        Assert.Equal("hat_gold", Spr("Slot8"));
    }

    [Fact]
    public void AdsGoToNetworkByWeightSkippingOneWithoutIdsAndClicksReachCaller()
    {
        // Alpha has weight 60 and beta 40 for both ad types, but alpha's banner has no ids.
        PlayerPrefs.SetString("PLAYER_PREF_ADS_CONFIG_KEY", "{\"version\":99,\"adsDatas\":[{\"key\":\"alpha\",\"bannerAds\":{\"weight\":60,\"adsIds\":[]}," +
            "\"interstitialAds\":{\"weight\":60,\"adsIds\":[\"a\"]}},{\"key\":\"beta\",\"bannerAds\":{\"weight\":40,\"adsIds\":[\"b\"]},\"interstitialAds\":{\"weight\":40,\"adsIds\":[\"b\"]}}]}");
        Begin("click StartButton", "click TutorialDoneButton");
        // Of 100, draw 59 still falls in alpha's 60 and draw 60 moves to beta.
        RandomGives(59, 100);
        Assert.Contains("[device] showInterstitialAd(alpha, 0)", Out("click InterstitialButton"));
        RandomGives(60, 100);
        Assert.Contains("[device] showInterstitialAd(beta, 0)", Out("click InterstitialButton"));
        // Alpha's banner is skipped, leaving only beta's weight of 40, so a draw of 0 of 40 picks
        // beta.
        RandomGives(0, 40);
        Assert.Contains("[device] showBannerAd(beta, 0)", Out("click BannerButton"));
        bool? clicked = null;
        DALDANOManager.adsManager.ShowInterstitialAd(c => clicked = c);
        // A click reported by the device reaches the caller's callback as true after a frame.
        DALDANOManager.adsManager.OnInterstitialAdClicked("");
        Engine.Run(0.1f);
        Assert.True(clicked);
    }

    [Fact]
    public void AdsWithNoNetworkPickedAnswerTheCaller()
    {
        var zero = "{\"weight\":0,\"adsIds\":[\"a\"]}";
        PlayerPrefs.SetString("PLAYER_PREF_ADS_CONFIG_KEY", "{\"version\":99,\"adsDatas\":[{\"key\":\"alpha\",\"interstitialAds\":" + zero +
            ",\"rewardedVideoAds\":" + zero + "}]}");
        // Every network has weight 0, so both requests answer false at once, with no frames run in
        // between.
        Begin();
        var answers = new List<bool>();
        DALDANOManager.adsManager.ShowInterstitialAd(answers.Add);
        DALDANOManager.adsManager.ShowRewardedVideoAd(answers.Add);
        Assert.Equal(new[] { false, false }, answers);
    }

    [Fact]
    public void NoAdsFromAnIapProductPref()
    {
        Begin();
        // A stored pref for this product counts as removed ads: the button toasts, and a win
        // prints no AdReady.
        Save.GetUserPref("package1").value = 1;
        string o = Out("click NoAdsButton");
        Assert.Contains(Toast("Ads are already removed."), o);
        Assert.Null(Obj("RemoveAdsScreen(Clone)"));
        Assert.DoesNotContain("AdReady", Out("click StartButton", "click TutorialDoneButton", "click WinButton"));
    }

    [Fact]
    public void LocalizationFollowsLanguageAndFallsBackToKey()
    {
        string lang = Environment.GetEnvironmentVariable("LANG");
        // The language comes from LANG, restored in finally so later tests are not affected.
        Environment.SetEnvironmentVariable("LANG", "zh_CN.UTF-8");
        try
        {
            Begin("click SpreadAppButton");
            // Chinese gives the localized level label and the zh cover, while a missing key
            // returns the key itself.
            Assert.Equal(("第1-1关", "spread_cover_zh"), (Txt("LevelLabel"), Spr("SpreadCoverImage")));
            Assert.Equal("NO_SUCH_KEY", DALDANOManager.localizationManager.GetLocalizedValue("NO_SUCH_KEY"));
            Play("click LevelsButton");
            // Category names in the list stay in English.
            Assert.Equal(new[] { "Classic", "Extreme" }, Texts("CategoryList"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", lang);
        }
    }

    [Fact]
    public void SpreadConfigComesFromCacheAndPreloadRestoresImages()
    {
        Begin("click SpreadAppButton", "click SpreadCoverButton", "click SpreadButton", "click SpreadButton");
        // Opening the spread view twice still leaves one view.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<TeltaNix.Spread.SpreadViewController>());
        Play("click SpreadCloseButton", "click SpreadButton");
        Assert.NotNull(Obj("SpreadViewScreen(Clone)"));
        Restart();
        string cover = Path.Combine(saveFolder, "cover_zh.png");
        // After a restart the deleted zh cover is downloaded again, and the cached app name
        // appears in the logged event.
        File.Delete(cover);
        string o = Out("click AgreeButton", "click SpreadAppButton");
        Assert.Contains("\"value\":\"Tower Stack\"", o);
        Assert.True(File.Exists(cover));
    }
}
