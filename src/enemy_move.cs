/*
 * Turns queued network messages about other players into on-screen opponents and keeps their
 * animation state in step. Each frame, Update locks the client's game_q, and q_progress drains the
 * messages present at that moment. Each message is a slash-separated record of id, state code,
 * jump flag, attack flag, weapon number and color letter. The first accepted record for an id
 * spawns a copy of the client's player prefab into one of three slots, registers it in the
 * client's enemy_hash and enemy_object, and writes its costume into g_store. Later records for
 * that id go through enemy_setting to update the existing stickman, after i_type, i_bool and
 * color_rgba have decoded the compact fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class enemy_move : MonoBehaviour
{

    /// <summary>
    /// Shared client component found in Start; its queue, id list and lookup dictionaries are all
    /// read and written here, so Start must have run before Update uses it.
    /// </summary>
    private TCP_Client TCP;

    /// <summary>
    /// Instances for the three opponent slots; each slot is filled once and its matching
    /// is_enemyN_create flag then stays true, so this component spawns at most three opponents.
    /// </summary>
    private GameObject enemy1;
    private GameObject enemy2;
    private GameObject enemy3;

    /// <summary>
    /// The first false flag, checked in order 1, 2, 3, decides which slot receives the next new
    /// opponent.
    /// </summary>
    public bool is_enemy1_create;
    public bool is_enemy2_create;
    public bool is_enemy3_create;
    static Dictionary<string, int> pt;
    static Dictionary<string, int> pu;


    void Start()
    {
        // Looks up the object by its scene name; if no object called TCP_SEND exists, Find returns
        // null and this line throws, leaving TCP unset.
        TCP = GameObject.Find("TCP_SEND").GetComponent<TCP_Client>();
        
    }

    // Update is called once per frame
    void Update()
    {
        // Messages are only handled once the client knows at least one opponent id; until then
        // they stay queued. The lock on game_q serializes this pass with any other code that locks
        // the same queue object.
        if (TCP.enemy_list.Count > 0)
            lock (TCP.game_q) q_progress();

    }

    private void q_progress()
    {
        if (TCP.game_q.Count == 0)
        {
            return;
        }
        // Counting first bounds the loop to the messages present when the pass begins.
        int count = TCP.game_q.Count;
        for (int i = 0; i < count; i++)
        {
            string str = (string)TCP.game_q.Dequeue();

            // A null entry ends this pass; anything still queued behind it is left for the next
            // frame.
            if (str == null)
            {
                break;
            }


            // Expected layout is id/type/jump/attack/weapon/color; for example, fields p1, 2, t,
            // f, 0, R decode to run_right, true and false, with color R. Fewer than four fields
            // makes the decoding below throw. word[5] is read only when spawning, and word[4] only
            // when updating.
            string[] word = str.Split(new string[] { "/" }, System.StringSplitOptions.None);




            // Codes are rewritten in place to the names that enemy_setting and stickman expect.
            word[1] = i_type(word[1]);
            word[2] = i_bool(word[2]);
            word[3] = i_bool(word[3]);


            // Records whose id is not in the client's enemy_list are dequeued and dropped.
            if (TCP.enemy_list.Contains(word[0]))
            {


                // A missing id leaves check false, so it is handled the same as an id whose
                // opponent has not yet been spawned.
                TCP.enemy_charactor.TryGetValue(word[0], out bool check);


                if (check == false)
                {
                    if (!is_enemy1_create)
                    {


                        // Clones the client's player prefab at a fixed spawn point; the static
                        // body type keeps the physics simulation from moving it.
                        enemy1 = Instantiate(TCP.my, new Vector3(-18f, 18f, 1f), Quaternion.identity);

                        enemy1.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                        SpriteRenderer sp1 = enemy1.GetComponent<SpriteRenderer>();
                        sp1.color = color_rgba(word[5]);
                        enemy1.name = "enemy01";

                        // Dictionary.Add throws if this id already has an object, so each id can
                        // be registered only once.
                        TCP.enemy_hash.Add(word[0], enemy1);

                        // Expects a child named NAME with a TextMesh; the label shows the id in
                        // the same color as the body.
                        TextMesh tm1 = enemy1.transform.Find("NAME").GetComponent<TextMesh>();
                        tm1.text = word[0];
                        tm1.color = color_rgba(word[5]);
                        enemy1.tag = "enemy";
                        enemy1.layer = 8;

                        // The costume entry must exist and hold at least three comma-separated
                        // parts in hat, glasses, shoes order; a missing entry leaves costume null,
                        // and the Split call then throws.
                        TCP.enemy_costume.TryGetValue(word[0], out string costume);
                        string[] costume_word = costume.Split(new string[] { "," }, System.StringSplitOptions.None);

                        // Slot 1 writes g_store's enemy_1 fields, so the slot number ties each
                        // opponent to its own costume fields.
                        g_store.enemy_1_hat = costume_word[0];
                        g_store.enemy_1_glasses = costume_word[1];
                        g_store.enemy_1_shoes = costume_word[2];
                   
                        enemy1.GetComponent<stickman>().str_my_name = word[0];
                        TCP.enemy_object.Add(enemy1);
                        is_enemy1_create = true;

                    }

                    else if (!is_enemy2_create)
                    {

                        
                        // Same steps as slot 1, using the name enemy02 and g_store's enemy_2
                        // costume fields.
                        enemy2 = Instantiate(TCP.my, new Vector3(-18f, 18f, 1f), Quaternion.identity);
                        enemy2.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

                        SpriteRenderer sp2 = enemy2.GetComponent<SpriteRenderer>();
                        sp2.color = color_rgba(word[5]);
                        enemy2.name = "enemy02";
                        TCP.enemy_hash.Add(word[0], enemy2);
                        TextMesh tm2 = enemy2.transform.Find("NAME").GetComponent<TextMesh>();
                        tm2.text = word[0];
                        tm2.color = color_rgba(word[5]);
                        enemy2.tag = "enemy";
                        enemy2.layer = 8;

                        TCP.enemy_costume.TryGetValue(word[0], out string costume);
                        string[] costume_word = costume.Split(new string[] { "," }, System.StringSplitOptions.None);

                        g_store.enemy_2_hat = costume_word[0];
                        g_store.enemy_2_glasses = costume_word[1];
                        g_store.enemy_2_shoes = costume_word[2];

                   
                        enemy2.GetComponent<stickman>().str_my_name = word[0];
                
                        TCP.enemy_object.Add(enemy2);

                        is_enemy2_create = true;
                    }

                    else if (!is_enemy3_create)
                    {
                        
                        // Same steps again for the last slot, using the name enemy03 and g_store's
                        // enemy_3 costume fields.
                        enemy3 = Instantiate(TCP.my, new Vector3(-18f, 18f, 1f), Quaternion.identity);
                        enemy3.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

                        SpriteRenderer sp3 = enemy3.GetComponent<SpriteRenderer>();
                        sp3.color = color_rgba(word[5]);
                        enemy3.name = "enemy03";
                        TCP.enemy_hash.Add(word[0], enemy3);

                        TextMesh tm3 = enemy3.transform.Find("NAME").GetComponent<TextMesh>();
                        tm3.text = word[0];
                        tm3.color = color_rgba(word[5]);
                        enemy3.tag = "enemy";
                        enemy3.layer = 8;

                        TCP.enemy_costume.TryGetValue(word[0], out string costume);
                        string[] costume_word = costume.Split(new string[] { "," }, System.StringSplitOptions.None);

                        g_store.enemy_3_hat = costume_word[0];
                        g_store.enemy_3_glasses = costume_word[1];
                        g_store.enemy_3_shoes = costume_word[2];

                       
                        enemy3.GetComponent<stickman>().str_my_name = word[0];
                        TCP.enemy_object.Add(enemy3);
                        is_enemy3_create = true;
                    }

                    // Remove then Add sets the flag to true whether or not the id was already
                    // present, since Add alone would throw on an existing key. The record that
                    // triggers a spawn does not apply its state fields; they take effect from the
                    // next record for this id.
                    TCP.enemy_charactor.Remove(word[0]);
                    TCP.enemy_charactor.Add(word[0], true);

                }
                else
                {
                    //캐릭터를 생성한 상태라면 해당 캐릭터를 재생성하지 않고 값을 변경한다
                    enemy_setting(word[0], word[1], word[2], word[3], word[4]);
                }
            }
        }
    }

    /// <summary>
    /// Applies one decoded record to an already spawned opponent's stickman. The id must be in
    /// enemy_hash, because a missing entry leaves gb null and GetComponent then throws.
    /// </summary>
    private void enemy_setting(string id, string type, string jump, string att, string weapon)
    {


        TCP.enemy_hash.TryGetValue(id, out GameObject gb);
        stickman st = gb.GetComponent<stickman>();


        // The flags came through i_bool, so they are always the text true or false and parse
        // cleanly; weapon falls back to 0 when it is not an integer.
        bool.TryParse(att, out bool att_b);
        bool.TryParse(jump, out bool jump_t);
        int.TryParse(weapon, out int weapon_i);

        st.isatt = att_b;
        st.isjump = jump_t;


        // Only known state names are copied; an empty string, which i_type returns for an unknown
        // code, leaves the previous type in place.
        switch (type)
        {
            case "idle":
                st.type = "idle";
                break;
            case "run_left":
                st.type = "run_left";
                break;
            case "run_right":
                st.type = "run_right";
                break;
            case "atted_left":
                st.type = "atted_left";
                break;
            case "atted_right":
                st.type = "atted_right";
                break;
            case "die":
                st.type = "die";
                break;

            case "ninja":
                st.type = "ninja";
                break;

            case "reinsert":
                st.type = "reinsert";
                break;
            default:
                break;
        }


        if (jump == "true")
        {
            st.isjump = System.Convert.ToBoolean(jump);
        }
        // Weapon number 1 removes the client's ak_47 object while it is active. Unity's overloaded
        // null check treats a destroyed object as null, so once the destruction has taken effect,
        // later records with weapon 1 skip this block.
        st.weapon_number = weapon_i;
        if (weapon_i == 1 && TCP.ak_47 != null)
        {
            if (TCP.ak_47.activeSelf == true)
            {
                Destroy(TCP.ak_47);
            }
        }



    }

    /// <summary>
    /// Maps the numeric state code to its name, for example 3 to atted_left and 101 to reinsert;
    /// any other code yields an empty string.
    /// </summary>
    private string i_type(string type)
    {
        string str = string.Empty;

        switch (type)
        {
            case "0":
                str = "idle";
                break;
            case "1":
                str = "run_left";
                break;
            case "2":
                str = "run_right";
                break;
            case "3":
                str = "atted_left";
                break;
            case "4":
                str = "atted_right";
                break;
            case "5":
                str = "die";
                break;
            case "99":
                str = "ninja";
                break;
            case "101":
                str = "reinsert";
                break;
            default:
                break;

        }
        return str;
    }

    /// <summary>
    /// Expands the one-letter flag: t gives true, and f or anything else, including an empty field,
    /// gives false.
    /// </summary>
    private string i_bool(string data)
    {
        string str = "false";

        switch (data)
        {
            case "t":
                str = "true";
                break;

            case "f":
                str = "false";
                break;

            default:
                break;

        }
        return str;
    }




    /// <summary>
    /// Maps a color letter to a fixed 0-255 RGBA value, which is converted to Unity's 0-1 Color on
    /// return. An unknown letter returns the default Color32, whose channels, alpha included, are
    /// all zero, so it renders fully transparent.
    /// </summary>
    private Color color_rgba(string color)
    {
        Color32 c1 = new Color32();

        switch (color)
        {
            case "R":
                c1 = new Color32(252, 0, 1, 255);

                break;
            case "B":
                c1 = new Color32(255, 150, 0, 255);
                break;

            case "G":
                c1 = new Color32(51, 252, 93, 255);
                break;


            case "Y":
                c1 = new Color32(252, 252, 255, 255);
                break;

            default:
                break;
        }





        return c1;
    }



}
