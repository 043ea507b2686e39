/*
 * On click, copies this row's nickname, ranking and rank texts into g_data before enabling the
 * Canvas's rank_detail panel, whose OnEnable reads them, and hides the stickman object.
 */
using UnityEngine;
using UnityEngine.UI;

public class rank_3 : MonoBehaviour
{

    public Text name;
    public Text rank;
    public Text ranking;
    public GameObject detail;
    public GameObject stickman;

    public void on_click()
    {
        stickman = GameObject.Find("stickman");
        detail = GameObject.Find("Canvas").transform.Find("rank_detail").gameObject;
        g_data.click_nick = name.text;
        g_data.click_ranking = ranking.text;
        g_data.click_rank = rank.text;
        detail.SetActive(true);
        stickman.SetActive(false);
        detail.transform.position = new Vector3(0f, 0f, 1f);

    }
}
