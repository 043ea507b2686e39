/*
 * Each physics step casts a ray diagonally down-right against a fixed layer mask, stretches
 * ray_img to the hit, puts ray_boom at the hit point, and damages a hit player.
 */
using UnityEngine;

public class ray_ray : MonoBehaviour
{
    private Rigidbody2D rb2D;
    private RaycastHit2D hit;
    public GameObject ray_img;
    public GameObject ray_boom;

    // Start is called before the first frame update
    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        hit = Physics2D.Raycast(transform.position, new Vector2(1, -1), Mathf.Infinity, 8449);

        if (hit.collider != null)
        {
            ray_img.transform.localScale = new Vector3(1, hit.distance - 0.3f);
            ray_img.transform.position = new Vector3(transform.position.x, transform.position.y, 1);
            // A normal with negative x is a left-facing surface, so the impact sprite turns 90
            // degrees.
            if (hit.normal.x < 0)
            {
                ray_boom.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
            }
            else
            {
                ray_boom.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
            ray_boom.transform.position = new Vector3(hit.point.x, hit.point.y, 1);

            if (hit.transform.tag == "Player")
            {
                GameObject stickman = GameObject.Find("stickman");
                // This runs every FixedUpdate while the player blocks the ray, so hp_dis(10)
                // repeats each physics step.
                stickman.GetComponent<stickman>().hp_dis(10);
            }
        }
    }
}
