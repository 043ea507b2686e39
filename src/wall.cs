/*
 * Each new collision with a Player-tagged collider calls hp_dis(10) on the object named stickman.
 */
using UnityEngine;

public class wall : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Player")
        {
            stickman stickman = GameObject.Find("stickman").GetComponent<stickman>();
            stickman.hp_dis(10);
        }
    }
}
