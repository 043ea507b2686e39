/*
 * Equips an owned item when its closet row is clicked. The row's type and number, set by
 * closet.insert_list, decide which g_data slot is overwritten and which sprite on the object named
 * stickman is swapped.
 */
using UnityEngine;

public class closet_item : MonoBehaviour
{
    /// <summary>
    /// An entry from g_data.all_item; it is stored unchanged into the chosen g_data slot.
    /// </summary>
    public string item_number;
    public string item_type;

    public void click()
    {
        switch (item_type)
        {
            // Hats and glasses take a single sprite from g_store.get_item_img, set on the stickman
            // child of that name.
            case "hat":
                g_data.now_hat = item_number;
                GameObject.Find("stickman").transform.Find("hat").GetComponent<SpriteRenderer>().sprite = g_store.get_item_img(item_number);
                break;

            case "glasses":
                g_data.now_glasses = item_number;
                GameObject.Find("stickman").transform.Find("glasses").GetComponent<SpriteRenderer>().sprite = g_store.get_item_img(item_number);
                break;

            case "shoes":
                g_data.now_shoes = item_number;
                // Shoes need a left and a right sprite, held on the closet component under
                // Canvas/closet_ui. Item numbers 9 to 12 map to pairs 1 to 4; any other number
                // still updates g_data.now_shoes but leaves the stickman's shoes as they were.
                closet closet_s = GameObject.Find("Canvas").transform.Find("closet_ui").GetComponent<closet>();

                switch (item_number)
                {
                    case "9":
                        GameObject.Find("stickman").transform.Find("shoes_l").GetComponent<SpriteRenderer>().sprite = closet_s.shoes_1_left;
                        GameObject.Find("stickman").transform.Find("shoes_r").GetComponent<SpriteRenderer>().sprite = closet_s.shoes_1_right;
                        break;

                    case "10":
                        GameObject.Find("stickman").transform.Find("shoes_l").GetComponent<SpriteRenderer>().sprite = closet_s.shoes_2_left;
                        GameObject.Find("stickman").transform.Find("shoes_r").GetComponent<SpriteRenderer>().sprite = closet_s.shoes_2_right;
                        break;

                    case "11":
                        GameObject.Find("stickman").transform.Find("shoes_l").GetComponent<SpriteRenderer>().sprite = closet_s.shoes_3_left;
                        GameObject.Find("stickman").transform.Find("shoes_r").GetComponent<SpriteRenderer>().sprite = closet_s.shoes_3_right;
                        break;

                    case "12":
                        GameObject.Find("stickman").transform.Find("shoes_l").GetComponent<SpriteRenderer>().sprite = closet_s.shoes_4_left;
                        GameObject.Find("stickman").transform.Find("shoes_r").GetComponent<SpriteRenderer>().sprite = closet_s.shoes_4_right;
                        break;
                }
                break;
        }
    }
}
