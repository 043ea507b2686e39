/*
 * Sends this row's displayed nickname to lobby_btn.friend_game_invite_friend on rank_list_bg when
 * its invite button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class f_game_f_list_item : MonoBehaviour
{
    public Text friend_nick;

    public void friend_game_friend_invite()
    {
        GameObject.Find("Canvas").transform.Find("default_ui").transform.Find("rank_list_bg").GetComponent<lobby_btn>().friend_game_invite_friend(friend_nick.text);
    }
}
