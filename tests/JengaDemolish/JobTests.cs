/*
 * Scenario tests that play the game through scripted drags, clicks, keys and waits, then check the
 * camera's yaw and position, block layers and outlines, win and defeat logs and panels, switching
 * of UI layers, the saved level number, the sound toggle, screenshots and timed removal.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using JengaDemolish.Core.GamePlay;
using JengaDemolish.Core.UserInput;
using JengaDemolish.Core.UserInterface;
using Xunit;

public class JobTests : JengaTest
{
    [Fact]
    public void SkyDragTurnsCameraAboutItsPoint()
    {
        EnterGame();
        Play("drag 100 1700 400 1700");
        Assert.Equal(60f, Yaw(), 1);
        // The expected point sits 13 from the vertical axis through the origin at height 7: 13 ×
        // sin 60° ≈ 11.26 and 13 × cos 60° = 6.5, so the 300-pixel drag from x 100 to 400 gives a
        // 60° turn.
        Near(new Vector3(-11.26f, 7, -6.5f), Camera.main.transform.position);
    }

    [Fact]
    public void DragMovesWhiteBlockOnPlaneOnMovingLayerWithOutline()
    {
        EnterGame();
        var block = Find("WhiteBlock2");
        var outline = block.GetComponent<Outlines>();
        int layer = -1;
        bool outlined = false;
        // Records the block's layer and outline state while the touch moves, so layer 10 with an
        // outline during the drag can be checked against layer 8 without one afterwards.
        OneTouchObserver.GetInstance().OnTouchMove += t => (layer, outlined) = (block.layer, outline.enabled);
        Play("drag 540 986 640 986");
        Assert.Equal(10, layer);
        Assert.True(outlined);
        Assert.Equal(8, block.layer);
        Assert.False(outline.enabled);
        Near(new Vector3(0.92f, 2, 0), block.transform.position);
    }

    [Fact]
    public void WinAndDefeatChainsEndInGameWinAndGameLose()
    {
        EnterGame();
        // A long drag of the white block to x 60 is expected to win level one.
        Play("drag 540 986 60 986");
        string won = TakeOutput();
        Assert.Contains("[log] " + new string('a', 31), won);
        Assert.Contains("[device] missionComplete(level-0-0)", won);
        Assert.Equal("GameCanvas", Find("WonPanel(Clone)").transform.parent.name);
        Assert.False(UIManager.isShowCompleteLevelUI);
        // After the win, the same sky drag that turns the camera 60° in the first test leaves the
        // yaw at 0.
        Play("drag 100 1700 400 1700");
        Assert.Equal(0f, Yaw(), 1);

        Play("click ForwardLevelButton");
        Assert.NotNull(Find("Tower2(Clone)"));
        Play("drag 599 875 1000 875");
        string lost = TakeOutput();
        Assert.Contains("[log] " + new string('b', 33), lost);
        Assert.Contains("[device] missionFail(level-0-1", lost);
        Assert.DoesNotContain("missionComplete", lost);
        Assert.NotNull(Find("DefeatPanel(Clone)"));
        Assert.Null(Find("WonPanel(Clone)"));
    }

    [Fact]
    public void DispatcherEnablesLayersFromResources()
    {
        EnterGame();
        var ui = UserInterfaceDispatcher.GetInstance();
        ui.EnableLayer<DefeatLayerDefinition>();
        Assert.Equal("GameCanvas", Find("DefeatPanel(Clone)").transform.parent.name);
        ui.DisableLayer<DefeatLayerDefinition>();
        ui.EnableLayer<WonLayerDefinition>();
        // One frame passes before checking that the disabled defeat panel has gone.
        Play("wait 0");
        Assert.Null(Find("DefeatPanel(Clone)"));
        ui.DisableUserInterface();
        Assert.Null(Find("GameCanvas"));
        Assert.Null(Find("EventSystem"));
        ui.EnableUserInterface();
        Play("wait 0");
        Assert.NotNull(Find("EventSystem"));
        Assert.NotNull(Find("NextLevelButton"));
        // Turning the interface back on restores the event system and buttons, but not the won
        // layer that was on before.
        Assert.Null(Find("WonPanel(Clone)"));
    }

    [Fact]
    public void UIManagerButtonsAndLoadCurrentLevel()
    {
        EnterGame();
        Play("click ReplayButton", "click NextLevelButton");
        string o = TakeOutput();
        Assert.DoesNotContain("Main (0)", o);
        Assert.Contains("[scene] loaded Game (1)", o);
        Assert.Contains("[scene] loaded Game2 (2)", o);
        // Spaces are stripped because the prefs file is written indented, with a space after each
        // colon.
        Assert.Contains("\"levelNumber\":2", File.ReadAllText(Path.Combine(saveFolder, "playerprefs.json")).Replace(" ", ""));
        Play("click ReplayButton");
        Assert.Contains("[scene] loaded Game2 (2)", TakeOutput());

        Play("click GameSettingsButton", "click SoundButton");
        Assert.Equal("sound_off", Find("SoundButton").GetComponent<RawImage>().texture.name);
        Play("click GameSettingsButton");
        Assert.Null(Find("SoundButton"));
        Play("load Main", "click StartButton");
        // With sound switched off, starting again from the main menu plays no audio.
        Assert.DoesNotContain("[audio]", TakeOutput());
        Play("load Loader");
        // Loading Loader opens the level saved by the NextLevelButton click, level 2.
        Assert.Contains("[scene] loaded Game2 (2)", TakeOutput());
    }

    [Fact]
    public void SmallComponents()
    {
        EnterGame();
        Assert.True(Find("Finger").GetComponent<Animator>().GetBool("firstLevel"));
        Assert.Null(Find("Black"));
        var colors = Find("Confetti").GetComponent<particleColorChanger>().colorChangeList[0];
        Assert.Same(colors.customer_Gradient, colors.colored_ParticleSystem[0].colorOverLifetime.color.gradient);
        Play("click FingerTip");
        Assert.Null(Find("FingerTip"));
        // Two G presses after the key button save two numbered screenshots at 720 × 1280.
        Play("click ScreenshotKeyButton", "key G", "key G");
        Assert.Equal(new[] { "ScreenShot-720X1280-0.png", "ScreenShot-720X1280-1.png" },
            Directory.GetFiles(saveFolder, "ScreenShot*").Select(Path.GetFileName).OrderBy(f => f));
        Play("wait 8");
        Assert.Null(Find("Confetti"));
    }
}
