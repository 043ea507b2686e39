/*
 * Forwards a click on a notice row to notice_btn at Canvas/setting_bg/notice, passing this
 * object's name, which notice_btn set to the notice number.
 */
using UnityEngine;

public class notice_item : MonoBehaviour {

	public void click_item () {
		//로비씬에서만 작동하면 될듯
		GameObject.Find("Canvas").transform.Find("setting_bg").transform.Find("notice").GetComponent<notice_btn>().notice_item_click(this.gameObject.name);
	}
}
