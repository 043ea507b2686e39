/*
 * When a Player- or enemy-tagged object touches it, the grenade attaches to that object: its
 * stickman gets weapon_number 2, and grenade_is_mine records whether the holder was tagged Player.
 */
using UnityEngine;

public class grenade : MonoBehaviour {
    public bool is_boom;

    private int boom_count_down = 5;
    respon_box respon_box_sc;

    public bool grenade_is_mine;


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "enemy")
        {
            // grenade_boom sets is_boom when the fuse ends, so an exploding grenade is never
            // picked up.
            if (is_boom)
            {
                return;
            }
            GameObject player = GameObject.Find(collision.gameObject.name);
            player.GetComponent<stickman>().weapon_number = 2;

            gameObject.transform.parent = player.transform;
            gameObject.transform.localPosition = new Vector3(0f, 3.5f, 20f);


            gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 20f);

            if (collision.gameObject.tag == "Player")
            {
                grenade_is_mine = true;

            }
            else
            {
                grenade_is_mine = false;
            }
            Rigidbody2D rigid = gameObject.GetComponent<Rigidbody2D>();
            BoxCollider2D g_collider = gameObject.GetComponent<BoxCollider2D>();


            // Without its Rigidbody2D and BoxCollider2D the grenade moves only with its parent and
            // stops colliding.
            Destroy(rigid);
            Destroy(g_collider);


            gameObject.name = "grenade";

        }
    }
}
