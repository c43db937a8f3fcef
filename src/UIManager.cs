/*
 * Drives the end-of-level screens, the level buttons and the sound toggle. Other scripts raise the
 * static isShowCompleteLevelUI or isShowLossLevelUI flags, and Update consumes each one once,
 * calling dummy's GameWin or GameLose and then clearing it. The level buttons advance and save
 * PlayerPrefsManager.levelNumber, which doubles as the scene build index. The sound settings are
 * statics, so they persist across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TeltaNix.Utils;
public class UIManager : MonoBehaviour
{
	public GameObject _tapToDrawTip;
	public GameObject _fingerTip;
	public static bool isShowCompleteLevelUI = false;
	public static bool isShowLossLevelUI = false;
	public static bool isSoundsActive = true;
	public static bool isSoundsButtonActive = false;
	public Animator _nextLevelButton, _retryLevelButton, _CompletePanel, _victoryLevelText, _lossLevelText;
	public GameObject button_nextlevel, button_replay_second, button_replay, button_settings, button_sound;
	public RawImage m_RawImage;
	public Texture m_Texture_SoundsActive;
	public Texture m_Texture_SoundsDisabled;
	public static bool isControlBlocked;
    public TeltaNix.DummyGame dummy;
    /// <summary>
    /// Statics outlive scene loads, so a result left over from the previous level must not fire
    /// here.
    /// </summary>
    private void Awake()
	{
		isShowCompleteLevelUI = false;
		isShowLossLevelUI = false;
	}
	private void Update()
	{

		// This is checked first: if both flags are set in one frame, this branch clears the loss
		// flag, so only the win runs.
		if (isShowCompleteLevelUI == true)
		{
			isShowLossLevelUI = false;
			Debug.Log("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            dummy.GameWin();
            isShowCompleteLevelUI = false;
		}

		if (isShowLossLevelUI == true)
		{
			isShowCompleteLevelUI = false;
			Debug.Log("bbbbbbbbbbbbbbbbbbbbbbbbbbbbbbbbb");
            dummy.GameLose();
            isShowLossLevelUI = false;
		}
	}
	public void NextLevel()
	{
        // For example, level 10 becomes 11 and loads scene 11, while 11 wraps back to 1.
        if (PlayerPrefsManager.levelNumber < 11)
		{
			
			PlayerPrefsManager.levelNumber++;
			
			PlayerPrefsManager.UpdateLevelNumber();
			
			SceneManager.LoadScene(PlayerPrefsManager.levelNumber);
		}
		else
		{
			PlayerPrefsManager.levelNumber = 1;
			PlayerPrefsManager.UpdateLevelNumber();
			SceneManager.LoadScene(PlayerPrefsManager.levelNumber);
		}
	}
	public void Replay()
	{
		SceneManager.LoadScene(PlayerPrefsManager.levelNumber);
		
	}
	public void Settings()
	{
		if (isSoundsButtonActive == false)
		{
			button_sound.SetActive(true);
			isSoundsButtonActive = true;
		}
		else
		{
			button_sound.SetActive(false);
			isSoundsButtonActive = false;
		}
	}
	public void SoundButton()
	{
		if(isSoundsActive == true)
		{
			m_RawImage = button_sound.GetComponent<RawImage>();
			m_RawImage.texture = m_Texture_SoundsDisabled;
			isSoundsActive = false;
		}
		else
		{
			m_RawImage = button_sound.GetComponent<RawImage>();
			m_RawImage.texture = m_Texture_SoundsActive;
			isSoundsActive = true;
		}
	}
}
