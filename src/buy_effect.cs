/*
 * Dismisses the purchase popup: plays a click, then moves it 1000 units up, out of view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class buy_effect : MonoBehaviour {
    public void get_out()
    {
        GameObject.Find("sound").GetComponent<sound>().click_sound();
        gameObject.transform.position = new Vector3(0, 1000, 0);
    }
}
