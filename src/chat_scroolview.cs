/*
 * Builds chat list rows from chat.chat_list, newest on top. item_count records how many lines
 * already have rows, so each call adds only new ones, and OnEnable catches up on lines that
 * arrived while the panel was hidden. The content grows 40 units per row once there are 12 or
 * more, e.g. 20 rows give 800.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class chat_scroolview : MonoBehaviour {
    public chat chat;
    public GameObject parent;
    int item_count = 0;
    public GameObject item_pref;
    public GameObject scroll;

    void OnEnable()
    {
        add_item();
    }

    public void add_item()
    {
        lock (chat.chat_list)
        for (int i = item_count; i < chat.chat_list.Count; i++)
        {
            GameObject newItem = Instantiate(item_pref, new Vector3(0, 0, 0), Quaternion.identity);
            newItem.GetComponent<RectTransform>().SetParent(parent.GetComponent<RectTransform>());

            newItem.name = "item" + i;
            newItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            newItem.transform.SetAsFirstSibling();

            string[] temp = chat.chat_list[i].Split(new string[] { "/" }, 2, System.StringSplitOptions.None);

            newItem.transform.Find("item_nick").GetComponent<Text>().text = temp[0];
            newItem.transform.Find("item_text").GetComponent<Text>().text = temp[1];

            item_count++;
        }

        if (item_count < 12)
        {
            parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1200, 450);
        }
        else
        {
           parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1200, 40 * item_count);
        }
       
        // A normalized position of 1 is the top, where the newest row sits.
        scroll.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    }
}
