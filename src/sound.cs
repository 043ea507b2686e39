/*
 * Plays lobby music and click sounds only when g_data.bgm or g_data.effect is "true". It can also
 * fade the music by 0.1 volume every 0.1 seconds, destroying its own object once volume reaches 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class sound : MonoBehaviour {

	public GameObject lobby_bg;
	public GameObject click;

	void Start () {

		if(g_data.bgm == "true")
		{
			lobby_bg.GetComponent<AudioSource>().Play();
		}
	}

	public void click_sound()
	{
		if(g_data.effect == "true")
		{
			click.GetComponent<AudioSource>().Play();
		}
	}

	public void store_out_destroy()
	{
		Destroy(this.gameObject);
	}

	public void sound_down_start()
	{
		StartCoroutine("sound_down");
	}
	IEnumerator sound_down()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.1f);

			// From full volume this takes about ten steps, roughly one second, before the object
			// is destroyed.
			lobby_bg.GetComponent<AudioSource>().volume = lobby_bg.GetComponent<AudioSource>().volume - 0.1f;

			if(lobby_bg.GetComponent<AudioSource>().volume <= 0.0f)
			{
				Destroy(gameObject);
				break;
			}
		}
	}

}
