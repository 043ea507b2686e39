/*
 * Runs a grenade's fuse and explosion. Start finds the debug logger, tcp_map, sound player and
 * this object's grenade, then starts boom, which waits six seconds, plays the blast, sets is_boom,
 * enlarges the grenade, resets its rotation to zero and starts its boom animation. If
 * grenade_is_mine is set, the object named stickman loses 10 through hp_dis and the coroutine
 * ends; otherwise boxes within radius 3 move from tcp_map's unbroken list to its broken list and
 * the object deactivates 1.1 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class grenade_boom : MonoBehaviour {
    public g_debug g_debug;
    Collider2D[] colliders;
    GameObject explosion_prefebs;
    Rigidbody2D rigid;
    tcp_map tcp_map;
    grenade grenade_sc;
    public sound_stick sound;
    // Use this for initialization
    void Start () {
        // Each lookup throws in Start if no object by that name exists, because GameObject.Find
        // returns null and GetComponent is then called on it.
        g_debug = GameObject.Find("Main Camera").GetComponent<g_debug>();
        tcp_map = GameObject.Find("TCP_SEND").transform.GetComponent<tcp_map>();
        grenade_sc = gameObject.GetComponent<grenade>();
        sound = GameObject.Find("sound").GetComponent<sound_stick>();
        StartCoroutine("boom");
    }

    IEnumerator boom()
    {
        // The loop body runs once: both paths end in break.
        while (true)
        {
            yield return new WaitForSeconds(6f);
            sound.granade_boom_sound_play();
            gameObject.GetComponent<grenade>().is_boom = true;
            Animator anim = transform.GetComponent<Animator>();
            transform.localScale = new Vector3(2f, 2f, 20f);
            anim.SetBool("boom", true);
            Vector3 rot_Dis = transform.rotation.eulerAngles;
            rot_Dis.x = 0;
            rot_Dis.y = 0;
            rot_Dis.z = 0;
            transform.rotation = Quaternion.Euler(rot_Dis);

            // This early exit skips the box scan and leaves the object active.
            if (grenade_sc.grenade_is_mine)
            {
                stickman stickman = GameObject.Find("stickman").GetComponent<stickman>();
                stickman.hp_dis(10);
                break;
            }


            // colliders holds the radius-3 overlap where the grenade explodes. Only boxes still in
            // unbroken_box_list move, so each name moves once.
            colliders = Physics2D.OverlapCircleAll(gameObject.transform.position, 3f);
            foreach (Collider2D collider2D in colliders)
            {
                if (collider2D != null && collider2D.tag == "box" && tcp_map.unbroken_box_list.Contains(collider2D.name))
                {

                    tcp_map.broken_box_list.Add(collider2D.name);
                    tcp_map.unbroken_box_list.Remove(collider2D.name);

                    g_debug.log("grenade_boom.cs ==> broken_box_list", tcp_map.broken_box_list.ToArray().ToString());
                    g_debug.log("grenade_boom.cs ==> unbroken_box_list", tcp_map.unbroken_box_list.ToArray().ToString());
                }
            }
            yield return new WaitForSeconds(1.1f);

            gameObject.SetActive(false);
            break;
        }



    }



    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.transform.tag != "wall")
        {

            colliders = Physics2D.OverlapCircleAll(gameObject.transform.position, 3f );
            rigid = transform.GetComponent<Rigidbody2D>();

        }

    }
}
