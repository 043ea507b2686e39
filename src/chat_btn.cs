/*
 * Button handlers that open and close the lobby chat list held by the chat component. Opening
 * moves the l_stick object toward the camera and its "name" child with it, and flips the toggle
 * arrow by 180 degrees; closing undoes each step. chat.is_view records which of the two states is
 * showing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class chat_btn : MonoBehaviour
{
    chat chat;
    GameObject chat_list_btn;

    void Start()
    {
        chat = GameObject.Find("server_chat_bg").GetComponent<chat>();
        chat_list_btn = GameObject.Find("chat_list_btn");
    }
    
    public void show_chat_list()
    {
        if (chat.is_view == false)
        {
            chat.chat_obj.SetActive(true);
            chat.is_view = true;

            // z of -10 brings the stick in front while the panel is open; closing puts it back at
            // z 1.
            chat.l_stick.transform.position = new Vector3(2.17f, -1.75f, -10);
            chat.l_stick.transform.Find("name").transform.Translate(new Vector3(0, 0, -10));

            Vector3 temp = chat_list_btn.transform.eulerAngles;
            temp.z = temp.z + 180;
            chat_list_btn.transform.rotation = Quaternion.Euler(temp);
        }
        else
        {
            chat.chat_obj.SetActive(false);
            chat.is_view = false;

            chat.l_stick.transform.position = new Vector3(2.17f, -1.75f, 1);
            chat.l_stick.transform.Find("name").transform.Translate(new Vector3(0, 0, 10));

            Vector3 temp = chat_list_btn.transform.eulerAngles;
            temp.z = temp.z - 180;
            chat_list_btn.transform.rotation = Quaternion.Euler(temp);
        }

    }
    /// <summary>
    /// Runs the closing steps without checking is_view, so it expects the panel to be open.
    /// </summary>
    public void close_btn()
    {
        chat.chat_obj.SetActive(false);
        chat.is_view = false;

        chat.l_stick.transform.position = new Vector3(2.17f, -1.75f, 1);
        chat.l_stick.transform.Find("name").transform.Translate(new Vector3(0, 0, 10));

        Vector3 temp = chat_list_btn.transform.eulerAngles;
        temp.z = temp.z - 180;
        chat_list_btn.transform.rotation = Quaternion.Euler(temp);
    }
}
