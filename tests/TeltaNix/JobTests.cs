/*
 * Drives the game end to end as a player would, through typed clicks, scene loads and waits, then
 * checks scene objects, label texts, the encrypted save, player prefs and the lines the engine and
 * device print. Each test starts through the TeltaNixTest helpers: Begin or StartGame brings up
 * the first scene, Play and Out run commands plus frames, and TakeOutput empties the captured
 * output so an assertion only sees what its own commands printed. Tests that hook static events or
 * change process state undo it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeltaNix.Audio;
using TeltaNix.GameSave;
using TeltaNix.Manager;
using TeltaNix.Network;
using TeltaNix.Shop;
using TeltaNix.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TeltaNixJobTests : TeltaNixTest
{
    /// <summary>
    /// Starts the first level past its tutorial; since Begin has already agreed to the privacy
    /// prompt, this ends in the Game scene with Tower1 built.
    /// </summary>
    void EnterGame() => Begin("click StartButton", "click TutorialDoneButton");

    [Fact]
    public void StartJoinsManagersLoadsSaveAndAsksPrivacy()
    {
        StartGame();
        // StartGame is used instead of Begin so the ads init line printed during startup is still
        // in the captured output.
        Assert.Contains("[device] initAds({\"version\":2", TakeOutput());
        Component[] managers = { Save, DALDANOManager.localizationManager, DALDANOManager.webRequest, DALDANOManager.analyticsManager,
            DALDANOManager.adsManager, DALDANOManager.shopManager, DALDANOManager.spreadManager, AudioPlayer.instance };
        // Every listed manager must live on the one object of the main manager, the save manager
        // and audio player included.
        Assert.All(managers, c => Assert.Same(M.gameObject, c.gameObject));
        Assert.Equal("Level 1-1", Txt("LevelLabel"));
        Assert.NotNull(Obj("PrivacyPanel"));
        Assert.Contains("[app] quit", Out("click QuitButton"));
        Play("click AgreeButton");
        Assert.Null(Obj("PrivacyPanel"));
        // Completing level 1-1 and restarting shows the saved progress: the label moves to 1-2 and
        // the earlier agreement keeps the privacy panel hidden.
        M.CompleteLevel();
        Restart();
        Assert.Null(Obj("PrivacyPanel"));
        Assert.Equal("Level 1-2", Txt("LevelLabel"));
    }

    [Fact]
    public void StartOrChosenLevelLoadsGameAfterFirstTutorial()
    {
        // Begin with no commands stops on the main screen, so the next click's output holds the
        // whole start sequence.
        Begin();
        string o = Out("click StartButton");
        Assert.Contains("[device] missionBegin(level-0-0)", o);
        Assert.Contains("[scene] loaded Game (1)", o);
        // On a first start the tutorial screen opens and the tower is not built until the tutorial
        // is closed.
        Assert.NotNull(Obj("TutorialScreen(Clone)"));
        Assert.Null(Obj("Tower1(Clone)"));
        Play("click TutorialDoneButton");
        Assert.NotNull(Obj("Tower1(Clone)"));
        // The Extreme category's second level button begins level-1-1, and since the tutorial was
        // already shown the tower appears at once.
        o = Out("load Main", "click LevelsButton", "click Extreme", "click LevelButton2");
        Assert.Contains("[device] missionBegin(level-1-1)", o);
        Assert.Contains("[scene] loaded Game (1)", o);
        Assert.NotNull(Obj("Tower3(Clone)"));
        Assert.Null(Obj("TutorialScreen(Clone)"));
    }

    [Fact]
    public void TutorialStepsRecordShownAndReopenFromSettings()
    {
        Begin("click StartButton");
        // Single throws unless exactly one step object exists, so each check also proves the other
        // steps are hidden.
        string Step() => new[] { "TutorialStep1", "TutorialStep2", "TutorialStep3" }.Single(s => Obj(s) != null);
        // Prev on step 1 stays on step 1 and three Next clicks stop at step 3, so the steps clamp
        // at both ends.
        Play("click TutorialPrevButton");
        Assert.Equal("TutorialStep1", Step());
        Play("click TutorialNextButton", "click TutorialNextButton", "click TutorialNextButton");
        Assert.Equal("TutorialStep3", Step());
        Play("click TutorialPrevButton");
        Assert.Equal("TutorialStep2", Step());
        // Reaching the last step does not set the shown flag; only the Done button does.
        Assert.False(M.hasTutorialShown);
        Play("click TutorialDoneButton");
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.PREF_KEY_TUTORIAL_SHOWN));
        Assert.NotNull(Obj("Tower1(Clone)"));
        Assert.Null(Obj("TutorialScreen(Clone)"));
        Play("load Main", "click SettingsButton", "click TutorialButton");
        Assert.Equal("TutorialStep1", Step());
    }

    [Fact]
    public void WinRecordsLevelAfterAdAndLoseReportsFail()
    {
        int completed = 0;
        string failed = null;
        // Counters fed by the static game events; the handlers are removed in finally so a failing
        // assertion still unsubscribes them.
        Action onComplete = () => completed++;
        Action<string> onFail = r => failed = r;
        GameEvent.LevelComplete += onComplete;
        GameEvent.LevelFail += onFail;
        try
        {
            EnterGame();
            string o = Out("click WinButton");
            // IndexOf gives -1 when a line is missing, so InRange from 0 to the complete line's
            // index proves the native ad is printed and comes before the mission complete line.
            Assert.InRange(o.IndexOf("[device] showNativeAd("), 0, o.IndexOf("[device] missionComplete(level-0-0)"));
            // One win stores 1 in the level's saved pref and takes progress, stars and the
            // complete count to 1 each.
            Assert.Equal((1f, 1, 1, 1), (SavedFile().GetUserPref("level-0-0", 0).value, M.progress, M.stars, completed));
            o = Out("click LoseButton");
            Assert.Contains("[device] showNativeAd(", o);
            Assert.Contains("[device] missionFail(level-0-0, )", o);
            // The fail reason is empty both in the device line and in the event argument.
            Assert.Equal("", failed);
            // With the ads manager cleared a win still completes, so the count reaches 2 and the
            // main label moves to level 1-2.
            DALDANOManager.adsManager = null;
            Play("click WinButton", "load Main");
            Assert.Equal((2, "Level 1-2"), (completed, Txt("LevelLabel")));
        }
        finally
        {
            GameEvent.LevelComplete -= onComplete;
            GameEvent.LevelFail -= onFail;
        }
    }

    [Fact]
    public void RestartReloadsAndForwardAsksBeforeLockedLevel()
    {
        EnterGame();
        // Restart reloads the Game scene on the same level.
        Assert.Contains("[scene] loaded Game (1)", Out("click RestartLevelButton"));
        Assert.NotNull(Obj("Tower1(Clone)"));
        Play("click ForwardLevelButton");
        Assert.NotNull(Obj("Tower2(Clone)"));
        // Forward from level 1 asks first; cancelling closes the screen with no scene load and
        // keeps level 1.
        string o = Out("click ForwardLevelButton", "click UnlockCancelButton");
        Assert.DoesNotContain("[scene]", o);
        Assert.Null(Obj("UnlockLevelScreen(Clone)"));
        Assert.Equal(1, M.level);
        // Confirming loads the next level with Tower3 and leaves the category-0 pref at 4.
        o = Out("click ForwardLevelButton", "click UnlockConfirmButton");
        Assert.Contains("[scene] loaded Game (1)", o);
        Assert.NotNull(Obj("Tower3(Clone)"));
        Assert.Equal(4, Pref("category-0"));
    }

    [Fact]
    public void CurrencyIsSavedAndShown()
    {
        Begin();
        // The ticket marker is hidden at 0 tickets, shown at 2 and hidden again once they are
        // spent.
        Assert.Null(Obj("TicketMarker"));
        // Index 0 feeds the coin label and index 1 the ticket label; each wait lets the labels
        // refresh.
        M.UpdateCurrency(120, 0);
        M.UpdateCurrency(2, 1);
        Play("wait 0.2");
        Assert.Equal(("120", "2"), (Txt("CoinLabel"), Txt("TicketLabel")));
        Assert.NotNull(Obj("TicketMarker"));
        M.ConsumeCurrency(20, 0);
        M.ConsumeCurrency(2, 1);
        Play("wait 0.2");
        Assert.Equal(("100", "0"), (Txt("CoinLabel"), Txt("TicketLabel")));
        Assert.Null(Obj("TicketMarker"));
        // The save holds 120 - 20 = 100 coins, and two more adds give 100 + 5 + 7 = 112.
        Assert.Equal(100, SavedFile().GetUserPref("currency-0", 0).value);
        M.UpdateCurrency(5, 0);
        M.UpdateCurrency(7, 0);
        Play("wait 0.2");
        Assert.Equal("112", Txt("CoinLabel"));
    }

    [Fact]
    public void ShopListsPreviewsBuysActivatesAndUpgrades()
    {
        Begin();
        // With 300 coins, unlocking hat_red for 100 leaves 200, shown in both the coin value and
        // the shop label.
        M.UpdateCurrency(300, 0);
        Play("click ShopButton", "click hat_red");
        Assert.Equal(new[] { "hat_basic", "hat_red", "hat_gold", "hat_crown" }, Items());
        Assert.Equal(("Unlock", "100"), (Txt("PreviewButtonText"), Txt("CostText")));
        Assert.Contains("[audio] play unlock pitch 1", Out("click PreviewButton"));
        Assert.Equal((200, "200"), (Coins, Txt("ShopCoinLabel")));
        // A second press on an unlocked item activates it and puts its model under PlayerRoot.
        Play("click PreviewButton");
        Assert.True(ItemButton("hat_red").activeMark.activeSelf);
        Assert.Equal("hat_red_model(Clone)", Obj("PlayerRoot").transform.GetChild(0).name);
        Assert.Contains("[audio] play upgrade pitch 1", Out("click Powers", "click power_blast", "click PreviewButton"));
        // Upgrading power_blast from 200 coins leaves 139, so that upgrade costs 61, and its level
        // label reads Lv.2.
        Assert.Equal((139, "Lv.2"), (Coins, ItemButton("power_blast").levelLabel.text));
        Play("click ShopBackButton", "click ShopButton");
        // After leaving and reopening the shop exactly one category shows as selected.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<CategoryController>(), c => c.selectMark.activeSelf);
    }

    /// <summary>
    /// Names of the item buttons under ShopItems, in hierarchy order.
    /// </summary>
    static string[] Items() => Obj("ShopItems").GetComponentsInChildren<ItemController>().Select(c => c.nameLabel.text).ToArray();

    [Fact]
    public void DailyRewardOncePerDay()
    {
        Begin();
        Assert.NotNull(Obj("DailyRewardMarker"));
        Play("click DailyRewardButton");
        // Seven day entries are listed, and the seventh shows the hat_red icon.
        Assert.Equal(new[] { "100", "1", "150", "2", "200", "3", "1" }, Texts("Days"));
        Assert.Equal("hat_red", Obj("Days").transform.GetChild(6).GetComponentInChildren<Image>().sprite.name);
        // The wait lets the reward screen finish before its count and the coin label are read.
        Play("click ClaimButton", "wait 3");
        Assert.Equal(("+100", 100, "100"), (Txt("RewardCount"), Coins, Txt("CoinLabel")));
        Assert.Null(Obj("DailyRewardMarker"));
        // A second claim the same day opens no reward screen, keeps 100 coins and leaves one claim
        // in the player log.
        Play("click RewardCloseButton", "click ClaimButton");
        Assert.Null(Obj("RewardScreen(Clone)"));
        Assert.Equal(100, Coins);
        Assert.Equal(1, SavedFile().GetPlayerLog().claimTimes);
        Play("click DailyRewardCloseButton");
        Assert.Null(Obj("DailyRewardScreen(Clone)"));
    }

    [Fact]
    public void TicketSpinAddsRewardElseVideoButton()
    {
        Begin();
        M.UpdateCurrency(1, 1);
        Play("click SpinWheelButton");
        // Eight slot texts are shown, and while a ticket is held the video button is hidden.
        Assert.Equal(new[] { "50", "1", "100", "20", "2", "200", "500", "1" }, Texts("Wheel"));
        Assert.Equal("hat_red", Spr("Slot8"));
        Assert.Null(Obj("SpinVideoButton"));
        // Pins the next draw to 0 of 100, which lands on the first slot of 50 coins.
        RandomGives(0, 100);
        Play("click SpinButton", "wait 9");
        // The spin uses the only ticket, so the spin button is replaced by the video button.
        Assert.Equal(("+50", 50, 0), (Txt("RewardCount"), Coins, M.GetCurrency(1)));
        Assert.Null(Obj("SpinButton"));
        Assert.NotNull(Obj("SpinVideoButton"));
    }

    [Fact]
    public void RemoveAdsVideoGivesFifteenMinutesShownByTimer()
    {
        Begin("click NoAdsButton");
        // A dismissed video only toasts and leaves the no-ads timer hidden at alpha 0.
        Assert.Contains(Toast("Watch the whole video to get the reward."), ClickDismissingVideo("NoAdsConfirmButton"));
        Assert.Equal(0f, Obj("NoAdsTimer").GetComponent<CanvasGroup>().alpha);
        string o = Out("click NoAdsButton", "click NoAdsConfirmButton");
        Assert.Contains("[device] showRewardedVideoAd(", o);
        // A fully watched video starts the timer at 14:59, and 60 seconds later it reads 13:59.
        Assert.Equal("14:59", Txt("NoAdsTimerText"));
        Assert.Equal(1f, Obj("NoAdsTimer").GetComponent<CanvasGroup>().alpha);
        Play("wait 60");
        Assert.Equal("13:59", Txt("NoAdsTimerText"));
        o = Out("click StartButton", "click TutorialDoneButton", "click WinButton");
        // While the timer runs a win prints no AdReady line but still completes the mission.
        Assert.DoesNotContain("AdReady", o);
        Assert.Contains("missionComplete", o);
        // With noAds set the button only toasts and opens no screen.
        Save.noAds = true;
        o = Out("load Main", "click NoAdsButton");
        Assert.Contains(Toast("Ads are already removed."), o);
        Assert.Null(Obj("RemoveAdsScreen(Clone)"));
    }

    [Fact]
    public void RewardVideoButtonRewardsOrToasts()
    {
        Begin("click SpinWheelButton");
        // Index 1 on the spin video button changes which slot its event reports, and the dismissed
        // run logs success false with no spin sound.
        Obj("SpinVideoButton").GetComponent<TeltaNix.UI.RewardVideoButton>().index = 1;
        string o = ClickDismissingVideo("SpinVideoButton");
        Assert.DoesNotContain("AdReady(alpha, 0)", o);
        Assert.Contains(Toast("Watch the whole video to get the reward."), o);
        Assert.Contains("\"value\":\"false\"", o);
        Assert.DoesNotContain("[audio] play spin", o);
        o = Out("click SpinVideoButton", "wait 9");
        // A full watch logs success true for this button and opens the reward screen.
        Assert.Contains("\"value\":\"SpinVideoButton\"},{\"key\":\"success\",\"value\":\"true\"}", o);
        Assert.NotNull(Obj("RewardScreen(Clone)"));
    }

    [Fact]
    public void AdsConfigUpdatedAndEachAdReachesDevice()
    {
        StartGame();
        Assert.Contains("[device] initAds({\"version\":2,", TakeOutput());
        // The version 2 config fetched from the stub server is stored in player prefs.
        Assert.Contains("\"version\": 2", PlayerPrefs.GetString("PLAYER_PREF_ADS_CONFIG_KEY"));
        Play("click AgreeButton", "click StartButton", "click TutorialDoneButton");
        string o = Out("click BannerButton", "click BannerButton", "click HideBannerButton", "click InterstitialButton",
            "click VideoButton", "click NativeButton", "click HideNativeButton");
        // Two banner clicks print only one show line.
        Assert.Single(o.Split('\n'), l => l.StartsWith("[device] showBannerAd("));
        foreach (string ad in new[] { "Banner", "Interstitial", "RewardedVideo" })
            Assert.Contains("customEvent(adsShow, {\"eventData\":[{\"key\":\"adType\",\"value\":\"" + ad + "\"}]})", o);
        foreach (string call in new[] { "hideBannerAd()", "showInterstitialAd(", "showRewardedVideoAd(", "showNativeAd(", "hideNativeAd(0)" })
            Assert.Contains("[device] " + call, o);
        var answers = new List<bool>();
        // Each call answers once; the short runs between let each ad finish, giving false for the
        // interstitial and true for the rewarded video.
        DALDANOManager.adsManager.ShowInterstitialAd(answers.Add);
        Engine.Run(0.1f);
        DALDANOManager.adsManager.ShowRewardedVideoAd(answers.Add);
        Engine.Run(0.1f);
        Assert.Equal(new[] { false, true }, answers);
    }

    [Fact]
    public void SpreadViewOpensMarketWebAndFetchesNextApp()
    {
        Begin();
        Assert.Equal("spread_icon", Spr("SpreadAppIcon"));
        // The wait lets the spread view load its cover before the sprite is read.
        Play("click SpreadButton", "wait 2");
        Assert.Equal("spread_cover_en", Spr("SpreadViewCover"));
        string o = Out("click SpreadNowButton");
        Assert.Contains("[url] http://127.0.0.1:8765/spread/app.html", o);
        // Opening the app link closes the view; the downloaded config and its three images are
        // then cached in prefs and the save folder.
        Assert.Null(Obj("SpreadViewScreen(Clone)"));
        Assert.Contains("Tower Stack", PlayerPrefs.GetString("PREF_KEY_SPREAD_CONFIG"));
        foreach (string f in new[] { "icon.png", "cover_en.png", "cover_zh.png" })
            Assert.True(File.Exists(Path.Combine(saveFolder, f)), f);
    }

    [Fact]
    public void EncryptedSaveRoundTripsItemsPrefsLogAndNoAds()
    {
        Begin();
        Save.GetItemSave("hat_red").unlocked = true;
        Save.GetUserPref("custom").value = 7;
        Save.noAds = true;
        // The save file's text must not hold the item id in readable form.
        Assert.DoesNotContain("hat_red", File.ReadAllText(JsonSaver.GetSaveFilename()));
        Restart();
        // After a restart the item, pref and noAds values come back, the default hat stays active
        // and the first login counts 1.
        Assert.True(Save.GetItemSave("hat_red").unlocked);
        Assert.True(Save.GetItemSave("hat_basic").active);
        Assert.Equal((7f, true, 1), (Pref("custom"), M.noAds, Save.GetPlayerLog().logTimes));
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Save.playerId);
        // A log date that differs from today makes the next start count a second login.
        Save.GetPlayerLog().logDate = "yesterday";
        Restart();
        Assert.Equal(2, Save.GetPlayerLog().logTimes);
    }

    [Fact]
    public void ToastAndRate()
    {
        EnterGame();
        // The toast text passes through to the device line unchanged, non-ASCII characters
        // included.
        Assert.Contains(Toast("这是一个TOAST."), Out("click ToastButton"));
        string o = Out("load Main", "click RateButton");
        Assert.Contains("[audio] play click pitch 1", o);
        Assert.Contains("[url] market://details?id=com.teltanix.jengademolish", o);
    }

    /// <summary>
    /// Collects text and byte reads in the order their callbacks arrive.
    /// </summary>
    class Reads : IFileReadResponse
    {
        public List<object> got = new List<object>();
        public void OnFileRead(string text) => got.Add(text);
        public void OnFileRead(byte[] data) => got.Add(data);
    }

    [Fact]
    public void FileReaderAndWebRequest()
    {
        Begin();
        File.WriteAllText(Path.Combine(saveFolder, "a.txt"), "hello");
        File.WriteAllBytes(Path.Combine(saveFolder, "b.bin"), new byte[] { 1, 2, 3 });
        var reads = new Reads();
        var reader = new GameObject("Reader").AddComponent<FileReader>();
        reader.ReadText(saveFolder, "a.txt", reads);
        reader.ReadText(saveFolder, "missing.txt", reads);
        reader.ReadBytes(saveFolder, "b.bin", reads);
        Engine.Run(0.1f);
        Assert.Equal(new object[] { "hello", new byte[] { 1, 2, 3 } }, reads.got);
        // The missing file logs exactly one error and gives no callback; the error is cleared so
        // Dispose's empty-error check passes.
        Assert.Contains("Cannot find file", Assert.Single(errors));
        errors.Clear();

        string got = null, posted = null;
        bool refused = false;
        DALDANOManager.webRequest.HttpGet("http://127.0.0.1:8765/ads/update.php", "appid=x", h => got = h.text);
        // Nothing listens on port 9, so the refused request's callback receives null.
        DALDANOManager.webRequest.HttpGet("http://127.0.0.1:9/", null, h => refused = h == null);
        DALDANOManager.webRequest.HttpPost("http://127.0.0.1:8765/ads/update.php", new Dictionary<string, string> { { "a", "1" } }, h => posted = h.text);
        Engine.Run(0.1f);
        Assert.Contains("\"version\": 2", got);
        Assert.True(refused);
        Assert.NotNull(posted);
    }
}
