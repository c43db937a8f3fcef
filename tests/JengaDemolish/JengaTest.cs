/*
 * Base for the game tests: it plays the opening buttons into the game, finds objects, compares
 * vectors to within 0.05, reads the main camera's yaw, and builds a fresh level scene whose
 * observer counts wins in ends[0] and defeats in ends[1].
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using JengaDemolish.Core.GamePlay;
using Xunit;

public abstract class JengaTest : GameTest
{
    protected void EnterGame()
    {
        StartGame();
        Play("click AgreeButton", "click StartButton", "click TutorialDoneButton");
        // Throws away the output of getting into the game, so a test's own TakeOutput sees only
        // what it played.
        TakeOutput();
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static Vector3 Pos(string name) { return Find(name).transform.position; }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.05f, "expected " + expected + " but was " + actual);
    }

    protected static float Yaw() { return Camera.main.transform.eulerAngles.y; }

    // A scene of its own: a 4 x 1 x 4 base at the origin, a LevelStateObserver and one unit box per (position, layer).
    protected LevelStateObserver Level(int[] ends, params (Vector3 at, int layer)[] boxes)
    {
        // A new GUID on each call keeps every added scene name unique, so a second Level call in
        // one test builds a scene of its own.
        string scene = "Level" + Guid.NewGuid();
        SceneManager.AddScene(scene, () =>
        {
            new GameObject("Observer").AddComponent<LevelStateObserver>();
            var b = new GameObject("Base");
            b.layer = 11;
            b.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
            int n = 0;
            foreach (var box in boxes)
            {
                var g = new GameObject("Box" + n++);
                g.layer = box.layer;
                g.transform.position = box.at;
                g.AddComponent<BoxCollider>();
            }
        });
        SceneManager.LoadScene(scene);
        var o = LevelStateObserver.GetInstance();
        o.OnWin += () => ends[0]++;
        o.OnDefeat += () => ends[1]++;
        // One frame runs before the observer is handed back, so the scene has been through a frame
        // before the test moves any box.
        Engine.Frame();
        return o;
    }
}
