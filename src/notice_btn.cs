/*
 * Shows the notice board. Opening it downloads the notices and rebuilds the list, and each row's
 * name is a key into g_data.notice. Clicking a row, which notice_item forwards here, splits that
 * stored record to fill the detail view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class notice_btn : MonoBehaviour {

	public GameObject notice_obg;

	public GameObject notice_scroll;
	public GameObject notice_content;
	public GameObject notice_item;

	public GameObject notice_detail_obj;
	public GameObject notice_detail_title;
	public GameObject notice_detail_content;

	public sound sound;

	public void notice_open()
	{
		sound.click_sound();
		notice_obg.SetActive(true);
		StartCoroutine("notice");
	}

	public void notice_close()
	{
		sound.click_sound();
		notice_obg.SetActive(false);
	}

	public void notice_item_click (string name)
	{
		sound.click_sound();
		if (g_data.notice.ContainsKey(name) == true)
		{
			notice_detail_obj.SetActive(true);
			// Each stored record is the raw "number_title_content" entry, so index 1 is the title
			// and index 2 is the body.
			string[] notice_arr = g_data.notice[name].ToString().Split(new string[] { "_" }, System.StringSplitOptions.None);
			notice_detail_title.GetComponent<Text>().text = notice_arr[1];
			notice_detail_content.GetComponent<Text>().text = notice_arr[2];
		}
	}

	public void notice_detail_close ()
	{
		sound.click_sound();
		notice_detail_obj.SetActive(false);
	}


	IEnumerator notice() {

		WWW www = new WWW(g_data.server_notice);
		yield return www;

		// A reply of "no" leaves the current list and g_data.notice unchanged.
		if (www.text == "no")
		{

		}
		else
		{
			// g_data.notice is replaced before the rows are rebuilt, so keys from earlier loads do
			// not remain.
			g_data.notice = new Hashtable();
			Transform[] childList = notice_content.transform.GetComponentsInChildren<Transform>(true);
			if (childList != null)
			{
				for (int i = 0; i < childList.Length; i++)
				{
					if (childList[i] != transform)
						if (childList[i].transform.name != "content")
							Destroy(childList[i].gameObject);
				}
			}
			
			string[] arr = www.text.Split(new string[] { "@" }, System.StringSplitOptions.None);
			// The last "@" element is skipped. Entries whose title equals the fixed string below
			// are neither listed nor stored.
			for (int i = 0; i < arr.Length - 1; i++)
			{
				string[] arr2 = arr[i].Split(new string[] { "_" },System.StringSplitOptions.None);
				if (arr2[1] != "서버 상태")
				{
					GameObject t_obj = Instantiate(notice_item, notice_content.transform);
					t_obj.name = arr2[0];
					// Adding to a Hashtable throws on a repeated key, so notice numbers must be
					// unique within one reply.
					g_data.notice.Add(arr2[0], arr[i]);
					t_obj.transform.Find("number").transform.Find("Text").GetComponent<Text>().text = arr2[0];
					t_obj.transform.Find("title").transform.Find("Text").GetComponent<Text>().text = arr2[1];

				}
			}
			// The count includes skipped entries. Under eight the height is fixed at 550;
			// otherwise it is 65 per split element, so 8 entries give 9 × 65 = 585.
			if (arr.Length - 1 < 8)
			{
				notice_content.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 550);
			}
			else
			{
				notice_content.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, arr.Length * 65);
			}
			notice_scroll.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

		}
	}
}
