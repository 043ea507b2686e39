/*
 * Accepts or rejects one received friend request. ok and no copy the requester's nickname from the
 * row and the local nick into fields, then cor posts both to the accept or reject URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class friend_be_request_item : MonoBehaviour
{
    public GameObject parent;
    string request_id = string.Empty;
    string request_ok_id = string.Empty;

    public void ok()
    {
        request_id = parent.transform.Find("nick_name").transform.Find("Text").GetComponent<Text>().text;
        request_ok_id = g_data.nick;

        // The coroutine is started by name so its string argument carries the action; cor reads
        // the two fields when it builds the form, so they are set first.
        StartCoroutine("cor", "ok");
    }

    public void no()
    {
        request_id = parent.transform.Find("nick_name").transform.Find("Text").GetComponent<Text>().text;
        request_ok_id = g_data.nick;

        StartCoroutine("cor", "no");
    }

    IEnumerator cor(string type)
    {
        switch (type)
        {

            case "ok":

                WWWForm form_ok = new WWWForm();
                form_ok.AddField("id", request_ok_id);
                form_ok.AddField("friend", request_id);

                WWW www_ok = new WWW(g_data.server_friend_request_ok, form_ok);

                yield return www_ok;

                // Only a reply of exactly "ok" removes the row. The new friend is then appended to
                // g_data.friend_data as name_0_0@, the name_win_lose@ shape friend_content reads
                // from the server, with zero wins and losses.
                if (www_ok.text == "ok")
                {
                    Destroy(parent);
                    g_data.friend_data = g_data.friend_data + request_id + "_0_0@";
                }
                break;

            case "no":
                WWWForm form_no = new WWWForm();
                form_no.AddField("id", request_ok_id);
                form_no.AddField("friend", request_id);

                WWW www_no = new WWW(g_data.server_friend_request_no, form_no);

                yield return www_no;

                // A rejection only removes the row; any other reply leaves it in place.
                if (www_no.text == "ok")
                {
                    Destroy(parent);
                }
                break;
        }
    }
}
