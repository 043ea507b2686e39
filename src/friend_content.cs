/*
 * Fills the friend list from the server and records each friend's nickname in g_data.friend_list.
 * The first build runs from Start while is_first is true and then hides friend_list; once that
 * load ends is_first is false, and every later enable rebuilds the list. is_create_end reads false
 * while a load is running and true after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class friend_content : MonoBehaviour
{
    public bool is_friend_list_create;
    public GameObject friend_item;
    public GameObject friend_content_obj;
    public GameObject friend_list;
    public ScrollRect parent_sc;
    public GameObject loading_anim;
    public bool is_create_end;

    public chat chat;

    public bool is_first = true;

    /// <summary>
    /// OnEnable runs before Start on the first activation, so splitting on is_first keeps the first
    /// build in Start only.
    /// </summary>
    private void Start()
    {
        if (is_first)
        {
            friend_list_set();
        }
    }

    private void OnEnable()
    {
        if (!is_first)
        {
            friend_list_set();
        }
    }

    void friend_list_set()
    {
        is_create_end = false;
        loading_anim.SetActive(true);

        // Every row under friend_content_obj is destroyed; the container itself is kept.
        Transform[] childList = friend_content_obj.transform.GetComponentsInChildren<Transform>(true);

        if (childList != null)
        {
            for (int i = 0; i < childList.Length; i++)
            {
                if (childList[i] != friend_content_obj.transform)
                    Destroy(childList[i].gameObject);
            }
        }

        // Replaced before each request, so it holds only names from this reply, each at most once.
        g_data.friend_list = new List<string>();
        StartCoroutine("cor");
    }

    IEnumerator cor()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", g_data.nick);

        WWW www = new WWW(g_data.server_friend_list, form);

        yield return www;

        // A reply of "0" means no friends: no rows are made, and the load still ends below.
        if (www.text != "0")
        {
            string[] hj_temp = www.text.Split(new string[] { "@" }, System.StringSplitOptions.None);

            // Each piece before an "@" is name_win_lose: "abc_3_1@" makes a row named abc showing
            // 3 wins and 1 loss. The empty piece after the final "@" is skipped.
            for (int i = 0; i < hj_temp.Length - 1; i++)
            {
                string[] temp = hj_temp[i].Split(new string[] { "_" }, System.StringSplitOptions.None);

                string friend_nick = temp[0];
                string friend_win = temp[1];
                string friend_lose = temp[2];

                GameObject item = Instantiate(friend_item, friend_content_obj.transform);
                item.name = friend_nick;

                if (!g_data.friend_list.Contains(friend_nick))
                {
                    g_data.friend_list.Add(friend_nick);
                }

                item.transform.Find("nick_name").transform.Find("Text").GetComponent<Text>().text = friend_nick;
                item.transform.Find("score").transform.Find("Text").GetComponent<Text>().text = friend_win + "승 " + friend_lose + "패";
            }

            // Under four rows the height stays 600; otherwise it is pieces × 130, so five rows
            // give 6 × 130 = 780.
            if ((hj_temp.Length - 1) < 4)
            {
                friend_content_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(520f, 600f);
            }
            else
            {
                friend_content_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(520f, (hj_temp.Length) * 130f);
            }

            parent_sc.verticalNormalizedPosition = 1f;
        }

        // Only the first load hides friend_list once it is built; after that the list is rebuilt
        // each time this component is enabled.
        if (is_first)
        {
            friend_list.SetActive(false);
        }

        is_first = false;

        loading_anim.SetActive(false);
        is_create_end = true;
    }
}
