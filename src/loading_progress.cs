/*
 * Spins the progress object while this object is active, turning it -10 degrees around z every
 * 0.05 seconds, about 200 degrees per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class loading_progress : MonoBehaviour {

	public GameObject progress;

	void OnEnable()
	{
		StartCoroutine("start");
	}

	IEnumerator start()
	{
		float z = 0;

		while(gameObject.activeSelf)
		{
			yield return new WaitForSeconds(0.05f);
			progress.transform.localRotation = Quaternion.Euler(0, 0, z);

			z = z - 10.0f;
		}
	}
}
