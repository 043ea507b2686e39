/*
 * Holds box_hp, default 6, and deactivates the box once no camera renders it.
 */
using UnityEngine;

public class box : MonoBehaviour {

    public int box_hp = 6;

    private void OnBecameInvisible()
    {
        gameObject.SetActive(false);
    }

}
