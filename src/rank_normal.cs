/*
 * Works like rank_3's handler: on click it stores nickname, ranking and rank texts in g_data
 * first, because enabling rank_detail runs its OnEnable, which reads them; stickman is then
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class rank_normal : MonoBehaviour
{

    public Text number;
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
