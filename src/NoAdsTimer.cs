/*
 * Shows the remaining ad-free time as minutes and seconds, and keeps the display hidden through
 * the CanvasGroup alpha when no countdown runs. Start disables the script if DALDANOManager is absent
 * or ads are already removed. Otherwise FixedUpdate reads noAdsTimer and shows or hides the
 * display.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;
using TeltaNix.Manager;
public class NoAdsTimer : MonoBehaviour
{
	public Text timerText;
	CanvasGroup canvasGroup;
	void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
	}

	void Start()
	{
		if (Singleton<DALDANOManager>.IsInstanceExists)
		{
			if (Singleton<DALDANOManager>.instance.noAds)
			{
				enabled = false;
			}
			else if (Singleton<DALDANOManager>.instance.noAdsTimer > 0.0f)
			{
				UpdateTimer(Singleton<DALDANOManager>.instance.noAdsTimer);
			}
		}
		else
		{
			enabled = false;
		}
	}

	void FixedUpdate()
	{
		if (Singleton<DALDANOManager>.IsInstanceExists)
		{
			if (Singleton<DALDANOManager>.instance.noAdsTimer > 0.0f)
			{
				UpdateTimer(Singleton<DALDANOManager>.instance.noAdsTimer);
			}
			else
			{
                canvasGroup.alpha = 0f;
            }
		}
	}
    void UpdateTimer(float timer)
	{
		canvasGroup.alpha = 1f;
		// For example, 125.7 seconds shows as 02:05.
		timerText.text = string.Format("{0:D2}:{1:D2}", Mathf.FloorToInt(timer / 60), Mathf.FloorToInt(timer % 60));
	}
}
