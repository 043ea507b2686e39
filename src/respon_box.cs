/*
 * Builds a stack of 56 boxes, freezes it, then drops grenades at times set by tcp_map. Update
 * starts the box coroutine once, picking a normal or re-insert layout from is_re_insert_box. When
 * the coroutine ends it sets is_grenade_create, and from then on Update calls grenade_create every
 * frame. Box names go into tcp_map.unbroken_box_list, which att_point_box reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class respon_box : MonoBehaviour
{
    public g_debug g_debug;
    public GameObject box_prefebs;
    /// <summary>
    /// danger_boom also raises this, and nothing here resets it, so the normal loops run only until
    /// it reaches 42 and then 56.
    /// </summary>
    public int count;
    bool is_first_ck;
    public GameObject grenade;
    private tcp_map tcp_map;

    public GameObject skull;
    public List<GameObject> box_list = new List<GameObject>();
    public List<GameObject> map_grenade_list = new List<GameObject>();
    public List<GameObject> ct_grenade_list = new List<GameObject>();

    private bool is_box_create;
    private bool is_grenade_create;

    /// <summary>
    /// Each flag lets its grenade count fire once, even though grenade_create sees the same count
    /// on many frames.
    /// </summary>
    bool is_30;
    bool is_40;
    bool is_50;
    bool is_100;
    private void OnEnable()
    {
        skull.SetActive(false);

        if (!is_first_ck)
            is_first_ck = true;

        tcp_map = GameObject.Find("TCP_SEND").transform.GetComponent<tcp_map>();
    }

    private void OnDisable()
    {
        // The lists keep destroyed entries, and a destroyed object compares equal to null, so
        // these checks skip them.
        for (int i = 0; i < box_list.Count; i++)
        {
            if (box_list[i] != null)
                Destroy(box_list[i]);
        }
        for (int i = 0; i < map_grenade_list.Count; i++)
        {
            if (map_grenade_list[i] != null)
                Destroy(map_grenade_list[i]);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!is_first_ck)
            return;

        g_debug.log("resopn_box ===> g_data.is_ingame", tcp_map.is_re_insert_box.ToString());
        if (!is_box_create && !tcp_map.is_re_insert_box)
        {
            StartCoroutine("cor", "normal");
            is_box_create = true;
        }
        else if (!is_box_create && tcp_map.is_re_insert_box)
        {
            StartCoroutine("cor", "re_insert");
            is_box_create = true;
        }

        if (is_grenade_create)
            grenade_create();
    }

    public IEnumerator cor(string type)
    {
        if (type == "normal")
        {
            // Every box starts at y 4, and x steps by 1.2 before each spawn and wraps to 28 at 44,
            // so the first box lands at 29.2, the thirteenth at 43.6 and the fourteenth at 28.
            float x = 28f;
            float y = 4f;

            // 가로로 42개
            while (count < 42)
            {
                x += 1.2f;
                if (x >= 44)
                {
                    x = 28;
                }


                GameObject obj = Instantiate(box_prefebs, new Vector3(x, y, 1), Quaternion.identity);
                obj.name = "box " + count;
                count++;
                box_list.Add(obj);
                tcp_map.unbroken_box_list.Add(obj.name);
                yield return new WaitForSeconds(0.03f);
            }

            // 나머지는 14개를 7개씩 2줄 성을 쌓음
            while (count < 56)
            {
                x += 2.4f;
                if (x >= 44)
                {
                    x = 28;
                }

                GameObject obj = Instantiate(box_prefebs, new Vector3(x, y, 1), Quaternion.identity);
                obj.name = "box " + count;
                count++;
                box_list.Add(obj);
                tcp_map.unbroken_box_list.Add(obj.name);
                yield return new WaitForSeconds(0.03f);
            }
            yield return new WaitForSeconds(3f);
        }
        else if (type == "re_insert")
        {
            // Box 0 lands at 29.4 and box 12 at 43.8, then box 13 wraps to 28 and y rises 1.1,
            // giving rows of 14 at -4.9, -3.8 and -2.7.
            float x = 28.2f;
            float y = -4.9f;
            int box_count = 0;
            // 가로로 42개
            while (box_count < 42)
            {
                x += 1.2f;
                if (x >= 44)
                {
                    x = 28;
                }


                GameObject obj = Instantiate(box_prefebs, new Vector3(x, y, 1), Quaternion.identity);
                // Names come from the local box_count, so they run from box 0 to box 55 whatever
                // count holds.
                obj.name = "box " + box_count;
                box_list.Add(obj);
                tcp_map.unbroken_box_list.Add(obj.name);
                if (box_count == 13)
                {
                    y += 1.1f;
                }
                if (box_count == 27)
                {
                    y += 1.1f;
                }
                if (box_count == 41)
                {
                    y += 1.1f;
                }

                box_count++;
                yield return new WaitForSeconds(0.01f);
            }

            // 나머지는 14개를 7개씩 2줄 성을 쌓음
            while (box_count < 56)
            {
                // From 28 the 2.4 step puts boxes 42 to 47 at 30.4 through 42.4 on a fourth row at
                // -1.6, and box 48 wraps to 28 one row higher.
                x += 2.4f;
                if (x >= 44)
                {
                    x = 28;
                }

                GameObject obj = Instantiate(box_prefebs, new Vector3(x, y, 1), Quaternion.identity);
                obj.name = "box " + box_count;
                box_list.Add(obj);
                tcp_map.unbroken_box_list.Add(obj.name);
                if (box_count == 47)
                {
                    y += 1.1f;
                }
                box_count++;
                yield return new WaitForSeconds(0.01f);
            }
            yield return new WaitForSeconds(3f);
        }

        // After the 3 second wait the boxes become static so the stack stops moving, and only then
        // does grenade placement begin.
        for (int i = 0; i < box_list.Count; i++)
        {
            box_list[i].GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }
        is_grenade_create = true;
    }

    void grenade_create()
    {
        // Example: grenade_pos "1_3" sets areas a and c to 30.5 and 42.5 and leaves b at 0; parts
        // other than 1, 2 and 3 are ignored.
        string[] str = tcp_map.grenade_pos.Split(new string[] { "_" }, System.StringSplitOptions.None);
        float a_area_x = 0;
        float b_area_x = 0;
        float c_area_x = 0;

        for (int i = 0; i < str.Length; i++)
        {
            switch (str[i])
            {
                case "1":
                    a_area_x = 30.5f;
                    break;
                case "2":
                    b_area_x = 35.25f;
                    break;
                case "3":
                    c_area_x = 42.5f;
                    break;
                default: break;
            }
        }

        float x = 0;

        switch (tcp_map.grenade_count)
        {
            case "30":
                if (is_30)
                    break;

                // If this count's area was not listed, x stays 0 and no grenade spawns, yet the
                // flag still marks the count as used.
                x = a_area_x;
                is_30 = true;
                break;
            case "40":
                if (is_40)
                    break;

                x = b_area_x;
                is_40 = true;
                break;
            case "50":
                if (is_50)
                    break;

                x = c_area_x;
                is_50 = true;
                break;
            case "95":
                skull.SetActive(true);
                break;
            case "100":
                if (is_100)
                    break;

                StartCoroutine("danger_boom");
                is_100 = true;
                // Clearing is_grenade_create ends the per-frame calls from Update, so nothing here
                // runs after 100.
                is_grenade_create = false;
                break;
        }

        if (x != 0)
        {
            GameObject grenade1 = Instantiate(grenade, new Vector3(x, 4, 1), Quaternion.identity);
            grenade1.name = "grenade";
            grenade1.transform.parent = transform.gameObject.transform;
            map_grenade_list.Add(grenade1);
            // The grenade prefab must have a child named count_down with an Animator, whose boom
            // bool is set to true.
            GameObject count_down = grenade1.transform.Find("count_down").gameObject;
            count_down.GetComponent<Animator>().SetBool("boom", true);
            grenade1.AddComponent<grenade_boom>();
        }
    }

    IEnumerator danger_boom()
    {
        tcp_map.sound_queue.Enqueue("danger_mode");
        int x = 28;
        skull.SetActive(true);

        // Spawns grenades one second apart at x 28, 30 and so on up to 42, eight in all; after 42,
        // x hits 44, the skull hides and danger_mode_stop is queued.
        while (tcp_map.game_count < 0)
        {
            GameObject grenade1 = Instantiate(grenade, new Vector3(x, 4, 1), Quaternion.identity);
            grenade1.name = "grenade";
            grenade1.transform.parent = gameObject.transform;
            count++;
            map_grenade_list.Add(grenade1);
            GameObject count_down = grenade1.transform.Find("count_down").gameObject;
            count_down.GetComponent<Animator>().SetBool("boom", true);
            grenade1.AddComponent<grenade_boom>();
            x += 2;
            if (x >= 44)
            {
                skull.SetActive(false);
                tcp_map.sound_queue.Enqueue("danger_mode_stop");
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
        skull.SetActive(false);
    }

    private void OnDestroy()
    {
        // Queues danger_mode_stop on destruction whether or not danger_boom finished.
        tcp_map.sound_queue.Enqueue("danger_mode_stop");
    }
}
