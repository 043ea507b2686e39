/*
 * Backs one entry in the store list. Start marks the entry as owned when its item number appears
 * in the comma-separated g_data.all_item. Define_item_name records the entry as the previewed item
 * for the tab in g_store.now_tab_name. item_buy sends a purchase to the server only for google
 * logins and reports the result on the shared buy_effect popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class store_item : MonoBehaviour {

    public Text item_name;
    public Text buy_text;
    GameObject buy_effect;
    private bool buy_btn_active = true;
    public Text gold_text;

    void Start () {

        // The popup is found by the path Canvas/buy_effect and shown by moving it to local
        // position 0; buy_effect.get_out hides it again.
        buy_effect = GameObject.Find("Canvas").transform.Find("buy_effect").gameObject;
        // 이미 가지고 잇으면 보유중으로 변경
        string item = g_store.get_item_number(item_name.text);
        // Only lists that contain a comma are scanned; "3,7" splits into "3" and "7", and an exact
        // match marks the entry owned.
        if (g_data.all_item != null && g_data.all_item.Contains(","))
        {
            string[] str_all_item = g_data.all_item.Split(new string[] {","}, System.StringSplitOptions.None);
            for(int i=0; i<str_all_item.Length;i++)
            {
                if( str_all_item[i] == item )
                {
                    buy_btn_active = false;
                    buy_text.text = "보유중";
                }
            }
        }
    }
    public void Define_item_name()
    {
        GameObject.Find("sound").GetComponent<sound>().click_sound();

        switch (g_store.now_tab_name)
        {
            
            case "hat":
                g_store.now_click_hat = item_name.text;
                break;

            case "glasses":
                g_store.now_click_glasses = item_name.text;
                break;

            case "shoes":
                g_store.now_click_shoes = item_name.text;
                break;
        }
    }
    public void item_buy()
    {
        GameObject.Find("sound").GetComponent<sound>().click_sound();
        // Entries marked owned, in Start or after a purchase, ignore further buy clicks.
        if (buy_btn_active == false)
            return;

        // 구글에 로그인 했을때만 구매 가능하도록
        if(g_data.login_type == "google")
        {
            // Starts the server request; every other login type only gets the failure popup.
            StartCoroutine("buy_one");
        }
        else
        {
            buy_effect.transform.localPosition = new Vector3(0, 0, 0);
            buy_effect.transform.Find("main_text").GetComponent<Text>().text = "구매 실패";
            buy_effect.transform.Find("cen_text").GetComponent<Text>().text = "게스트 계정은 아이템 구매를 진행 할 수 없습니다.";
        }
    }
    /// <summary>
    /// Posts nick and item number to g_data.server_store_buy_one and waits for the text reply,
    /// which is split on "/".
    /// </summary>
    IEnumerator buy_one()
    {
        WWWForm form = new WWWForm();
        form.AddField("nick", g_data.nick);
        form.AddField("item_name", g_store.get_item_number(item_name.text));
        WWW www = new WWW(g_data.server_store_buy_one, form);
        yield return www;
        Debug.Log(www.text);

        string[] split = www.text.Split(new string[] {"/"}, System.StringSplitOptions.None);
        // A successful reply has the form ok/gold/item list, e.g. "ok/1200/1,4" sets gold to
        // "1200" and all_item to "1,4".
        if (split[0] == "ok")
        {
            g_data.gold = split[1];
            g_data.all_item = split[2];
            // 착용 중 변경
            switch (g_store.now_tab_name)
            {
                case "hat": 
                    g_data.now_hat = g_store.get_item_number(item_name.text);
                    g_store.now_click_hat = item_name.text;
                    break;

                case "glasses":
                    g_data.now_glasses = g_store.get_item_number(item_name.text);
                    g_store.now_click_glasses = item_name.text;
                    break;

                case "shoes":
                    g_data.now_shoes = g_store.get_item_number(item_name.text);
                    g_store.now_click_shoes = item_name.text;
                    break;
            }
            // Saved after the worn item for the current tab has been switched to the new purchase.
            g_data.save_data();

            buy_text.text = "보유중";
            buy_btn_active = false;

            buy_effect.transform.localPosition = new Vector3(0, 0, 0);
            buy_effect.transform.Find("main_text").GetComponent<Text>().text = "구매 성공";
            // Range(0,3) on ints returns 0, 1 or 2, so only the first three messages of
            // cen_text_ok are ever chosen.
            buy_effect.transform.Find("cen_text").GetComponent<Text>().text = g_store.cen_text_ok[UnityEngine.Random.Range(0,3)];

            // Updates the gold shown in the top bar through a fixed path under Main Camera; a
            // renamed object in that path makes Find return null and this line throw.
            GameObject.Find("Main Camera").transform.Find("Canvas").transform.Find("top_bg").transform.Find("gold").transform.Find("Text").GetComponent<Text>().text = split[1];
        }
        else if (www.text == "impossible")
        {
            // The replies impossible and fail must match the whole text; any other reply shows no
            // popup.
            buy_effect.transform.localPosition = new Vector3(0, 0, 0);
            buy_effect.transform.Find("main_text").GetComponent<Text>().text = "금액 부족";
            buy_effect.transform.Find("cen_text").GetComponent<Text>().text = g_store.cen_text_false[UnityEngine.Random.Range(0, 3)];
        }
        else if(www.text == "fail")
        {
            buy_effect.transform.localPosition = new Vector3(0, 0, 0);
            buy_effect.transform.Find("main_text").GetComponent<Text>().text = "구매 실패";
            buy_effect.transform.Find("cen_text").GetComponent<Text>().text = "통신 상태가 불량합니다. 재 접속 후 진행 해 주세요.";
        }
    }
}
