/*
 * Forwards a click to service_center.ex_item_click, keyed by this object's name, only when
 * g_data.ex_servcie_content contains that name.
 */
using UnityEngine;

public class ex_service_item : MonoBehaviour
{
    public void item_click()
    {
        if (g_data.ex_servcie_content.ContainsKey(this.gameObject.name))
        {
            GameObject.Find("Canvas").transform.Find("setting_bg").transform.Find("service_center").GetComponent<service_center>().ex_item_click(this.gameObject.name);
        }

    }
}
