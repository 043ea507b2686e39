/*
 * Destroys the bullet on touching anything not tagged wall, or when no camera renders it.
 */
using UnityEngine;

public class bullet : MonoBehaviour {

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag !="wall")
        {
            Destroy(gameObject);
        }
    }

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
