/*
 * Rule tests for when the camera turns, when a box counts as fallen, one end per level, and how
 * saved and next level numbers wrap.
 */
using UnityEngine;
using Xunit;

public class RuleTests : JengaTest
{
    [Fact]
    public void CameraTurnsOnlyFromSkyOrCameraMovingLayer()
    {
        EnterGame();
        // A drag starting on Block1 neither turns the camera nor moves that block; only the third
        // drag, starting lower at y 592, turns it 60°.
        Play("drag 540 796 840 796");
        Assert.Equal(0f, Yaw(), 1);
        Near(new Vector3(0, 1, 0), Pos("Block1"));
        Play("drag 540 986 640 986");
        Assert.Equal(0f, Yaw(), 1);
        Play("drag 540 592 840 592");
        Assert.Equal(60f, Yaw(), 1);
    }

    [Fact]
    public void BlockFallsWhenNothingIsRightBelowIt()
    {
        var ends = new int[2];
        // The base spans x −2 to 2, so Box0 at 1.9 is over it; moved to x 5 on layer 10 it ends
        // nothing until it is put back on layer 8, which wins.
        Level(ends, (new Vector3(1.9f, 1, 0), 8), (new Vector3(-1, 1, 0), 9), (new Vector3(-1, 2, 0), 8));
        var w1 = Find("Box0");
        Find("Box2").transform.position = new Vector3(-5, 2, 0);
        Engine.Frame();
        w1.layer = 10;
        w1.transform.position = new Vector3(5, 1, 0);
        Engine.Frame();
        Assert.Equal(new[] { 0, 0 }, ends);
        w1.layer = 8;
        Engine.Frame();
        Assert.Equal(new[] { 1, 0 }, ends);

        ends = new int[2];
        Level(ends, (new Vector3(1.9f, 1, 0), 9), (new Vector3(5, 1, 0), 11), (new Vector3(-1, 1, 0), 8));
        Assert.Equal(new[] { 0, 0 }, ends);
        // At x 2.1 the layer 9 box is just past the base edge at 2, which gives a defeat.
        Find("Box0").transform.position = new Vector3(2.1f, 1, 0);
        Engine.Frame();
        Assert.Equal(new[] { 0, 1 }, ends);
    }

    [Fact]
    public void LevelEndsOnceWithOneWinOrOneDefeat()
    {
        var ends = new int[2];
        Level(ends, (new Vector3(-1, 1, 0), 8), (new Vector3(1, 1, 0), 9));
        Find("Box0").transform.position = new Vector3(-5, 1, 0);
        Engine.Frame();
        Find("Box1").transform.position = new Vector3(5, 1, 0);
        // Half a second of frames after the second box leaves still counts only the first end.
        Engine.Run(0.5f);
        Assert.Equal(new[] { 1, 0 }, ends);

        ends = new int[2];
        Level(ends, (new Vector3(-1, 1, 0), 8), (new Vector3(1, 1, 0), 9));
        Find("Box1").transform.position = new Vector3(5, 1, 0);
        Engine.Frame();
        Find("Box0").transform.position = new Vector3(-5, 1, 0);
        Engine.Run(0.5f);
        Assert.Equal(new[] { 0, 1 }, ends);
    }

    [Fact]
    public void SavedLevelClampsToOneAndNextLevelWrapsAtEleven()
    {
        EnterGame();
        // Saved 0 and 11 both load level 1 and 10 loads Game10; from 11 the next level wraps to 1,
        // which is saved.
        foreach (var (saved, scene) in new[] { (0, "Game (1)"), (11, "Game (1)"), (10, "Game10 (10)") })
        {
            PlayerPrefs.SetInt("levelNumber", saved);
            Play("load Loader");
            Assert.Contains("[scene] loaded " + scene, TakeOutput());
        }
        Play("click NextLevelButton");
        Assert.Contains("[scene] loaded Game11 (11)", TakeOutput());
        Play("click NextLevelButton");
        Assert.Contains("[scene] loaded Game (1)", TakeOutput());
        Assert.Equal(1, PlayerPrefs.GetInt("levelNumber"));
    }
}
