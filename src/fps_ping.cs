/*
 * Shows a smoothed frame rate, refreshed each frame, in the UI text object named fps_ping.
 */
using UnityEngine;
using UnityEngine.UI;

public class fps_ping : MonoBehaviour
{
    Text text;
    float deltaTime = 0;

    void Start()
    {
        text = GameObject.Find("fps_ping").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Moves the average 10% toward the latest frame time, e.g. 0.016 + (0.020 - 0.016) * 0.1 =
        // 0.0164 seconds.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        on_setting();
    }

    void on_setting()
    {
        int fps = (int)(1.0f / deltaTime);
        text.text = "FPS: " + fps;
    }
}
