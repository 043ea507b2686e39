/*
 * Teleports the object to (0, 16, 0) whenever it collides with anything tagged Player or enemy.
 */
using UnityEngine;

public class ak47 : MonoBehaviour {

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.transform.tag == "Player" || collision.transform.tag == "enemy")
        {
            gameObject.transform.position = new Vector3(0f, 16f, 0f);
        }
    }

}
