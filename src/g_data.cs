/*
 * Holds the game's shared state in static fields that other classes read and write directly: the
 * signed-in player's profile, item slots, match statistics, friend and lobby data, sound and
 * screen settings, server endpoints and a table of per-level values. get_data fills the profile
 * and settings fields from PlayerPrefs, save_data writes the same set back and flushes it to
 * storage, and g_data_reset clears the login-bound fields. Most values, even counts and flags, are
 * kept as strings, so callers compare and convert text. get_lv turns a level string into its lv_
 * value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;



public static class g_data
{
    /// <summary>
    /// After get_data these profile fields hold "err" when PlayerPrefs has no saved value for the
    /// key, and after g_data_reset they are null.
    /// </summary>
    public static string id;
    public static string nick;
    public static string gold;
    public static string exp;
    public static string lv;

    /// <summary>
    /// Item numbers for the hat, glasses and shoes slots; get_data defaults each to "0" when
    /// nothing is saved.
    /// </summary>
    public static string now_hat;
    public static string now_glasses;
    public static string now_shoes;
    /// <summary>
    /// all_item starts as "999" here and in g_data_reset, but get_data substitutes "0" when
    /// PlayerPrefs has no entry.
    /// </summary>
    public static string all_item = "999";

    /// <summary>
    /// Statistics loaded and saved as strings; absent keys load as "err".
    /// </summary>
    public static string rating;
    public static string playtime;
    public static string win;
    public static string lose;




    /// <summary>
    /// When no value is saved, get_data stores the four-letter text "null" here, not a null
    /// reference, so a null check does not detect it.
    /// </summary>
    public static string login_type;

    /// <summary>
    /// Both start as "0"; g_data_reset leaves friend_data alone but sets friend_request_list to
    /// null, and get_data also yields null when no value is saved.
    /// </summary>
    public static string friend_data = "0";
    public static string friend_request_list = "0";

    public static string click_nick;
    public static string click_ranking;
    public static string click_rank;

    /// <summary>
    /// g_data_reset leaves is_ingame and target_scene untouched; loading.Start passes target_scene
    /// to its coroutine, which only recognises "lobby", "in_game" and "Login".
    /// </summary>
    public static bool is_ingame = false;
    public static string target_scene;

    /// <summary>
    /// The friend list, room number, insert ids and both hashtables are not loaded, saved or reset
    /// by any method here, so they keep their values in memory until other code changes them.
    /// </summary>
    public static List<string> friend_list = new List<string>();

    public static string friend_room_number = string.Empty;
    public static string friend_game_insert_ids = string.Empty;
    public static bool friend_game_ing = false;

    public static Hashtable ex_servcie_content = new Hashtable();
    public static Hashtable notice= new Hashtable();



    /// <summary>
    /// Server status defaults to "off" with an empty off time; nothing in this class updates them.
    /// </summary>
    public static string server_on_off = "off";
    public static string server_off_time = string.Empty;

    /// <summary>
    /// Settings are stored as text, "true" by default and in get_data when unsaved; g_data_reset
    /// sets them to null rather than back to "true".
    /// </summary>
    public static string bgm = "true";
    public static string effect = "true";
    public static string screen = "true";

    public static string game_version = "1.1.1";
    /// <summary>
    /// Each server_ string is a full endpoint on the host that server_ip also names, so moving the
    /// host means editing every one of them along with server_ip.
    /// </summary>
    public static string server_sign_up = "http://203.0.113.10/sign_up.php";
    public static string server_log_out = "http://203.0.113.10/log_out.php";
    public static string server_log_in = "http://203.0.113.10/login.php";
    public static string server_guset_to_google = "http://203.0.113.10/guest_to_google.php";
    public static string server_guset_overlap = "http://203.0.113.10/guest_overlap.php";
    public static string server_guest_ingame = "http://203.0.113.10/guest_ingame.php";

    public static string server_friend_list = "http://203.0.113.10/friend_list.php";
    public static string server_friend_find = "http://203.0.113.10/friend_find.php";
    public static string server_friend_add = "http://203.0.113.10/friend_request.php";
    public static string server_friend_request_ck = "http://203.0.113.10/friend_request_ck.php";
    public static string server_friend_be_request = "http://203.0.113.10/friend_be_request.php";
    public static string server_friend_request_delete = "http://203.0.113.10/friend_request_delete.php";
    public static string server_friend_request_ok = "http://203.0.113.10/frined_request_ok.php";
    public static string server_friend_request_no = "http://203.0.113.10/friend_request_no.php";
    public static string server_friend_delete = "http://203.0.113.10/friend_delete.php";



    public static string server_service_aks_us = "http://203.0.113.10/service_ask_us.php";
    public static string server_service_ex = "http://203.0.113.10/service_ex.php";
    public static string server_notice = "http://203.0.113.10/notice.php";


    public static string server_ip = "203.0.113.10";
    /// <summary>
    /// Ports are kept as strings, so they need parsing before being used as numbers.
    /// </summary>
    public static string server_chat_port = "4750";
    public static string server_game_port = "4748";
    public static string server_map_port = "4749";
    public static string server_upd_port = "4747";

    public static string server_rank = "http://203.0.113.10/rank.php";
    public static string server_game_result = "http://203.0.113.10/game_result.php";

    public static string server_rank_detail = "http://203.0.113.10/rank_detail.php";

    public static string server_store_buy_one = "http://203.0.113.10/store_buy_one.php";



    /// <summary>
    /// lv_n holds n times 100 as a string, from "100" for level 1 to "3000" for level 30; get_lv
    /// reads them.
    /// </summary>
    public static string lv_1 = "100";
    public static string lv_2 = "200";
    public static string lv_3 = "300";
    public static string lv_4 = "400";
    public static string lv_5 = "500";
    public static string lv_6 = "600";
    public static string lv_7 = "700";
    public static string lv_8 = "800";
    public static string lv_9 = "900";
    public static string lv_10 = "1000";
    public static string lv_11 = "1100";
    public static string lv_12 = "1200";
    public static string lv_13 = "1300";
    public static string lv_14 = "1400";
    public static string lv_15 = "1500";
    public static string lv_16 = "1600";
    public static string lv_17 = "1700";
    public static string lv_18 = "1800";
    public static string lv_19 = "1900";
    public static string lv_20 = "2000";
    public static string lv_21 = "2100";
    public static string lv_22 = "2200";
    public static string lv_23 = "2300";
    public static string lv_24 = "2400";
    public static string lv_25 = "2500";
    public static string lv_26 = "2600";
    public static string lv_27 = "2700";
    public static string lv_28 = "2800";
    public static string lv_29 = "2900";
    public static string lv_30 = "3000";


    /// <summary>
    /// Nulls the profile, item, statistic, login and settings fields and restores all_item to
    /// "999"; friend_data, friend_list, the room fields, server fields, is_ingame and target_scene
    /// keep their values.
    /// </summary>
    public static void g_data_reset()
    {
        id = null;
        nick = null;
        gold = null;
        exp = null;
        lv = null;

        now_hat = null;
        now_glasses = null;
        now_shoes = null;
        all_item = "999";

        rating = null;
        playtime = null;
        win = null;
        lose = null;
        login_type = null;


        bgm = null;
        effect = null;
        screen = null;

        friend_request_list = null;

    }



    /// <summary>
    /// Call this before reading the profile, since until then the fields are null or their declared
    /// defaults; each key has its own fallback, as the comments on the fields note.
    /// </summary>
    public static void get_data()
    {
        id = PlayerPrefs.GetString("id", "err");
        nick = PlayerPrefs.GetString("nick", "err");
        gold = PlayerPrefs.GetString("gold", "err");
        exp = PlayerPrefs.GetString("exp", "err");
        lv = PlayerPrefs.GetString("lv", "err");

        now_hat = PlayerPrefs.GetString("now_hat", "0");
        now_glasses = PlayerPrefs.GetString("now_glasses", "0");
        now_shoes = PlayerPrefs.GetString("now_shoes", "0");
        all_item = PlayerPrefs.GetString("all_item", "0");

        rating = PlayerPrefs.GetString("rating", "err");
        playtime = PlayerPrefs.GetString("playtime", "err");
        win = PlayerPrefs.GetString("win", "err");
        lose = PlayerPrefs.GetString("lose", "err");

        bgm = PlayerPrefs.GetString("bgm", "true");
        effect = PlayerPrefs.GetString("effect", "true");
        screen = PlayerPrefs.GetString("screen", "true");

        friend_request_list = PlayerPrefs.GetString("friend_request_list", null);
        login_type = PlayerPrefs.GetString("login_type", "null");
    }
    /// <summary>
    /// Writes the same keys get_data reads, so values saved here come back through get_data;
    /// PlayerPrefs.Save then flushes them instead of waiting for the application to quit.
    /// </summary>
    public static void save_data()
    {
        PlayerPrefs.SetString("id", id);
        PlayerPrefs.SetString("nick", nick);
        PlayerPrefs.SetString("lv", lv);
        PlayerPrefs.SetString("exp", exp);
        PlayerPrefs.SetString("gold", gold);

        PlayerPrefs.SetString("now_hat", now_hat);
        PlayerPrefs.SetString("now_glasses", now_glasses);
        PlayerPrefs.SetString("now_shoes", now_shoes);
        PlayerPrefs.SetString("all_item", all_item);

        PlayerPrefs.SetString("rating", rating);
        PlayerPrefs.SetString("login_type", login_type);
        PlayerPrefs.SetString("playtime", playtime);
        PlayerPrefs.SetString("win", win);
        PlayerPrefs.SetString("lose", lose);

        PlayerPrefs.SetString("bgm", bgm);
        PlayerPrefs.SetString("effect", effect);
        PlayerPrefs.SetString("screen", screen);

        PlayerPrefs.SetString("friend_request_list", friend_request_list);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Matches the level text exactly, so "7" returns lv_7, which is "700"; " 7", "07", "31", an
    /// empty string or null match no case and fall through to return null.
    /// </summary>
    public static string get_lv(string lv)
    {
        switch (lv)
        {
            case "1":
                return lv_1;
            case "2":
                return lv_2;
            case "3":
                return lv_3;
            case "4":
                return lv_4;
            case "5":
                return lv_5;
            case "6":
                return lv_6;
            case "7":
                return lv_7;
            case "8":
                return lv_8;
            case "9":
                return lv_9;
            case "10":
                return lv_10;
            case "11":
                return lv_11;
            case "12":
                return lv_12;
            case "13":
                return lv_13;
            case "14":
                return lv_14;
            case "15":
                return lv_15;
            case "16":
                return lv_16;
            case "17":
                return lv_17;
            case "18":
                return lv_18;
            case "19":
                return lv_19;
            case "20":
                return lv_20;
            case "21":
                return lv_21;
            case "22":
                return lv_22;
            case "23":
                return lv_23;
            case "24":
                return lv_24;
            case "25":
                return lv_25;
            case "26":
                return lv_26;
            case "27":
                return lv_27;
            case "28":
                return lv_28;
            case "29":
                return lv_29;
            case "30":
                return lv_30;
        }
        return null;
    }




}
