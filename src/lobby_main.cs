/*
 * Fills the lobby's level, experience, rating and gold texts and the stickman's name label from
 * g_data once, when the scene starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class lobby_main : MonoBehaviour {

    /*
	 * 로비 UI와, 스틱맨 UI를 띄운다. 정보를 표시한다.
	 *
	 *lv_text
	 *exp_text
	 *rating_text
	 *gold_text
	 *
	 */


    Text t_lv;
    Text t_exp;
    Text t_rating;
    Text t_gold;
    TextMesh tm_nick;

    void Start()
    {
        t_lv = GameObject.Find("lv_text").GetComponent<Text>();
        t_exp = GameObject.Find("exp_text").GetComponent<Text>();
        t_rating = GameObject.Find("rating_text").GetComponent<Text>();
        t_gold = GameObject.Find("gold_text").GetComponent<Text>();
        // Each UI object is found by its scene name, so renaming lv_text, exp_text, rating_text,
        // gold_text or stickman/name breaks this lookup.
        tm_nick = GameObject.Find("stickman").transform.Find("name").GetComponent<TextMesh>();

        t_lv.text = g_data.lv;
        // Shows experience as "exp / X", where X is what g_data.get_lv returns for the current
        // level.
        t_exp.text = g_data.exp + " / " + g_data.get_lv(g_data.lv);
        t_rating.text = g_data.rating;
        t_gold.text = g_data.gold;
        tm_nick.text = g_data.nick;
    }
}
