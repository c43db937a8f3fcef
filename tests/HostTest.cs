/*
 * Runs the whole game through its console host: one test drives the opening clicks and checks that
 * the Game scene loads with Tower1, and the other backdates the saved login date between two host
 * runs and checks the login count the second run saves.
 */
using System;
using System.IO;
using TeltaNix.GameSave;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HostTest : GameTest
{
    [Fact]
    public void FirstSceneLoadsAndPlayStartsOnTheFirstTower()
    {
        StartGame();
        Assert.Contains("[scene] loaded Main (0)", TakeOutput());
        Play("click AgreeButton", "click StartButton", "click TutorialDoneButton");
        Assert.Contains("[scene] loaded Game (1)", TakeOutput());
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Tower1(Clone)"));
    }

    // A new day's login is saved by nothing but GameSaveManager.OnDestroy, which the engine's quit reaches.
    [Fact]
    public void EndOfInputQuitsTheEngineAndTheSaveKeepsANewDaysLogin()
    {
        Host("click AgreeButton\n");
        Engine.Reset();
        var saver = new EncryptedJsonSaver();
        var save = new GameSave();
        saver.Load(save);
        save.GetPlayerLog().logDate = "yesterday";
        saver.Save(save);
        Host("");
        save = new GameSave();
        saver.Load(save);
        Assert.Equal(2, save.GetPlayerLog().logTimes);
    }

    void Host(string commands)
    {
        var input = Console.In;
        Console.SetIn(new StringReader(commands));
        // Program.Main takes the save folder as its only argument; Console.In is put back even if
        // it throws, so later tests read the real input again.
        try { Program.Main(new[] { saveFolder }); }
        finally { Console.SetIn(input); }
    }
}
