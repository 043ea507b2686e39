/*
 * Drives one stickman fighter from a handful of public state fields. Start caches child
 * transforms, the bullet template and tcp_map, then resets combat state. Each physics step,
 * FixedUpdate turns the string state in type, together with the isatt, isjump and weapon_number
 * flags, into Animator booleans, facing scale and name text. Collision and trigger callbacks pick
 * a hit direction and subtract hp through hp_dis, which does nothing while room_name is "waiting"
 * or immortal is set. Corutins does the timed work: ending the hit cooldown, disabling the object
 * after death, firing AK47 bursts and throwing a held grenade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class stickman : MonoBehaviour
{
    /// <summary>
    /// Plays the hit sound in hp_dis and the gunshot sound in each AK47 shot.
    /// </summary>
    public sound_stick sound_stick; 
    public g_debug g_debug;
    public Animator animator;
    /// <summary>
    /// Set in Start to this object; the die branch of Corutins deactivates it one second after
    /// death.
    /// </summary>
    public GameObject my;
    public Transform my_transform;
    public Transform my_name;
    public Transform my_gun_point;
    /// <summary>
    /// Taken in Start from the scene object item/bullet rather than from an asset; each AK47 shot
    /// clones it.
    /// </summary>
    public GameObject bullet_prefeb;

    /// <summary>
    /// When empty, FixedUpdate shows the local g_data.nick above the fighter; otherwise it shows
    /// this name, except while type is ninja or reinsert.
    /// </summary>
    public string str_my_name = string.Empty;

    /// <summary>
    /// State read by the FixedUpdate switch: idle, run_left, run_right, atted_left, atted_right,
    /// die, ninja or reinsert; any other value leaves the Animator booleans as they were.
    /// </summary>
    public string type;
    public string room_name;
    public int JumpCount;
    /// <summary>
    /// Starts at 10, and FixedUpdate forces type to die at 0 or below. A sword hit costs 6, so two
    /// hits kill (10 → 4 → -2); a bullet costs 3, so the fourth kills (10 → 7 → 4 → 1 → -2); a mace
    /// costs 10 and kills at once.
    /// </summary>
    public int hp;
    public bool immortal;

    public bool isGround = true;
    public bool isjump;
    public bool isatt;
    public int att_count;
    public bool is_att_next;
    /// <summary>
    /// Hit cooldown: set when a sword or bullet hit lands and cleared 0.5 s later by
    /// Corutins("atted"); sword and bullet hits are ignored while it is set.
    /// </summary>
    public bool is_atted;
    /// <summary>
    /// Makes sure the die coroutine is started only once, although type stays "die" on every later
    /// step.
    /// </summary>
    public bool is_die_first;
    /// <summary>
    /// Only while this is true does touching an iron_mace do damage.
    /// </summary>
    public bool is_obstacle_load;

    /// <summary>
    /// 0 is unarmed, 1 is the AK47 (set by touching an ak47-tagged collider) and 2 starts a grenade
    /// throw; FixedUpdate also copies it into the Animator's weapon integer.
    /// </summary>
    public int weapon_number;
    /// <summary>
    /// Guard flags: while isatt stays true, FixedUpdate starts a new AK47 or grenade coroutine only
    /// after the previous one has cleared its flag.
    /// </summary>
    public bool is_ak47_shot;
    public bool is_grenade_shot;
    /// <summary>
    /// Counts finished AK47 bursts; the third burst returns weapon_number to 0 and resets this
    /// count.
    /// </summary>
    public int ak47_count;

    public SpriteRenderer shoes_r;

    tcp_map tcp_map;

    /// <summary>
    /// room_name starts as "waiting", so hp_dis ignores all damage until another script changes it.
    /// </summary>
    void Start ()
    {
        animator = GetComponent<Animator>();
        my = gameObject;
        my_transform = GetComponent<Transform>();
        // The object needs children named NAME and gun_point; Find returns null for a missing
        // child and the following GetComponent call then throws.
        my_name = my_transform.Find("NAME").GetComponent<Transform>();
        my_gun_point = my_transform.Find("gun_point").GetComponent<Transform>();
        bullet_prefeb = GameObject.Find("item").transform.Find("bullet").gameObject;

        tcp_map = GameObject.Find("TCP_SEND").transform.GetComponent<tcp_map>();

        type = "idle";
        JumpCount = 1;
        isjump = false;
        isatt = false;
        att_count = 0;

        is_att_next = false;
        weapon_number = 0;
        is_atted = false;

        room_name = "waiting";

        is_die_first = false;
        is_ak47_shot = false;

        is_obstacle_load = false;

        is_grenade_shot = false;

        hp = 10;
        immortal = false;
    }


    /// <summary>
    /// Runs in a fixed order: death check, weapon coroutines, die coroutine, Animator weapon and
    /// body mass, the state switch, held grenade scale, then the name label.
    /// </summary>
    private void FixedUpdate()
    {
        #region "아이템"

        // Checked before the die branch below, so the die coroutine starts on the same step that
        // hp reaches 0.
        if (hp <= 0)
        {
            type = "die";
        }

        // A full AK47 burst takes 3 × 0.1 s plus a 2 s pause, about 2.3 s, before is_ak47_shot is
        // cleared and a held attack can start another.
        if (isatt == true)
        {
            // 총&수류탄 발사 처리하는 곳
            if (weapon_number == 1 && !is_ak47_shot)
            {
                is_ak47_shot = true;
                StartCoroutine("Corutins","ak47");
            }
            else if(weapon_number == 2 && !is_grenade_shot)
            {
                is_grenade_shot = true;
                StartCoroutine("Corutins", "grenade");
            }
        }

        #endregion

        // Deactivates the object one second later through Corutins("die").
        if (type == "die" && is_die_first == false)
        {
            StartCoroutine("Corutins", "die");
            is_die_first = true;
        }

        // 총 든 포지션 변경해주기
        animator.SetInteger("weapon", weapon_number);

        // Body mass is 1 while holding the AK47 and 0.5 otherwise, rewritten every step.
        if(weapon_number == 1)
        {
            gameObject.GetComponent<Rigidbody2D>().mass = 1;
        }
        else
        {
            gameObject.GetComponent<Rigidbody2D>().mass = 0.5f;
        }

        // Facing is set by the sign of localScale.x: 0.6 for the left states and -0.6 for the
        // right ones. The name child gets the matching sign (1 or -1), so its world x scale is 0.6
        // × 1 or -0.6 × -1, positive either way, and the text is never mirrored.
        switch (type)
        {
            case "idle":

                if (isatt == true)
                {
                    animator.SetBool("run", false);
                    animator.SetBool("jump", false);
                    animator.SetBool("atted", false);
                    animator.SetBool("die", false);
                    animator.SetBool("att", true);
                }
                else
                {
                    animator.SetBool("run", false);
                    animator.SetBool("jump", false);
                    animator.SetBool("atted", false);
                    animator.SetBool("die", false);
                    animator.SetBool("att", false);
                    // Only idle without attacking, ninja and reinsert turn the shoe flip off; the
                    // running, jumping and hit branches turn it on.
                    shoes_r.flipX = false;
                }
                
                break;

            case "run_left":

                if (isatt == true && !isjump) // 앉아서 공격 중
                {
                    animator.SetBool("run", false);
                    animator.SetBool("jump", false);
                    animator.SetBool("atted", false);
                    animator.SetBool("die", false);
                    animator.SetBool("att", true);
                    // The grounded attack branch leaves shoes_r.flipX as it was.
                    my_transform.localScale = new Vector3(0.6f, 0.6f, 1);
                    my_name.localScale = new Vector3(1, 1, 1);
                }
                else if (isatt == true && isjump == true) // 점프중 공격 중
                {
                    animator.SetBool("run", false);
                    animator.SetBool("jump", true);
                    animator.SetBool("atted", false);
                    animator.SetBool("die", false);
                    animator.SetBool("att", false);
                    my_transform.localScale = new Vector3(0.6f, 0.6f, 1);
                    my_name.localScale = new Vector3(1, 1, 1);
                    shoes_r.flipX = true;
                }
                else // 기본 달리는 모션
                {
                    animator.SetBool("run", true);
                    animator.SetBool("jump", false);
                    animator.SetBool("atted", false);
                    animator.SetBool("die", false);
                    animator.SetBool("att", false);
                    my_transform.localScale = new Vector3(0.6f, 0.6f, 1);
                    my_name.localScale = new Vector3(1, 1, 1);
                    shoes_r.flipX = true;
                }

                break;

            case "run_right":

                if (isatt == true && !isjump) // 앉아서 공격 중
                {
                    animator.SetBool("run", false);
                    animator.SetBool("jump", false);
                    animator.SetBool("atted", false);
                    animator.SetBool("die", false);
                    animator.SetBool("att", true);
                    // Same as run_left with the x scales negated, which mirrors the body to face
                    // the other way.
                    my_transform.localScale = new Vector3(-0.6f, 0.6f, 1);
                    my_name.localScale = new Vector3(-1, 1, 1);
                }
                else if (isatt == true && isjump == true) // 점프중 공격 중
                {
                    animator.SetBool("run", false);
                    animator.SetBool("jump", true);
                    animator.SetBool("atted", false);
                    animator.SetBool("die", false);
                    animator.SetBool("att", false);
                    my_transform.localScale = new Vector3(-0.6f, 0.6f, 1);
                    my_name.localScale = new Vector3(-1, 1, 1);
                    shoes_r.flipX = true;
                }
                else // 기본 달리는 모션
                {
                    animator.SetBool("run", true);
                    animator.SetBool("jump", false);
                    animator.SetBool("atted", false);
                    animator.SetBool("die", false);
                    animator.SetBool("att", false);
                    my_transform.localScale = new Vector3(-0.6f, 0.6f, 1);
                    my_name.localScale = new Vector3(-1, 1, 1);
                    shoes_r.flipX = true;
                }

                break;

            case "atted_left":
                animator.SetBool("run", false);
                animator.SetBool("jump", false);
                animator.SetBool("atted", true);
                animator.SetBool("die", false);
                animator.SetBool("att", false);
                my_transform.localScale = new Vector3(0.6f, 0.6f, 1);
                my_name.localScale = new Vector3(1, 1, 1);

                shoes_r.flipX = true;

                break;

            case "atted_right":

                animator.SetBool("run", false);
                animator.SetBool("jump", false);
                animator.SetBool("atted", true);
                animator.SetBool("die", false);
                animator.SetBool("att", false);
                my_transform.localScale = new Vector3(-0.6f, 0.6f, 1);
                my_name.localScale = new Vector3(-1, 1, 1);
                shoes_r.flipX = true;

                break;

            case "die":
                animator.SetBool("run", false);
                animator.SetBool("jump", false);
                animator.SetBool("atted", false);
                animator.SetBool("die", true);
                animator.SetBool("att", false);

                break;


            // The name label is replaced by a fixed text here, and the block at the end of
            // FixedUpdate skips these two states so the nickname does not overwrite it.
            case "ninja": // 탈주자, 나가고 있습니다 에 닉네임과 닌자
                animator.SetBool("run", false);
                animator.SetBool("jump", false);
                animator.SetBool("atted", false);
                animator.SetBool("die", false);
                animator.SetBool("att", false);
                shoes_r.flipX = false;
                my_name.GetComponent<TextMesh>().text = "탈주";
                break;

            case "reinsert": // 재접속 시도, 재 접속 시도 에 닉네임과 ????
                animator.SetBool("run", false);
                animator.SetBool("jump", false);
                animator.SetBool("atted", false);
                animator.SetBool("die", false);
                animator.SetBool("att", false);
                shoes_r.flipX = false;
                my_name.GetComponent<TextMesh>().text = "연결중";
                break;
        }

        // A grenade child that is still held gets a scale whose x sign follows the body's, with z
        // kept at 20.
        if (transform.Find("grenade") != null)
        {
            if (transform.localScale.x > 0)
            {
                transform.Find("grenade").localScale = new Vector3(0.5f, 0.5f, 20);
            }
            else
            {
                transform.Find("grenade").localScale = new Vector3(-0.5f, 0.5f, 20);
            }
        }

        // Rewritten each step, so a change to str_my_name or g_data.nick shows up on the next
        // physics step.
        if (type != "ninja" && type != "reinsert")
        {
            if (str_my_name == string.Empty) my_name.GetComponent<TextMesh>().text = g_data.nick;
            else my_name.GetComponent<TextMesh>().text = str_my_name;
        }

    }

    #region "Hit"
    /// <summary>
    /// Needs a collider tagged iron_mace; 10 damage equals the full starting hp.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.transform.tag == "iron_mace" && is_obstacle_load)
        {
            hp_dis(10);
        }
    }

    /// <summary>
    /// Runs on every physics step while overlapping, so a hitbox that is already touching still
    /// lands once the attacker's isatt turns true. The box's parent must carry a stickman
    /// component.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.transform.tag == "enemy_att_box" && is_atted == false)
        {
            // The hitbox only hurts while its owner is attacking.
            if (collision.transform.parent.GetComponent<stickman>().isatt == false)
                return;
            is_atted = true;
            hp_dis(6);
            StartCoroutine("Corutins", "atted");
            // The hit side comes from the attacker box's x against ours: box further left gives
            // atted_left, further right gives atted_right, and an equal x leaves type unchanged.
            float name_x = collision.transform.position.x;
            if (name_x < my_transform.position.x)
            {
                type = "atted_left";
            }
            else if (name_x > my_transform.position.x)
            {
                type = "atted_right";
            }
        }
    }

    /// <summary>
    /// Landing on an object tagged Ground or box restores the single jump and clears isjump.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag.Equals("Ground") || collision.gameObject.tag.Equals("box"))
        {
            isGround = true;
            JumpCount = 1;
            isjump = false;
        }

        // Picking up an AK47 does not reset ak47_count, so bursts left over from an earlier pickup
        // still count toward the third.
        if (collision.transform.tag == "ak47")
        {
            weapon_number = 1;
        }

        // Bullets use the same cooldown and side rule as sword hits, for 3 damage.
        if(collision.transform.tag == "bullet" && is_atted == false)
        {
            is_atted = true;
            hp_dis(3);
            StartCoroutine("Corutins", "atted");
            float name_x = collision.transform.position.x;
            if (name_x < my_transform.position.x)
            {
                type = "atted_left";
            }
            else if (name_x > my_transform.position.x)
            {
                type = "atted_right";
            }
        }
    }

    #endregion

    /// <summary>
    /// Nothing clamps hp, so it can go below zero; FixedUpdate treats any value of 0 or less as
    /// dead.
    /// </summary>
    public void hp_dis(int damage)
    {
        // The hit sound plays even when the checks below block the damage.
        sound_stick.be_att_start();
        // 방이 아직 로비에 있거나 보호모드면 거를것
        if(room_name == "waiting")
        {
            return;
        }
        if(immortal == true)
        {
            return;
        }
        else
        {
            hp -= damage;
        }
    }

    /// <summary>
    /// The parameter type hides the field type, so every check inside tests the requested job and
    /// never the fighter's state.
    /// </summary>
    public IEnumerator Corutins(string type)
    {
        if (type == "atted")
        {
            // Each while(true) here runs its body once: one wait, one action, then yield break.
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                is_atted = false;
                yield break;
            }
        }
        else if (type == "atted_ak47")
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                is_atted = false;
                yield break;
            }
        }
        else if (type == "die")
        {
            // Waits one second so the die animation set by FixedUpdate can play before the object
            // is deactivated.
            while (true)
            {
                yield return new WaitForSeconds(1f);
                my.SetActive(false);
                yield break;
            }
        }
        else if(type == "ak47")
        {
            // Fires three bullets 0.1 s apart from gun_point at z 1, with the direction read again
            // before each shot.
            int shot_count = 0;

            while (shot_count < 3)
            {
                sound_stick.gun_shot_play();

                Vector3 shot_pos = new Vector3(my_gun_point.position.x, my_gun_point.position.y, 1);
                GameObject clone = Instantiate(bullet_prefeb, shot_pos, Quaternion.identity);
                Rigidbody2D clone_rigid = clone.GetComponent<Rigidbody2D>();
                // A negative x scale (the run_right facing) sends the bullet toward +x with an
                // impulse of 2 and an unflipped sprite; a positive one mirrors both.
                if (my_transform.localScale.x < 0)
                {
                    clone.transform.localScale = new Vector3(1, 1, 1);
                    clone_rigid.AddForce(new Vector3(2, 0, 0), ForceMode2D.Impulse);
                }
                else if (my_transform.localScale.x > 0)
                {
                    clone.transform.localScale = new Vector3(-1, 1, 1);
                    clone_rigid.AddForce(new Vector3(-2, 0, 0), ForceMode2D.Impulse);

                }
                shot_count++;
                yield return new WaitForSeconds(0.1f);
            }
            // Cooldown after the burst. Example: the third finished burst makes ak47_count 3,
            // which drops the weapon to 0 and resets the count.
            yield return new WaitForSeconds(2f);
            ak47_count++;
            if(ak47_count >= 3)
            {
                weapon_number = 0;
                ak47_count = 0;
            }
            // Cleared last so FixedUpdate cannot start a new burst during the cooldown.
            is_ak47_shot = false;
        }
        else if(type == "grenade")    
        {
            // Throws the held grenade child once: it is freed from the fighter and pushed out, and
            // the fighter is disarmed 0.1 s later.
            g_debug.log("stickman.cs ==> 수류탄 던짐?", "던짐");
            // Runs at most once, because the flag is cleared at the top of the loop.
            while (is_grenade_shot == true)
            {
                is_grenade_shot = false;
                Vector3 shot_pos = new Vector3(my_gun_point.position.x, my_gun_point.position.y+1, 20);
                // With no grenade child there is nothing to throw; the fighter is only disarmed
                // after the short wait.
                if(my_transform.Find("grenade") == null)
                {
                    yield return new WaitForSeconds(0.1f);
                    weapon_number = 0;
                    yield break;
                }
                else
                {
                    GameObject grenade = my_transform.Find("grenade").gameObject;
                    grenade.GetComponent<Animator>().enabled = true;
                    grenade.transform.position = shot_pos;
                    grenade.GetComponent<grenade>().grenade_is_mine = false;
                    grenade.AddComponent<Rigidbody2D>();
                    grenade.AddComponent<BoxCollider2D>();
                    // Reparenting under map makes the grenade stop following the fighter once it
                    // has its own Rigidbody2D and collider.
                    grenade.transform.parent = GameObject.Find("map").transform;
                    // The throw follows the same sign rule as bullets: an impulse of 5 sideways
                    // and 1.5 up, toward +x when the body's x scale is negative.
                    if (my_transform.localScale.x < 0)
                    {
                        grenade.transform.localScale = new Vector3(0.5f, 0.5f, 20);
                        grenade.GetComponent<Rigidbody2D>().AddForce(new Vector3(5, 1.5f, 20), ForceMode2D.Impulse);
                    }
                    else if (my_transform.localScale.x > 0)
                    {
                        grenade.transform.localScale = new Vector3(-0.5f, 0.5f, 20);
                        grenade.GetComponent<Rigidbody2D>().AddForce(new Vector3(-5, 1.5f, 20), ForceMode2D.Impulse);
                    }
                }
                yield return new WaitForSeconds(0.1f);
                weapon_number = 0;
                yield break;
            }
        }
    }
}
