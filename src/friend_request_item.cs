/*
 * Removes one pending request: the row is destroyed at once, then the nickname it showed is posted
 * with g_data.nick to the delete URL, and the reply is not read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class friend_request_item : MonoBehaviour
{
    public GameObject parent;


    public void request_item()
    {
        string friend = parent.transform.Find("nick_name").transform.Find("Text").GetComponent<Text>().text;

        Destroy(parent);

        StartCoroutine("request_delete", friend);
    }

    IEnumerator request_delete(string friend)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", g_data.nick);
        form.AddField("friend", friend);

        WWW www = new WWW(g_data.server_friend_request_delete, form);

        yield return www;

    }
}
