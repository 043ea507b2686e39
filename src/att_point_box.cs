/*
 * Counts boxes broken by an attack: while stickman.isatt is set, a box-tagged trigger contact
 * moves that box's name from tcp_map's unbroken list to its broken list.
 */
using System.Collections.Generic;
using UnityEngine;

public class att_point_box : MonoBehaviour
{
    public tcp_map tcp_map;
    public stickman stickman;
    public g_debug g_debug;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject != null)
        {
            if (collision.gameObject.tag.Equals("box") && stickman.isatt)
            {
                // The Contains check means a box touching the trigger again is moved and counted
                // only once.
                if (tcp_map.unbroken_box_list.Contains(collision.gameObject.name))
                {
                    tcp_map.broken_box_list.Add(collision.gameObject.name);
                    tcp_map.unbroken_box_list.Remove(collision.gameObject.name);
                    g_debug.log("stickman ===> oncollisionstay2d --> broken_box_count", tcp_map.broken_box_list.Count.ToString());
                }
            }
        }
    }
}
