/*
 * Prints tagged debug messages to the Unity console, filtered by tag. log(where, msg) returns at
 * once while debuging is false; otherwise it drops any message whose where text equals one of the
 * fourteen d_ strings and prints the rest with where and msg together.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;

public class g_debug : MonoBehaviour {
    /// <summary>
    /// debuging is private and assigned only in this initializer, so turning output on means
    /// editing it here.
    /// </summary>
    bool debuging = false;


    /// <summary>
    /// A d_ string mutes a caller only if it matches that caller's where argument character for
    /// character; grenade_boom passes exactly d_2 and d_3, so its two lines are suppressed.
    /// </summary>
    private string d_1 = "stickman.cs ==> 수류탄 던짐?";
    private string d_2 = "grenade_boom.cs ==> broken_box_list";
    private string d_3 = "grenade_boom.cs ==> unbroken_box_list";
    private string d_4 = "resopn_box ===> g_data.is_ingame";
    private string d_5 = "tcp_map ===> box_broken()";
    private string d_6 = "tcp_map ===> parse_data -> case 3 : dump_split_box[1]";
    private string d_7 = "tcp_map ===> receive_parse -->data";
    private string d_8 = "tcp_map ===> receive_callback --> receive_data";
    private string d_9 = "tcp_map ===> send() --> send_msg";
    private string d_10 = "stickman ===> oncollisionstay2d --> broken_box_count";
    private string d_11 = "tcp_map ===> send() ---> box_count";
    private string d_12 = "tcp_map ===> parse_data ---> dump_split_box[2]";
    private string d_13 = "tcp_map ===> box_broken() --> box_name";
    private string d_14 = "tcp_client ===> receive() ---> rtt_time";

    public void log(string where, string msg)
    {
        if (!debuging) return;
        if (where == d_1)
        {
            return;
        }
        if(where == d_2)
        {
            return;
        }
        if(where == d_3)
        {
            return;
        }
        if (where == d_4)
        {
            return;
        }
        if (where == d_5)
        {
            return;
        }
        if (where == d_6)
        {
            return;
        }
        if (where == d_7)
        {
            return;
        }
        if (where == d_8)
        {
            return;
        }
        if (where == d_9)
        {
            return;
        }
        if (where == d_10)
        {
            return;
        }
        if (where == d_11)
        {
            return;
        }
        if (where == d_12)
        {
            return;
        }
        if (where == d_13)
        {
            return;
        }
        if (where == d_14)
        {
            return;
        }

        // Only messages whose tag is absent from the d_ list reach this line.
        Debug.Log  ("위치 : " + where + " 내용: " + msg);

    }

}
