/*
 * Fades the attached AudioSource down by 0.1 every 0.1 seconds once sound_down_start runs, then
 * destroys this GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class sound_login : MonoBehaviour
{
    public void sound_down_start()
    {
        StartCoroutine("sound_down");
    }
    IEnumerator sound_down()
    {
        while (true)
        {


            yield return new WaitForSeconds(0.1f);
            gameObject.GetComponent<AudioSource>().volume -= 0.1f;
            // Starting from volume 1, it takes about ten steps, roughly one second, to reach zero.
            if (this.gameObject.GetComponent<AudioSource>().volume <= 0)
            {
                Destroy(gameObject);
                yield return new WaitForSeconds(1);
                yield break;

            }
        }
    }
}
