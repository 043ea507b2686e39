/*
 * Rebuilds the received friend-request list on every enable: old rows are destroyed, the server is
 * asked for g_data.nick's requests, and one row is made per returned nickname.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class friend_be_request : MonoBehaviour
{
    public GameObject item_pref;
    public ScrollRect parent_sc;
    public GameObject loading_anim;

    private void OnEnable()
    {
        be_request_set();
    }

    void be_request_set()
    {
        loading_anim.SetActive(true);

        // The returned array includes this transform itself, so it is skipped to keep the
        // container while every row goes.
        Transform[] childList = gameObject.transform.GetComponentsInChildren<Transform>(true);

        if (childList != null)
        {
            for (int i = 0; i < childList.Length; i++)
            {
                if (childList[i] != transform)
                    Destroy(childList[i].gameObject);
            }
        }

        StartCoroutine("request_get");
    }

    IEnumerator request_get()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", g_data.nick);

        WWW www = new WWW(g_data.server_friend_be_request, form);

        yield return www;

        string[] hj_temp = www.text.Split(new string[] { "@" }, System.StringSplitOptions.None);

        // Each nickname ends with "@", so the last split piece is the empty tail and is skipped;
        // "a@b@" makes two rows.
        for (int i = 0; i < hj_temp.Length - 1; i++)
        {
            GameObject temp = Instantiate(item_pref, gameObject.transform);
            temp.transform.Find("nick_name").transform.Find("Text").GetComponent<Text>().text = hj_temp[i];
        }
        // Under five rows the height stays 600; otherwise it is pieces × 110, so six rows give 7 ×
        // 110 = 770.
        if ((hj_temp.Length - 1) < 5) {
            gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(520f, 600f);
        }
        else {
            gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(520f, (hj_temp.Length) * 110f);
        }

        parent_sc.verticalNormalizedPosition = 1f;

        loading_anim.SetActive(false);
    }
}
