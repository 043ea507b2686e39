/*
 * Runs the customer-service screen with two views, a form for sending a question and a list of
 * past questions, switched by title_swiching through is_1_or_1. The four type handlers set type
 * and highlight the chosen button; send_us posts type, nickname and input text only when a type is
 * set, otherwise it shows a warning for 2 seconds. Opening the list view runs ex_service, which
 * rebuilds the rows from the server reply and stores each raw entry in g_data.ex_servcie_content
 * under its number. ex_item_click reads that table to show one entry, and ex_close returns to the
 * list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class service_center : MonoBehaviour {

    /// <summary>
    /// Empty means no category is chosen, so send_us won't post; it is reset to empty after a
    /// successful send.
    /// </summary>
    public string type = string.Empty;

    public GameObject now_btn;
    public GameObject ex_btn;
    public Sprite on_sprite;
    public Sprite off_sprite;

    public GameObject one_or_one_content;
    public GameObject ex_one_or_one_content;

    public GameObject normal_btn;
    public GameObject bug_btn;
    public GameObject suggestions_btn;
    public GameObject ect_btn;

    public InputField ask_us_input_filed;

    public GameObject result_ok;
    public GameObject result_no;
    public GameObject result_no_type;

    //자주 묻는 질문
    public GameObject ex_content;
    public GameObject ex_scroll;
    public GameObject ex_item;

    //자세히 보기
    public GameObject ex_detail_obj;
    public GameObject ex_answer;
    public GameObject ex_result_content;

    /// <summary>
    /// True while the send form is shown, false while the list view is shown.
    /// </summary>
    public bool is_1_or_1 = true;


    /// <summary>
    /// Each call flips the view; entering the list view fetches it again every time, and leaving it
    /// also hides the detail view.
    /// </summary>
    public void title_swiching()
    {
        if (is_1_or_1)
        {
            is_1_or_1 = false;
            now_btn.GetComponent<Image>().sprite = off_sprite;
            ex_btn.GetComponent<Image>().sprite = on_sprite;
            one_or_one_content.SetActive(false);
            ex_one_or_one_content.SetActive(true);
            StartCoroutine("ex_service");
        }
        else
        {
            is_1_or_1 = true;
            now_btn.GetComponent<Image>().sprite = on_sprite;
            ex_btn.GetComponent<Image>().sprite = off_sprite;
            one_or_one_content.SetActive(true);
            ex_one_or_one_content.SetActive(false);
            ex_detail_obj.SetActive(false);
        }
    }

    /// <summary>
    /// Each type handler stores its category string, which is posted as it stands, and paints its
    /// own button white and the other three black.
    /// </summary>
    public void type_normal_click()
    {
        type = "normal";

        normal_btn.GetComponent<Image>().color = Color.white;
        bug_btn.GetComponent<Image>().color = Color.black;
        suggestions_btn.GetComponent<Image>().color = Color.black;
        ect_btn.GetComponent<Image>().color = Color.black;
    }

    public void type_bug_click()
    {
        type = "bug";

        normal_btn.GetComponent<Image>().color = Color.black;
        bug_btn.GetComponent<Image>().color = Color.white;
        suggestions_btn.GetComponent<Image>().color = Color.black;
        ect_btn.GetComponent<Image>().color = Color.black;
    }

    public void type_suggestions_click()
    {
        type = "suggestions";

        normal_btn.GetComponent<Image>().color = Color.black;
        bug_btn.GetComponent<Image>().color = Color.black;
        suggestions_btn.GetComponent<Image>().color = Color.white;
        ect_btn.GetComponent<Image>().color = Color.black;
    }

    public void tyep_ect_click()
    {
        type = "ect";

        normal_btn.GetComponent<Image>().color = Color.black;
        bug_btn.GetComponent<Image>().color = Color.black;
        suggestions_btn.GetComponent<Image>().color = Color.black;
        ect_btn.GetComponent<Image>().color = Color.white;
    }

    public void send_us()
    {
        // A null type compares unequal to string.Empty, so the second test is what keeps null out.
        if (type != string.Empty && type != null)
        {
            StartCoroutine("send_us_cor", ask_us_input_filed.text);
        }
        else
        {
            StartCoroutine("no_type_cor");
        }
        
    }
    IEnumerator no_type_cor()
    {
        result_no_type.SetActive(true);
        yield return new WaitForSeconds(2f);
        result_no_type.SetActive(false);
    }
    /// <summary>
    /// The text is taken when send_us runs, so edits made during the request are not sent. Only a
    /// reply of exactly "ok" counts as success; then the form and type are cleared and all four
    /// buttons are painted white, and any other reply shows result_no for 2.5 seconds.
    /// </summary>
    IEnumerator send_us_cor(string content)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", g_data.nick);
        form.AddField("type", type);
        form.AddField("content", content);
        WWW www = new WWW(g_data.server_service_aks_us, form);
        yield return www;
        if(www.text == "ok")
        {
            ask_us_input_filed.text = string.Empty;
            type = string.Empty;
            normal_btn.GetComponent<Image>().color = Color.white;
            bug_btn.GetComponent<Image>().color = Color.white;
            suggestions_btn.GetComponent<Image>().color = Color.white;
            ect_btn.GetComponent<Image>().color = Color.white;
            result_ok.SetActive(true);
            yield return new WaitForSeconds(2.5f);
            result_ok.SetActive(false);
        }
        else
        {
            result_no.SetActive(true);
            yield return new WaitForSeconds(2.5f);
            result_no.SetActive(false);
        }
        

    }

    /// <summary>
    /// A reply of "0" or "no" leaves the current list as it is.
    /// </summary>
    IEnumerator ex_service()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", g_data.nick);
        WWW www = new WWW(g_data.server_service_ex, form);
        yield return www;
        if (www.text == "0")
        {

        }
        else
        {
            if (www.text == "no")
            {
                yield break;
            }
            // GetComponentsInChildren with true includes inactive rows and ex_content's own
            // transform; children named content are kept. Destroy takes effect at the end of the
            // frame, so old rows still exist while the new ones are added.
            Transform[] childList = ex_content.transform.GetComponentsInChildren<Transform>(true);
            if (childList != null)
            {
                for (int i = 0; i < childList.Length; i++)
                {
                    if (childList[i] != transform)
                    {
                        if (childList[i].name != "content")
                        {
                            Destroy(childList[i].gameObject);
                        }
                        
                    }
                }
            }
            g_data.ex_servcie_content = new Hashtable();

            // Each entry ends with "@", so the last split piece is skipped. Entries are
            // _-separated; field 0 names the row and keys the table, so a repeated number makes
            // Hashtable.Add throw, and entries need at least five fields.
            string[] temp_split = www.text.Split(new string[] { "@" }, System.StringSplitOptions.None);
            for (int i = 0; i < temp_split.Length - 1; i++)
            {
                string[] value_split = temp_split[i].Split(new string[] { "_" }, System.StringSplitOptions.None);
                GameObject obj = Instantiate(ex_item, ex_content.transform);
                obj.name = value_split[0];
                g_data.ex_servcie_content.Add(value_split[0], temp_split[i]);
                obj.transform.Find("number").GetComponent<Text>().text = value_split[0];
                string temp_title_value = string.Empty;
                // Titles longer than 20 characters are cut to their first 20 plus "..".
                if (value_split[3].Length > 20)
                {
                    temp_title_value = value_split[3].Substring(0, 20) + "..";
                }
                else
                {
                    temp_title_value = value_split[3];
                }
                obj.transform.Find("title").GetComponent<Text>().text = temp_title_value;

                string temp_check_value = string.Empty;
                // Field 4 "0" shows No; any other value shows Yes.
                if (value_split[4] == "0")
                {
                    temp_check_value = "No";
                }
                else
                {
                    temp_check_value = "Yes";
                }
                obj.transform.Find("result").GetComponent<Text>().text = temp_check_value;
            }

            // Fewer than 8 rows keep a 900 x 500 area; 10 rows give 900 x 600 at 60 per row.
            if (temp_split.Length - 1 < 8)
            {
                ex_content.GetComponent<RectTransform>().sizeDelta = new Vector3(900, 500);
            }
            else
            {
                ex_content.GetComponent<RectTransform>().sizeDelta = new Vector3(900, (temp_split.Length - 1) * 60);
            }
            ex_scroll.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        }

    }

    /// <summary>
    /// name must be a row number stored by ex_service. Field 3 is shown as the question; field 4
    /// "0" shows a waiting message, "1" a thanks message with fields 1 and 5 added, and any other
    /// value leaves the last message in place.
    /// </summary>
    public void ex_item_click(string name)
    {
        ex_one_or_one_content.SetActive(false);
        ex_detail_obj.SetActive(true);
        string temp = g_data.ex_servcie_content[name].ToString(); 
        string[] split = temp.Split(new string[] { "_" }, System.StringSplitOptions.None);
        ex_answer.GetComponent<Text>().text = split[3];
        if (split[4] == "0")
        {
            ex_result_content.GetComponent<Text>().text = "해당 문의는 제작자가 친절한 답변을 위해 고심중에 있습니다. \n 잠시만 더 기다려주세요";

        }
        else if (split[4] == "1")
        {
            ex_result_content.GetComponent<Text>().text = "기다려 주셔서 감사합니다." + split[1] + "님 \n\n" + split[5];

        }

    }

    /// <summary>
    /// Returns from one entry to the list without fetching it again.
    /// </summary>
    public void ex_close()
    {
        ex_one_or_one_content.SetActive(true);
        ex_detail_obj.SetActive(false);
    }
}
