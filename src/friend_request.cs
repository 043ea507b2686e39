/*
 * Rebuilds a list of pending friend-request nicknames from server_friend_request_ck on every
 * enable. Existing rows are destroyed, then one item_pref row is added for each returned nickname,
 * and the content is resized and scrolled to the top. loading_anim shows while the request is
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class friend_request : MonoBehaviour
{
    public GameObject item_pref;
    public ScrollRect parent_sc;
    public GameObject loading_anim;

    private void OnEnable()
    {
        request_set();
    }

    void request_set()
    {
        loading_anim.SetActive(true);
        Transform[] childList = gameObject.transform.GetComponentsInChildren<Transform>(true);

        if (childList != null)
        {
            for (int i = 0; i < childList.Length; i++)
            {
                if (childList[i] != transform)
                    Destroy(childList[i].gameObject);
            }
        }

        StartCoroutine("cor");
    }

    IEnumerator cor()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", g_data.nick);

        WWW www = new WWW(g_data.server_friend_request_ck, form);

        yield return www;

        // Nicknames each end with "@": "a@b@c@" splits into four pieces and yields three rows, the
        // empty tail skipped.
        string[] hj_temp = www.text.Split(new string[] { "@" }, System.StringSplitOptions.None);

        for (int i = 0; i < hj_temp.Length - 1; i++)
        {
            GameObject temp = Instantiate(item_pref, gameObject.transform);
            temp.transform.Find("nick_name").transform.Find("Text").GetComponent<Text>().text = hj_temp[i];
        }
        // Under five rows the height stays 600; five rows give 6 × 110 = 660.
        if ((hj_temp.Length - 1) < 5)
        {
            gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(520f, 600f);
        }
        else
        {
            gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(520f, (hj_temp.Length) * 110f);
        }

        parent_sc.verticalNormalizedPosition = 1f;

        loading_anim.SetActive(false);
    }
}
