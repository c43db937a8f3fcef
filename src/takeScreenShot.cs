/*
 * Saves numbered PNG screenshots at a chosen resolution, each named with the screen size and a
 * counter kept in PlayerPrefs under number. Start disables the component, so the G key works only
 * after it is enabled again.
 */
using UnityEngine;
public class takeScreenShot : MonoBehaviour
{
    public int width;
    public int height;
   
    void Start()
    {
        this.enabled = false;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
                screenshot();
        }
    }
    public void screenshot()
    {
        Screen.SetResolution(width, height, false);
        string resolution = Screen.width + "X" + Screen.height;
        ScreenCapture.CaptureScreenshot("ScreenShot-"+ resolution + "-" + PlayerPrefs.GetInt("number",0)+ ".png");
        PlayerPrefs.SetInt("number", PlayerPrefs.GetInt("number", 0) + 1);
    }

}
