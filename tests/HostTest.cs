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
        var tower = GameObject.Find("Tower1(Clone)").transform;
        Assert.Equal(new[] { "Base", "Block1", "WhiteBlock2" }, new[] { tower.GetChild(0).name, tower.GetChild(1).name, tower.GetChild(2).name });
        Assert.Equal(new[] { 11, 9, 8 }, new[] { tower.GetChild(0).gameObject.layer, tower.GetChild(1).gameObject.layer, tower.GetChild(2).gameObject.layer });
        Assert.Equal(new Vector3(0, 2, 0), tower.GetChild(2).position);
        Assert.Null(GameObject.Find("TutorialScreen(Clone)"));
    }
}
