/*
 * Calls store_out_destroy on the shared sound object, then loads the lobby scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class store_back : MonoBehaviour {

    public void click()
    {
        GameObject.Find("sound").GetComponent<sound>().store_out_destroy();

        SceneManager.LoadScene("lobby");
    }
}
