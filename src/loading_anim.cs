/*
 * Turns the Animator's anim flag on at start and clears it once, ten seconds later; the break
 * stops the loop after one pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class loading_anim : MonoBehaviour {

	public Animator anim;
	void Start()
	{
		anim = gameObject.GetComponent<Animator>();

		anim.SetBool("anim",true);

		StartCoroutine("animation_stop");
	}

	IEnumerator animation_stop()
	{
		while(true)
		{
			yield return new WaitForSeconds(10);

			anim.SetBool("anim",false);
			break;
		}
	}
}
