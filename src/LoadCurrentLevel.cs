/*
 * Clamps the saved level to 1 through 10, then loads the scene whose build index equals that
 * number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TeltaNix.Utils;
public class LoadCurrentLevel : MonoBehaviour
{
	void Start()
	{
        if (PlayerPrefsManager.levelNumber == 0)
		{
			PlayerPrefsManager.levelNumber = 1;
			PlayerPrefsManager.UpdateLevelNumber();
		}
        // A saved 11 or more wraps back to 1.
        if(PlayerPrefsManager.levelNumber >= 11)
		{
			PlayerPrefsManager.levelNumber = 1;
			PlayerPrefsManager.UpdateLevelNumber();
        }
    }
	void Update()
	{
        SceneManager.LoadScene(PlayerPrefsManager.levelNumber);
	}
}
