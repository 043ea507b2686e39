/*
 * Every half second a coroutine started on enable closes two walls toward each other by an amount
 * proportional to tcp_map.press_count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class pressure_map : MonoBehaviour
{
    public GameObject right_wall;
    public GameObject left_wall;
    public sound_stick sound;
    public tcp_map map;

    private void OnEnable()
    {
        map = GameObject.Find("TCP_SEND").GetComponent<tcp_map>();
        StartCoroutine("press_cor");
    }

    IEnumerator press_cor()
    {
        while (gameObject.activeSelf)
        {
            // The step is press_count * 0.001 per tick, so a press_count of 50 moves each wall
            // 0.05 units every half second.
            yield return new WaitForSeconds(0.5f);
            if(map.press_count != 0)
            {
                if (right_wall.transform.position.x >= 65.5f)
                {
                    right_wall.transform.Translate(new Vector3(-(map.press_count * 0.001f), 0));
                }
                else
                {
                    // Once a wall passes its limit it stops moving, but press_stop is queued again
                    // on every tick while press_count is nonzero.
                    map.sound_queue.Enqueue("press_stop");
                }

                if (left_wall.transform.position.x <= 62.5f)
                {
                    left_wall.transform.Translate(new Vector3((map.press_count * 0.001f), 0));
                }
                else
                {
                    map.sound_queue.Enqueue("press_stop");
                }
            }
        }
    }
}
