/*
 * Builds the wardrobe screen. Start reads the comma-separated owned-item string from g_data, makes
 * one closet_item row for each hat, glasses or shoes entry under that category's content, hides
 * every list view, and shows the worn hat, glasses and shoes on the preview images. The three
 * is_*_closet_open flags are the shared state: each *_change handler rewrites them, then
 * closet_list_open copies them onto the list views. The shoe sprites kept here are read by
 * closet_item.click, not by this class.
 */
using UnityEngine;
using UnityEngine.UI;

public class closet : MonoBehaviour
{
    public GameObject closet_ui;
    public GameObject hat_position;
    public GameObject glasses_position;
    public GameObject shoes_position;

    /// <summary>
    /// All three flags start false, so Start's call to closet_list_open hides every list.
    /// </summary>
    bool is_hat_closet_open = false;
    bool is_glasses_closet_open = false;
    bool is_shoes_closet_open = false;

    public GameObject hat_listview;
    public GameObject glasses_listview;
    public GameObject shoes_listview;

    public GameObject hat_content;
    public GameObject glasses_content;
    public GameObject shoes_content;

    /// <summary>
    /// insert_list looks up a child named img with an Image and a closet_item component on each
    /// copy, so the prefab needs both.
    /// </summary>
    public GameObject item_pref;

    /// <summary>
    /// Left and right sprites for each of the four shoe pairs; closet_item.click reaches them
    /// through this component when a shoe row is picked.
    /// </summary>
    public Sprite shoes_1_left;
    public Sprite shoes_1_right;
    public Sprite shoes_2_left;
    public Sprite shoes_2_right;
    public Sprite shoes_3_left;
    public Sprite shoes_3_right;
    public Sprite shoes_4_left;
    public Sprite shoes_4_right;

    private void Start()
    {
        insert_list();
        closet_list_open();
        wear_item();
    }

    public void insert_list()
    {
        //아이템 전체 보유 갯수 파악
        string[] hj_temp = g_data.all_item.Split(new string[] { "," }, System.StringSplitOptions.None);
        for (int i = 0; i < hj_temp.Length; i++)
        {
            string temp_type = g_store.get_item_type(hj_temp[i]);
            // Entries typed "default" get no row, and any type other than hat, glasses or shoes
            // falls through the switch without one.
            if (temp_type != "default")
            {
                switch (temp_type)
                {
                    case "hat":
                        // The row is parented to its category's content so the scroll view lays it
                        // out; the type and number stored on closet_item are what its click uses
                        // to equip it.
                        GameObject temp = Instantiate(item_pref, hat_content.transform);
                        temp.transform.Find("img").GetComponent<Image>().sprite = g_store.get_item_img(hj_temp[i]);
                        temp.GetComponent<closet_item>().item_type = temp_type;
                        temp.GetComponent<closet_item>().item_number = hj_temp[i];
                        break;

                    case "glasses":
                        GameObject temp1 = Instantiate(item_pref, glasses_content.transform);
                        temp1.transform.Find("img").GetComponent<Image>().sprite = g_store.get_item_img(hj_temp[i]);
                        temp1.GetComponent<closet_item>().item_type = temp_type;
                        temp1.GetComponent<closet_item>().item_number = hj_temp[i];
                        break;

                    case "shoes":
                        GameObject temp2 = Instantiate(item_pref, shoes_content.transform);
                        temp2.transform.Find("img").GetComponent<Image>().sprite = g_store.get_item_img(hj_temp[i]);
                        temp2.GetComponent<closet_item>().item_type = temp_type;
                        temp2.GetComponent<closet_item>().item_number = hj_temp[i];
                        break;
                }
            }
        }

        //리스트 최상단으로
        hat_listview.transform.Find("scroll_view").GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        glasses_listview.transform.Find("scroll_view").GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        shoes_listview.transform.Find("scroll_view").GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// The screen is shown and hidden by moving closet_ui between the origin and x = 1000 rather
    /// than deactivating it, so its rows and flags stay as they are between visits.
    /// </summary>
    public void enter_closet()
    {
        closet_ui.transform.position = new Vector3(0f, 0f, 0f);
    }

    public void exit_closet()
    {
        closet_ui.transform.position = new Vector3(1000f, 0f, 0f);
    }

    /// <summary>
    /// Runs from Start: g_store.set_item_name turns each slot's stored item number into a name, and
    /// that name picks one of four g_store sprites for the slot's preview Image. An empty name or
    /// "999" hides the slot; a name matching no case leaves the slot's active state and sprite
    /// unchanged.
    /// </summary>
    void wear_item()
    {
        switch (g_store.set_item_name(g_data.now_hat))
        {
            case "":
                hat_position.SetActive(false);
                break;

            case "999":
                hat_position.SetActive(false);
                break;

            case "왠지 미국 중절모":
                hat_position.SetActive(true);
                hat_position.GetComponent<Image>().sprite = g_store.hat_1;
                break;

            case "제작자의 애용품":
                hat_position.SetActive(true);
                hat_position.GetComponent<Image>().sprite = g_store.hat_2;
                break;

            case "안전모 같은 거":
                hat_position.SetActive(true);
                hat_position.GetComponent<Image>().sprite = g_store.hat_3;
                break;

            case "겨울용 털 비니":
                hat_position.SetActive(true);
                hat_position.GetComponent<Image>().sprite = g_store.hat_4;
                break;
        }

        switch (g_store.set_item_name(g_data.now_glasses))
        {
            case "":
                glasses_position.SetActive(false);
                break;

            case "999":
                glasses_position.SetActive(false);
                break;

            case "10년 전 그 감성":
                glasses_position.SetActive(true);
                glasses_position.GetComponent<Image>().sprite = g_store.glasses_1;
                break;

            case "동그란 안경":
                glasses_position.SetActive(true);
                glasses_position.GetComponent<Image>().sprite = g_store.glasses_2;
                break;

            case "3D MAX":
                glasses_position.SetActive(true);
                glasses_position.GetComponent<Image>().sprite = g_store.glasses_3;
                break;

            case "생일 축하해":
                glasses_position.SetActive(true);
                glasses_position.GetComponent<Image>().sprite = g_store.glasses_4;
                break;
        }

        switch (g_store.set_item_name(g_data.now_shoes))
        {
            case "":
                shoes_position.SetActive(false);
                break;

            case "999":
                shoes_position.SetActive(false);
                break;

            case "딱 그 가격":
                shoes_position.SetActive(true);
                shoes_position.GetComponent<Image>().sprite = g_store.shoes_1;
                break;

            case "빨간 장화":
                shoes_position.SetActive(true);
                shoes_position.GetComponent<Image>().sprite = g_store.shoes_2;
                break;

            case "아디X스 드래곤":
                shoes_position.SetActive(true);
                shoes_position.GetComponent<Image>().sprite = g_store.shoes_3;
                break;

            case "나이X 덩크":
                shoes_position.SetActive(true);
                shoes_position.GetComponent<Image>().sprite = g_store.shoes_4;
                break;
        }
    }

    /// <summary>
    /// Pressing a closed list opens it and closes the other two; pressing the open one closes it,
    /// so at most one list is shown. Example: hat open, press glasses, and hat goes false, glasses
    /// true; press glasses again and all are false.
    /// </summary>
    public void closet_hat_change()
    {
        if (!is_hat_closet_open)
        {
            is_hat_closet_open = true;
            is_glasses_closet_open = false;
            is_shoes_closet_open = false;
        }
        else
        {
            is_hat_closet_open = false;
        }

        closet_list_open();
    }

    public void closet_glasses_change()
    {
        if (!is_glasses_closet_open)
        {
            is_hat_closet_open = false;
            is_glasses_closet_open = true;
            is_shoes_closet_open = false;
        }
        else
        {
            is_glasses_closet_open = false;
        }

        closet_list_open();
    }

    public void closet_shoes_change()
    {
        if (!is_shoes_closet_open)
        {
            is_hat_closet_open = false;
            is_glasses_closet_open = false;
            is_shoes_closet_open = true;
        }
        else
        {
            is_shoes_closet_open = false;
        }

        closet_list_open();
    }

    /// <summary>
    /// Nothing else reads the flags, so this must run after every flag change for it to show.
    /// </summary>
    public void closet_list_open()
    {
        if (is_hat_closet_open)
        {
            hat_listview.SetActive(true);
        }
        else
        {
            hat_listview.SetActive(false);
        }

        if (is_glasses_closet_open)
        {
            glasses_listview.SetActive(true);
        }
        else
        {
            glasses_listview.SetActive(false);
        }

        if (is_shoes_closet_open)
        {
            shoes_listview.SetActive(true);
        }
        else
        {
            shoes_listview.SetActive(false);
        }
    }
}
