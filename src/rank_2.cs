/*
 * Has the same click behaviour as rank_1: it stores the row's name, rank and ranking in
 * g_data.click_*, shows rank_detail at z = 1 and hides the stickman.
 */
using UnityEngine;
using UnityEngine.UI;

public class rank_2 : MonoBehaviour {
	public Text name;
	public Text rank;
	public Text ranking;

	public GameObject detail;
	public GameObject stickman; 

	public void on_click ()
	{
		// The objects are found by name on each click, and the detail panel is reached through
		// Canvas with Transform.Find.
		stickman = GameObject.Find("stickman");
		detail = GameObject.Find("Canvas").transform.Find("rank_detail").gameObject;

		g_data.click_nick = name.text;
		g_data.click_ranking = ranking.text;
		g_data.click_rank = rank.text;
		detail.SetActive(true);
		stickman.SetActive(false);
		detail.transform.position = new Vector3(0, 0, 1);
	}
}
