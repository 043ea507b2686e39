/*
 * Plays a click and clears the chosen hat name, which makes store_list's preview loop hide the hat
 * image.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class hat_preview_reset : MonoBehaviour {
    public void click()
    {
        GameObject.Find("sound").GetComponent<sound>().click_sound();

        g_store.now_click_hat = string.Empty;
    }
}
