/*
 * Sets 1280x720 fullscreen, then loads the scene named by g_data.target_scene after 1.2 seconds,
 * mapping "in_game" to startGame; the value is copied into the coroutine at Start, so any other
 * value keeps it rechecking every 1.2 seconds forever.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;

public class loading : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Screen.SetResolution(1280, 720, true);
        StartCoroutine("load_scene",g_data.target_scene);
	}

    IEnumerator load_scene(string target_scene)
    {
        while (true)
        {
            yield return new WaitForSeconds(1.2f);

            switch (target_scene)
            {
                case "lobby":
                    SceneManager.LoadScene("lobby");
                    yield break;
                case "in_game":
                    SceneManager.LoadScene("startGame");
                    yield break;
                case "Login":
                    SceneManager.LoadScene("Login");
                    yield break;
            }
        }
    }
}
