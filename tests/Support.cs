using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh world: no objects, an empty save folder, the stub server up, and the engine's
// output captured. Errors and exceptions that the engine logs fail the test.
public abstract class GameTest : IDisposable
{
    static bool serverStarted;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected readonly List<string> errors = new List<string>();
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        StartServer();
        Engine.Reset();
        UIManager.isSoundsActive = true;
        UIManager.isSoundsButtonActive = false;
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        Application.logMessageReceived += OnLog;
        Console.SetOut(output);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Application.logMessageReceived -= OnLog;
        Console.SetOut(console);
        Directory.Delete(saveFolder, true);
        Assert.Empty(errors);
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
        {
            errors.Add(condition + "\n" + stackTrace);
        }
    }

    // What the engine and the device printed since the last call.
    protected string TakeOutput()
    {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    // The first scene through the host's own scene code, as a player starts the game.
    protected void StartGame()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(0.6f);
    }

    // One command as a player types it into the host, then the frames the host runs after it.
    protected void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Play(command);
            Engine.Run(0.6f);
        }
    }

    static void StartServer()
    {
        if (serverStarted) return;
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "server", "start.sh"))) dir = Path.GetDirectoryName(dir);
        var p = Process.Start(new ProcessStartInfo("bash", Path.Combine(dir, "stubs", "server", "start.sh")) { RedirectStandardOutput = true });
        string pid = p.StandardOutput.ReadToEnd().Trim();
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
        serverStarted = true;
        if (pid.Length > 0) AppDomain.CurrentDomain.ProcessExit += (s, e) => Process.GetProcessById(int.Parse(pid)).Kill();
    }
}
