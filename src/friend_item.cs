/*
 * A friend row: click toggles its delete button, and delete posts g_data.nick and the row's
 * nickname to the delete URL, destroying the row only when the reply is exactly "ok".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class friend_item : MonoBehaviour
{
    public GameObject parent;
    public GameObject delete_btn;

    public void click()
    {
        if (delete_btn.activeSelf)
        {
            delete_btn.SetActive(false);
        }
        else
        {
            delete_btn.SetActive(true);
        }
    }

    public void delete()
    {
        // The nickname is read when delete is pressed and passed to the coroutine as its argument.
        StartCoroutine("cor", parent.transform.Find("nick_name").transform.Find("Text").GetComponent<Text>().text);
    }

    IEnumerator cor(string friend)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", g_data.nick);
        form.AddField("friend", friend);

        Debug.Log(g_data.nick + friend);

        WWW www = new WWW(g_data.server_friend_delete, form);

        yield return www;

        if (www.text == "ok")
        {
            Destroy(parent);
        }
    }
}
