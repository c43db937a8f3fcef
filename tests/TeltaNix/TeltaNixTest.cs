/*
 * Adds game-specific shortcuts to GameTest: lookups of the main and save managers, scene objects
 * and their texts or sprites, plus runners that start past the privacy prompt, restart, capture a
 * single step's output, dismiss a rewarded video and pin the next random draw.
 */
using System.Linq;
using TeltaNix.GameSave;
using TeltaNix.Manager;
using TeltaNix.Shop;
using UnityEngine;
using UnityEngine.UI;

public abstract class TeltaNixTest : GameTest
{
    protected static DALDANOManager M => DALDANOManager.instance;
    protected static GameSaveManager Save => DALDANOManager.gameSaveManager;
    protected static GameObject Obj(string name) => GameObject.Find(name);
    protected static string Txt(string name) => Obj(name).GetComponentInChildren<Text>().text;
    protected static string Spr(string name) => Obj(name).GetComponentInChildren<Image>().sprite?.name;
    protected static string[] Texts(string root) => Obj(root).GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
    protected static float Pref(string key) => Save.GetUserPref(key).value;
    protected static int Coins => M.GetCurrency(0);
    protected static ItemController ItemButton(string id) => Object.FindObjectsOfType<ItemController>().Single(c => c.item.id == id);
    protected static string Toast(string text) => "[device] showToast(" + text + ")";

    protected void Begin(params string[] commands)
    {
        StartGame();
        Play("click AgreeButton");
        Play(commands);
        // Discards startup output so callers see only what follows.
        TakeOutput();
    }

    protected void Restart()
    {
        // The save folder stays in place until Dispose, so the restarted game reads back what was
        // saved.
        Engine.Reset();
        StartGame();
        TakeOutput();
    }

    protected string Out(params string[] commands)
    {
        TakeOutput();
        Play(commands);
        return TakeOutput();
    }

    // A tap whose rewarded video the player closes before it rewards.
    protected string ClickDismissingVideo(string button)
    {
        TakeOutput();
        Program.Play("click " + button);
        string o = TakeOutput();
        // Runs up to 50 frames until the video is shown, so the dismiss reaches a shown video.
        for (int i = 0; i < 50 && !o.Contains("showRewardedVideoAd"); i++)
        {
            Engine.Frame();
            o += TakeOutput();
        }
        DALDANOManager.adsManager.OnRewardedVideoAdDismissed("");
        Engine.Run(0.6f);
        return o + TakeOutput();
    }

    // The next Random.Range(0, max) gives r.
    protected static void RandomGives(int r, int max)
    {
        // Tries seeds from 0 upward until one yields r, then reseeds so that draw is still unused;
        // r must lie from 0 to max - 1 for any seed to match.
        for (int s = 0; ; s++)
        {
            Random.InitState(s);
            if (Random.Range(0, max) != r) continue;
            Random.InitState(s);
            return;
        }
    }

    protected static GameSave SavedFile()
    {
        var save = new GameSave();
        // Reads the encrypted file from disk into a fresh object, so tests check what was written
        // rather than the memory state.
        new EncryptedJsonSaver().Load(save);
        return save;
    }
}
