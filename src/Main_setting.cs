/*
 * Sets a 1280x720 fullscreen mode and a 60 fps target at start, and keeps the screen awake only
 * when g_data.screen equals "true".
 */
using UnityEngine;

public class Main_setting : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Screen.SetResolution(1280, 720, true);
        Application.targetFrameRate = 60;
        if (g_data.screen == "true")
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
