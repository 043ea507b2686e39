/*
 * Shows the detail panel for a player picked from a ranking row. When the panel is enabled with a
 * non-empty g_data.click_nick, the data coroutine posts that nickname to the rank-detail server,
 * splits the reply and fills the text fields. For the local player it also parses a history list
 * into date, rating and play-time lists and per-map counts, and shows the rating, play-time and
 * map tabs; for anyone else those tabs are hidden and the detail tab is shown. content_active
 * switches between the four tabs and builds the rating, play-time and map charts from that parsed
 * data on the first visit to each tab, guarded by the *_is_first flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class rank_detail : MonoBehaviour
{
    public GameObject stickman;

    public Button detail_btn;
    public Button rank_btn;
    public Button playtime_btn;
    public Button map_btn;

    public GameObject detail_btn_gameobject;
    public GameObject rank_btn_gameobject;
    public GameObject playtime_btn_gameobject;
    public GameObject map_gameobject;
    public GameObject friend_add_icon;

    public Sprite click_img;
    public Sprite non_click_img;

    public GameObject detail_con;
    public GameObject rank_con;
    public GameObject playtime_con;
    public GameObject map_con;


    //상세보기 텍스트
    public Text nickname;
    public Text lv;
    public Text rank;
    public Text rating;
    public Text playtime;
    public Text score;
    public Text rate;


    //레이팅
    public GameObject rank_content_list;
    public GameObject rank_con_pref;
    /// <summary>
    /// Parallel lists filled by data: index i holds one history entry's date text and rating text,
    /// and content_active("rank") draws one bar per index, so both lists must stay the same length.
    /// </summary>
    public List<string> rank_date = new List<string>();
    public List<string> rank_rate = new List<string>();
    public int max_rating;
    public Text today_date;
    public Text today_rating;
    public GameObject today_stick;
    /// <summary>
    /// Cleared once the rating chart is built, so later visits to the tab don't add the bars again;
    /// nothing here sets it back to true.
    /// </summary>
    public bool rank_is_first = true;


    //플레이타임
    public GameObject time_content_list;
    public GameObject time_con_pref;
    /// <summary>
    /// Parallel lists like rank_date and rank_rate; time_rate holds the whole-number part of each
    /// entry's time, which int.Parse reads when the play-time chart is drawn.
    /// </summary>
    public List<string> time_date = new List<string>();
    public List<string> time_rate = new List<string>();
    public Text time_all_time;
    public GameObject time_stick;
    /// <summary>
    /// Kept as text from the reply's second field; it is parsed with int.Parse only when the
    /// play-time tab is first opened.
    /// </summary>
    public string all_time;
    public bool time_is_first = true;

    //맵 정보
    public List<float> pie_values;
    public Color[] pie_color;
    public Image pie_img;
    public GameObject pie_bg;
    public float map_1;
    public float map_2;
    public float map_3;
    public float map_4;
    public float map_5;
    public float all_game_count;
    public Text map_1_rate;
    public Text map_2_rate;
    public Text map_3_rate;
    public Text map_4_rate;
    public Text map_5_rate;
    public GameObject guide_img;
    public bool map_is_first = true;
    public Sprite s_map_1;
    public Sprite s_map_2;
    public Sprite s_map_3;
    public Sprite s_map_4;
    public Sprite s_map_5;
    /// <summary>
    /// Loop condition of map_down; map_photo_down clears it to end the loop.
    /// </summary>
    public bool is_map_name_down = true;


    /// <summary>
    /// Deactivating the panel does not stop this method, so stickman is still looked up and the
    /// detail tab selected. GameObject.Find only returns active objects, so stickman has to be
    /// active here for close to show it again later.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
        stickman = GameObject.Find("stickman");
        content_active("detail");
    }

    /// <summary>
    /// Runs on each activation, including the SetActive(true) from the row handlers; with no
    /// selected nickname no request is made.
    /// </summary>
    void OnEnable()
    {
        if (g_data.click_nick == null || g_data.click_nick == string.Empty)
        {
            return;
        }
        StartCoroutine("data");

    }

    /// <summary>
    /// Clearing click_nick means a later enable without a new row click loads nothing.
    /// </summary>
    public void close()
    {
        g_data.click_nick = string.Empty;
        gameObject.SetActive(false);
        stickman.SetActive(true);
    }


    public void detail_click()
    {
        content_active("detail");
    }

    public void rank_click()
    {
        content_active("rank");
    }

    public void playtime_click()
    {
        content_active("playtime");
    }

    public void map_click()
    {
        content_active("map");
    }


    /// <summary>
    /// Shows one of the four content panels and gives its button click_img and the other three
    /// non_click_img; a type string matching no case changes nothing.
    /// </summary>
    public void content_active(string type)
    {
        switch (type)
        {
            case "detail":
                detail_con.SetActive(true);
                rank_con.SetActive(false);
                playtime_con.SetActive(false);
                map_con.SetActive(false);
                detail_btn.GetComponent<Image>().sprite = click_img;
                rank_btn.GetComponent<Image>().sprite = non_click_img;
                playtime_btn.GetComponent<Image>().sprite = non_click_img;
                map_btn.GetComponent<Image>().sprite = non_click_img;
                break;

            case "rank":

                detail_con.SetActive(false);
                rank_con.SetActive(true);
                playtime_con.SetActive(false);
                map_con.SetActive(false);

                detail_btn.GetComponent<Image>().sprite = non_click_img;
                rank_btn.GetComponent<Image>().sprite = click_img;
                playtime_btn.GetComponent<Image>().sprite = non_click_img;
                map_btn.GetComponent<Image>().sprite = non_click_img;
                // Today's bar uses the local player's g_data.rating, not the selected player's; a
                // rating of 1530 gives a 20 x 153 bar through rank_stick_size. int.Parse throws on
                // text that is not a whole number.
                if (rank_is_first)
                {
                    today_rating.text = g_data.rating;
                    today_date.text = System.DateTime.Now.ToString("MM/dd");
                    today_stick.GetComponent<RectTransform>().sizeDelta = new Vector2(20, rank_stick_size(int.Parse(g_data.rating)));
                    // One prefab copy per history entry; the prefab must have children named date,
                    // stick and stick/rank, found by Transform.Find.
                    for (int i = 0; i < rank_date.Count; i++)
                    {
                        GameObject rank_list_obj = Instantiate(rank_con_pref, rank_content_list.transform);
                        rank_list_obj.transform.Find("date").GetComponent<Text>().text = rank_date[i];
                        rank_list_obj.transform.Find("stick").GetComponent<RectTransform>().sizeDelta = new Vector2(20, rank_stick_size(int.Parse(rank_rate[i])));
                        rank_list_obj.transform.Find("stick").transform.Find("rank").GetComponent<Text>().text = rank_rate[i];
                    }
                    // The found chart object is scrolled to its right end; because rank_is_first
                    // is cleared right after, the reassigned field never changes where bars are
                    // created.
                    rank_content_list = GameObject.Find("chart_detail_rank");
                    rank_content_list.GetComponent<ScrollRect>().horizontalNormalizedPosition = 1f;
                    rank_is_first = false;

                }

                break;

            case "playtime":
                detail_con.SetActive(false);
                rank_con.SetActive(false);
                playtime_con.SetActive(true);
                map_con.SetActive(false);

                detail_btn.GetComponent<Image>().sprite = non_click_img;
                rank_btn.GetComponent<Image>().sprite = non_click_img;
                playtime_btn.GetComponent<Image>().sprite = click_img;
                map_btn.GetComponent<Image>().sprite = non_click_img;
                if(time_is_first)
                {
                    time_all_time.text = all_time;
                    // The total bar is divided once more by 5: 3000 seconds gives 3000 / 10 = 300,
                    // then 60 units high. Bars per entry are 35 wide and not divided.
                    time_stick.GetComponent<RectTransform>().sizeDelta = new Vector2(20, time_stick_size(int.Parse(all_time)) / 5);
                    for (int i = 0; i < time_date.Count; i++)
                    {
                        GameObject time_list_obj = Instantiate(time_con_pref, time_content_list.transform);
                        time_list_obj.transform.Find("date").GetComponent<Text>().text = time_date[i];
                        time_list_obj.transform.Find("stick").GetComponent<RectTransform>().sizeDelta = new Vector2(35, time_stick_size(int.Parse(time_rate[i])));
                        time_list_obj.transform.Find("stick").transform.Find("rank").GetComponent<Text>().text = time_rate[i];
                    }
                    // Transform.Find also reaches inactive children, but GameObject.Find needs the
                    // Canvas object itself to be active.
                    time_content_list = GameObject.Find("Canvas").transform.Find("rank_detail").transform.Find("content").transform.Find("con_playtime").transform.Find("chart").transform.Find("chart_detail_time").gameObject;
                    time_content_list.GetComponent<ScrollRect>().horizontalNormalizedPosition = 1f;
                    time_is_first = false;

                }


                break;

            case "map":
                detail_con.SetActive(false);
                rank_con.SetActive(false);
                playtime_con.SetActive(false);
                map_con.SetActive(true);
                guide_img.SetActive(false);

                detail_btn.GetComponent<Image>().sprite = non_click_img;
                rank_btn.GetComponent<Image>().sprite = non_click_img;
                playtime_btn.GetComponent<Image>().sprite = non_click_img;
                map_btn.GetComponent<Image>().sprite = click_img;

                if(map_is_first)
                {
                    //맵 플레이 그래프
                    float total = 0f;
                    float pos_z = 0f;
                    for (int i = 0; i < pie_values.Count; i++)
                    {
                        total += pie_values[i];

                    }
                    for (int i = 0; i < pie_values.Count; i++)
                    {
                        Image obj = Instantiate(pie_img, pie_bg.transform);
                        obj.color = pie_color[i];
                        // When every count is zero, total is 0 and every slice is left empty.
                        obj.fillAmount = total == 0 ? 0 : pie_values[i] / total;
                        obj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, pos_z));
                        pos_z -= obj.fillAmount * 360;
                    }

                    map_is_first = false;
                }

                


                break;
        }

    }


    /// <summary>
    /// The map number arrives as text; values other than "1" to "5" show guide_img with whatever
    /// sprite it already has.
    /// </summary>
    public void map_photo_up(string name)
    {
        StartCoroutine("map_down", name);
    }

    public void map_photo_down()
    {
        is_map_name_down = false;
        guide_img.SetActive(false);
    }


    /// <summary>
    /// Sets the sprite again every 0.1 s while the flag is true; map_photo_down hides guide_img at
    /// once and the loop ends at its next check, at most 0.1 s later.
    /// </summary>
    public IEnumerator map_down(string name)
    {
        is_map_name_down = true;
        guide_img.SetActive(true);
        while (is_map_name_down)
        {
            switch (name)
            {
                case "1":
                    guide_img.GetComponent<Image>().sprite = s_map_1;
                    break;
                case "2":
                    guide_img.GetComponent<Image>().sprite = s_map_2;
                    break;
                case "3":
                    guide_img.GetComponent<Image>().sprite = s_map_3;
                    break;
                case "4":
                    guide_img.GetComponent<Image>().sprite = s_map_4;
                    break;
                case "5":
                    guide_img.GetComponent<Image>().sprite = s_map_5;
                    break;

            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// rating / 10 is integer division done before the conversion to float, so 1538 gives 153, not
    /// 153.8; time_stick_size below works the same way.
    /// </summary>
    public float rank_stick_size(int rating)
    {
        return rating / 10;

    }

    public float time_stick_size(int time)
    {
        return time / 10;
    }


    /// <summary>
    /// The while loop runs once: both paths end in break, so it only serves as a block that break
    /// can leave. The myid field tells the server whether the selected player is the local player.
    /// </summary>
    IEnumerator data()
    {
        while (true)
        {
            WWWForm form = new WWWForm();
            form.AddField("nick", g_data.click_nick);
            if (g_data.click_nick == g_data.nick)
            {
                form.AddField("myid", "true");
            }
            else
            {
                form.AddField("myid", "false");
            }
            
            WWW www = new WWW(g_data.server_rank_detail, form);
            yield return www;
            // The expected reply is slash-separated: level, play time in seconds, wins, losses
            // and, for the own player, a history list. A failed request (empty reply) changes nothing.
            if (www.text == string.Empty) break;
            string[] split = www.text.Split(new string[] { "/" }, System.StringSplitOptions.None);

            // The row's ranking text goes to rank and the row's rank text to rating, as stored by
            // the row handlers.
            nickname.text = g_data.click_nick;
            lv.text = split[0];
            rank.text = g_data.click_ranking;
            rating.text = g_data.click_rank;
            playtime.text = split[1] + "s";
            all_time = split[1];
            score.text = split[2] + " / " + split[3];
            // TryParse leaves 0 on bad text. 7 wins and 3 losses give 70; 2 and 1 give 66.66,
            // truncated to 66; with both at zero the rate stays 0 instead of dividing by zero.
            float.TryParse(split[2], out float win);
            float.TryParse(split[3], out float lose);
            double win_rate = 0;
            if (win + lose != 0)
            {
                win_rate = System.Math.Truncate((win / (win + lose)) * 100);
            }

            rate.text = win_rate.ToString() + "%";


            // The detail tab is selected first so a tab left open from the local player's view is
            // closed before its button is hidden.
            if (g_data.click_nick != g_data.nick)
            {
                content_active("detail");
                rank_btn_gameobject.SetActive(false);
                playtime_btn_gameobject.SetActive(false);
                map_gameobject.SetActive(false);
            }
            else
            {
                rank_btn_gameobject.SetActive(true);
                playtime_btn_gameobject.SetActive(true);
                map_gameobject.SetActive(true);
                // The history field has its brackets and quotes removed and is split on commas;
                // each non-empty entry is #-separated into date, time, id, result, rating and a
                // character list, and needs at least six parts or indexing throws.
                string temp = split[4];
                time_date.Clear(); rank_date.Clear(); time_rate.Clear(); rank_rate.Clear(); pie_values.Clear();
                map_1 = map_2 = map_3 = map_4 = map_5 = 0;
                temp = temp.Replace("[", string.Empty);
                temp = temp.Replace("]", string.Empty);
                temp = temp.Replace("\"", string.Empty);
                string[] temp_split = temp.Split(new string[] { "," }, System.StringSplitOptions.None);
                for (int i = 0; i < temp_split.Length; i++)
                {
                    if (temp_split[i] != string.Empty)
                    {
                        string[] temp_split_2 = temp_split[i].Split(new string[] { "#" }, System.StringSplitOptions.None);
                        string date = temp_split_2[0];
                        string time = temp_split_2[1];
                        string id = temp_split_2[2];
                        string result = temp_split_2[3];
                        string rate_2 = temp_split_2[4];
                        string character = temp_split_2[5];
                        // Date text aa-bb-cc@dd keeps only the second and third parts joined and
                        // cut at the first @, giving bbcc.
                        string[] date_split = date.Split(new string[] { "-" }, System.StringSplitOptions.None);
                        string date_2 = date_split[1] + date_split[2];
                        string[] date_3 = date_2.Split(new string[] { "@" }, System.StringSplitOptions.None);
                        time_date.Add(date_3[0]);
                        rank_date.Add(date_3[0]);
                        // Only the part before the first dot is kept, so 123.45 becomes 123.
                        string[] time_split = time.Split(new string[] { "." }, System.StringSplitOptions.None);
                        time_rate.Add(time_split[0]);
                        rank_rate.Add(rate_2);
                        // The character list is @-separated map:nickname pairs; only pairs naming
                        // the local player count toward a map, and map numbers outside 1 to 5
                        // count nowhere.
                        string[] play_data = character.Split(new string[] { "@" }, System.StringSplitOptions.None);
                        for (int k = 0; k < play_data.Length; k++)
                        {
                            string[] character_value = play_data[k].Split(new string[] { ":" }, System.StringSplitOptions.None);
                            if (character_value[1] == g_data.nick)
                            {
                                switch (character_value[0])
                                {
                                    case "1":
                                        map_1++;
                                        break;
                                    case "2":
                                        map_2++;
                                        break;
                                    case "3":
                                        map_3++;
                                        break;
                                    case "4":
                                        map_4++;
                                        break;
                                    case "5":
                                        map_5++;
                                        break;


                                }


                            }
                        }



                    }
                }
                // The lists, counts and pie_values are emptied above, so each load starts afresh.
                // The pie is drawn only once anyway.
                all_game_count = map_1 + map_2 + map_3 + map_4 + map_5;
                pie_values.Add(map_1);
                pie_values.Add(map_2);
                pie_values.Add(map_3);
                pie_values.Add(map_4);
                pie_values.Add(map_5);
                // Shares are truncated, so 1 of 3 games shows 33%; the zero test also avoids 0 / 0
                // when no game was counted.
                if (map_1 != 0)
                {
                    map_1_rate.text = System.Math.Truncate(map_1 / all_game_count * 100).ToString() + "%";
                }
                else
                {
                    map_1_rate.text = "0%";
                }

                if (map_2 != 0)
                {
                    map_2_rate.text = System.Math.Truncate(map_2 / all_game_count * 100).ToString() + "%";
                }
                else
                {
                    map_2_rate.text = "0%";
                }

                if (map_3 != 0)
                {
                    map_3_rate.text = System.Math.Truncate(map_3 / all_game_count * 100).ToString() + "%";
                }
                else
                {
                    map_3_rate.text = "0%";
                }

                if (map_4 != 0)
                {
                    map_4_rate.text = System.Math.Truncate(map_4 / all_game_count * 100).ToString() + "%";
                }
                else
                {
                    map_4_rate.text = "0%";
                }

                if (map_5 != 0)
                {
                    map_5_rate.text = System.Math.Truncate(map_5 / all_game_count * 100).ToString() + "%";
                }

                else
                {
                    map_5_rate.text = "0%";
                }
            }

            // The add-friend icon is hidden only when the selected nickname is already in
            // friend_request_list; a null list counts as no request.
            if (g_data.friend_request_list == null)
            {
                friend_add_icon.SetActive(true);
            }
            else if (g_data.friend_request_list.Contains(g_data.click_nick))
            {
                friend_add_icon.SetActive(false);
            }
            else
            {
                friend_add_icon.SetActive(true);
            }


            break;
        }
    }

}
