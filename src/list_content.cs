/*
 * Loads the ranking once at Start, parses the server's brace-wrapped name:score reply into
 * parallel lists, and creates one row per entry under this object, with separate prefabs for the
 * first three. It also records where g_data.nick appears, so move_top can scroll either to the top
 * or to that player's row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class list_content : MonoBehaviour
{
    public GameObject item_rank_1;
    public GameObject item_rank_2;
    public GameObject item_rank_3;
    public GameObject item_rank_normal;

    public bool is_finish;
    public bool is_my_id;
    public int my_id_number;
    public ScrollRect sc_rect;
    public GameObject loading_anim;

    public string result = string.Empty;

    /// <summary>
    /// Parallel lists: the same index holds one player's name and score, in the order of the reply.
    /// </summary>
    public List<string> parse_id = new List<string>();
    public List<int> parse_rank = new List<int>();

    private void Start()
    {
        // The ScrollRect is looked up by object name at Start, replacing any value assigned in the
        // inspector.
        GameObject hj_temp = GameObject.Find("rank_list_scroll");
        sc_rect = hj_temp.GetComponent<ScrollRect>();
        StartCoroutine("rank");
    }

    IEnumerator rank()
    {
        loading_anim.SetActive(true);
        WWW www = new WWW(g_data.server_rank);

        yield return www;

        result = www.text;

        parse_data(result);

    }

    void parse_data(string data)
    {
        // An empty reply, "[]", or the connection-error text below ends parsing with no rows, and
        // is_finish stays false.
        if (data == string.Empty || data == null || data == "[]")
        {
            return;
        }

        if (data == "Cannot connect redis -> Connection refused")
        {
            return;
        }

        // The reply is read as {"name":score,...}: braces are removed, pairs are split on "," and
        // ":", and quotes are stripped from the name. For example, {"a":30,"b":0} keeps only a
        // with 30, because a score of "0" or an empty name is dropped.
        data = data.Replace("{", string.Empty);
        data = data.Replace("}", string.Empty);
        string[] hj_temp = data.Split(new string[] { "," }, System.StringSplitOptions.None);
        for (int i = 0; i < hj_temp.Length; i++)
        {
            string[] hj_temp2 = hj_temp[i].Split(new string[] { ":" }, System.StringSplitOptions.None);
            hj_temp2[0] = hj_temp2[0].Replace("\"", string.Empty);

            if (hj_temp2[0] != string.Empty && hj_temp2[0] != null && hj_temp2[1] != "0")
            {
                parse_id.Add(hj_temp2[0]);
                parse_rank.Add(int.Parse(hj_temp2[1]));
            }
        }

        for (int i = 0; i < parse_id.Count; i++)
        {
            string hj_temp_name = parse_id[i];
            int hj_temp_rank = parse_rank[i];

            // If the name appears more than once, my_id_number keeps the last index.
            if (hj_temp_name == g_data.nick)
            {
                is_my_id = true;
                my_id_number = i;
            }

            // Indexes 0 to 2 use the three top prefabs, with no number field or highlight; from
            // index 3 on, the row shows position i + 1 and turns red for the local player.
            if (i == 0)
            {
                GameObject temp_item = Instantiate(item_rank_1, gameObject.transform);
                temp_item.transform.Find("name").GetComponent<Text>().text = hj_temp_name;
                temp_item.transform.Find("rank").GetComponent<Text>().text = hj_temp_rank.ToString();
            }
            else if (i == 1)
            {
                GameObject temp_item = Instantiate(item_rank_2, gameObject.transform);
                temp_item.transform.Find("name").GetComponent<Text>().text = hj_temp_name;
                temp_item.transform.Find("rank").GetComponent<Text>().text = hj_temp_rank.ToString();
            }
            else if (i == 2)
            {
                GameObject temp_item = Instantiate(item_rank_3, gameObject.transform);
                temp_item.transform.Find("name").GetComponent<Text>().text = hj_temp_name;
                temp_item.transform.Find("rank").GetComponent<Text>().text = hj_temp_rank.ToString();
            }
            else
            {
                GameObject temp_item = Instantiate(item_rank_normal, gameObject.transform);
                temp_item.transform.Find("name").GetComponent<Text>().text = hj_temp_name;
                temp_item.transform.Find("rank").GetComponent<Text>().text = hj_temp_rank.ToString();
                temp_item.transform.Find("number").GetComponent<Text>().text = (i + 1).ToString();

                if (hj_temp_name == g_data.nick)
                {
                    temp_item.transform.Find("name").GetComponent<Text>().color = Color.red;
                    temp_item.transform.Find("rank").GetComponent<Text>().color = Color.red;
                }
            }
        }

        is_finish = true;
        loading_anim.SetActive(false);
    }

    /// <summary>
    /// Both branches clear is_finish, and rows are built only once from Start, so this acts only on
    /// the first call after the load.
    /// </summary>
    public void move_top()
    {
        if (is_finish && !is_my_id)
        {
            is_finish = false;
            is_my_id = false;
            sc_rect.verticalNormalizedPosition = 1f;
        }
        else if (is_finish && is_my_id)
        {
            // The target scroll is 1 − index/count: with 20 entries and the player at index 5, 1 −
            // 5/20 = 0.75.
            float hj_temp_f = 1f - ((1f / parse_id.Count) * my_id_number);

            is_finish = false;
            is_my_id = false;
            sc_rect.verticalNormalizedPosition = hj_temp_f;
        }
    }
}
