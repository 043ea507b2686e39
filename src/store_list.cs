/*
 * Runs the store screen. Start shows the gold, fills the list with hat entries, scrolls to the top
 * and starts item_change, which every 0.15 s copies g_store's now_click_hat, now_click_glasses and
 * now_click_shoes into three preview images. The tab buttons swap tab sprites, rebuild the list
 * from g_store's name, price and sprite arrays, and set now_tab_name, which store_item reads when
 * an entry is selected or bought. The preview reset buttons and store_item write those same
 * g_store fields, and OnDestroy saves data, clears them and sets the tab back to hat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class store_list : MonoBehaviour {

    public GameObject tab_hat;
    public GameObject tab_glasses;
    public GameObject tab_shoes;
    public Sprite tab_active;
    public Sprite tab_inactive;
    public GameObject Content;

    public GameObject scroll_view;
    public GameObject content_item_pref;
    
    /// <summary>
    /// add_item clears this, and scroll_view_move_top snaps to the top only while it is false, so
    /// repeated calls after one rebuild do nothing.
    /// </summary>
    public bool is_scroll_move_top;

    public GameObject hat_preview;
    public GameObject glasses_preview;
    public GameObject shoes_preview;
    private bool is_hat_preview = false;
    private bool is_glasses_preview = false;
    private bool is_shoes_preview = false;

    /// <summary>
    /// Replaced in Start by the component on the scene object named sound.
    /// </summary>
    public sound sound;

    // 상점 갯수여 
    public Text view_gold;

    void Start () {

        view_gold.text = g_data.gold;

        // 상점 화면 띄우자 마자 모자를 보여줌
        add_item("hat");

        // 스크롤뷰를 위로 올려버림
        scroll_view_move_top();

        // 프리뷰에는 현재 착용 중인 아이템 보여줌
        StartCoroutine("item_change");
        // StartCoroutine runs item_change at once up to its first yield, so the first preview pass
        // sees the previous selections (empty after OnDestroy) and the worn items appear 0.15 s
        // later. set_item_name maps the stored item numbers back to names.
        g_store.now_click_hat = g_store.set_item_name(g_data.now_hat);
        g_store.now_click_glasses = g_store.set_item_name(g_data.now_glasses);
        g_store.now_click_shoes = g_store.set_item_name(g_data.now_shoes);

        sound = GameObject.Find("sound").GetComponent<sound>();// '#사운드
    }

    /// <summary>
    /// Rebuilds the list for one tab: removes the old entries, then clones content_item_pref once
    /// per item name.
    /// </summary>
    void add_item(string tab_name)
    {
        is_scroll_move_top = false;

        // 밑에 아이템 추가되어있는 걸 싹다 밀어버리자
        Transform[] child = Content.GetComponentsInChildren<Transform>(true);
        // GetComponentsInChildren includes Content itself and inactive descendants, so everything
        // under Content is destroyed except objects named content and this object. Destroy takes
        // effect at the end of the frame, after the new entries are added.
        if (child != null)
        {
            for (int i = 0; i < child.Length; i++)
            {
                if (child[i] != this.transform && child[i].name != "content")
                {
                    Destroy(child[i].gameObject);
                }
            }
        }

        switch (tab_name)
        {
            case "hat":
                // The price and sprite arrays are read with the same index, so each must be at
                // least as long as the matching name array.
                for (int i = 0; i < g_store.hat_name.Length; i++)
                {
                    GameObject add_item = Instantiate(content_item_pref, Content.transform);
                    add_item.transform.Find("item_name").GetComponent<Text>().text = g_store.hat_name[i];
                    add_item.transform.Find("item_price").GetComponent<Text>().text = g_store.hat_price[i];
                    add_item.transform.Find("item_img").GetComponent<Image>().sprite = g_store.hat_img_list[i];
                }
                break;

            case "glasses":
                for (int i = 0; i < g_store.glasses_name.Length; i++)
                {
                    GameObject add_item = Instantiate(content_item_pref, Content.transform);
                    add_item.transform.Find("item_name").GetComponent<Text>().text = g_store.glasses_name[i];
                    add_item.transform.Find("item_price").GetComponent<Text>().text = g_store.glasses_price[i];
                    add_item.transform.Find("item_img").GetComponent<Image>().sprite = g_store.glasses_img_list[i];
                }
                break;

            case "shoes":
                for (int i = 0; i < g_store.shoes_name.Length; i++)
                {
                    GameObject add_item = Instantiate(content_item_pref, Content.transform);
                    add_item.transform.Find("item_name").GetComponent<Text>().text = g_store.shoes_name[i];
                    add_item.transform.Find("item_price").GetComponent<Text>().text = g_store.shoes_price[i];
                    add_item.transform.Find("item_img").GetComponent<Image>().sprite = g_store.shoes_img_list[i];
                }
                break;
        }
    }
    IEnumerator item_change()
    {
        // Runs while this object is active; an empty name hides a preview, and a name that matches
        // no case leaves it as it was.
        while (gameObject.activeSelf == true)
        {
            switch (g_store.now_click_hat)
            {
                case "":
                    hat_preview.SetActive(false);
                    break;

                case "왠지 미국 중절모":
                    hat_preview.SetActive(true);
                    hat_preview.GetComponent<Image>().sprite = g_store.hat_1;
                    break;

                case "제작자의 애용품":
                    hat_preview.SetActive(true);
                    hat_preview.GetComponent<Image>().sprite = g_store.hat_2;
                    break;

                case "안전모 같은 거":
                    hat_preview.SetActive(true);
                    hat_preview.GetComponent<Image>().sprite = g_store.hat_3;
                    break;

                case "겨울용 털 비니":
                    hat_preview.SetActive(true);
                    hat_preview.GetComponent<Image>().sprite = g_store.hat_4;
                    break;
            }
            switch (g_store.now_click_glasses)
            {
                case "":
                    glasses_preview.SetActive(false);
                    break;

                case "10년 전 그 감성":
                    glasses_preview.SetActive(true);
                    glasses_preview.GetComponent<Image>().sprite = g_store.glasses_1;
                    break;

                case "동그란 안경":
                    glasses_preview.SetActive(true);
                    glasses_preview.GetComponent<Image>().sprite = g_store.glasses_2;
                    break;
                case "3D MAX":
                    glasses_preview.SetActive(true);
                    glasses_preview.GetComponent<Image>().sprite = g_store.glasses_3;
                    break;


                case "생일 축하해":
                    glasses_preview.SetActive(true);
                    glasses_preview.GetComponent<Image>().sprite = g_store.glasses_4;
                    break;
            }
            switch (g_store.now_click_shoes)
            {
                case "":
                    shoes_preview.SetActive(false);
                    break;

                case "딱 그 가격":
                    shoes_preview.SetActive(true);
                    shoes_preview.GetComponent<Image>().sprite = g_store.shoes_1;
                    break;

                case "빨간 장화":
                    shoes_preview.SetActive(true);
                    shoes_preview.GetComponent<Image>().sprite = g_store.shoes_2;
                    break;

                case "아디X스 드래곤":
                    shoes_preview.SetActive(true);
                    shoes_preview.GetComponent<Image>().sprite = g_store.shoes_3;
                    break;

                case "나이X 덩크":
                    shoes_preview.SetActive(true);
                    shoes_preview.GetComponent<Image>().sprite = g_store.shoes_4;
                    break;
            }
            // A 0.15 s poll, so a change made by a button shows up at most 0.15 s later.
            yield return new WaitForSeconds(0.15f);
        }
    }
    /// <summary>
    /// A verticalNormalizedPosition of 1 is the top of a ScrollRect.
    /// </summary>
    public void scroll_view_move_top()
    {
        if(is_scroll_move_top == false)
        {
            ScrollRect scroll = scroll_view.GetComponent<ScrollRect>();
            scroll.verticalNormalizedPosition = 1.0f;
            is_scroll_move_top = true;
        }
    }
    public void tab_hat_click()
    {
        sound.click_sound();

        tab_hat.GetComponent<Image>().sprite = tab_active;
        tab_glasses.GetComponent<Image>().sprite = tab_inactive;
        tab_shoes.GetComponent<Image>().sprite = tab_inactive;

        add_item("hat");
        // Set after the rebuild; store_item reads it when an entry is clicked or a purchase
        // completes, not when the entry is created.
        g_store.now_tab_name = "hat";
    }

    public void tab_glasses_click()
    {
        sound.click_sound();

        tab_hat.GetComponent<Image>().sprite = tab_inactive;
        tab_glasses.GetComponent<Image>().sprite = tab_active;
        tab_shoes.GetComponent<Image>().sprite = tab_inactive;

        add_item("glasses");
        g_store.now_tab_name = "glasses";
    }
    public void tab_shoes_click()
    {
        sound.click_sound();

        tab_hat.GetComponent<Image>().sprite = tab_inactive;
        tab_glasses.GetComponent<Image>().sprite = tab_inactive;
        tab_shoes.GetComponent<Image>().sprite = tab_active;

        add_item("shoes");
        g_store.now_tab_name = "shoes";
    }


    public void one_item_buy()
    {

    }
    /// <summary>
    /// Runs when the lobby scene replaces the store, saving data and resetting the shared store
    /// state for the next visit.
    /// </summary>
    private void OnDestroy()
    {
        g_data.save_data();
        // Cleared so that the first preview pass of the next visit hides all three images, and the
        // tab is set back to hat to match the hat list that Start builds.
        g_store.now_click_hat = string.Empty;
        g_store.now_click_glasses = string.Empty;
        g_store.now_click_shoes = string.Empty;
        
        g_store.now_tab_name = "hat";
    }
}
