/*
 * Keeps one TCP connection to the chat server and turns it into lobby chat, friend presence and
 * friend-game invites. Start connects asynchronously, and the connect callback arms
 * receive_callback, which re-arms itself after each packet and sorts it by its first character:
 * lobby chat goes to last_msg and chat_list, and most other kinds go to invite_queue. Because
 * those callbacks run off Unity's main thread, coroutines drive the UI: chat_cor shows last_msg
 * and polls the server for presence, and friend_game_invite_ck drains invite_queue one message per
 * tick. Every outgoing message passes through send, which builds the wire string from its prefix.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class chat : MonoBehaviour
{

    /// <summary>
    /// Socket that Start creates and that send writes to; receive_callback swaps in a fresh
    /// instance after a connection reset.
    /// </summary>
    Socket socket;
    /// <summary>
    /// The same socket as handed back to connection_callback once the connect finishes; OnDestroy
    /// closes it as well.
    /// </summary>
    Socket cb_socket;

    int send_length;
    byte[] send_byte;

    int receive_length;
    /// <summary>
    /// Single 512-byte receive buffer; each callback decodes only the bytes that arrived and treats
    /// them as one whole message.
    /// </summary>
    byte[] receive_byte;
    string receive_str;

    public Text lobby_text;
    public Text lobby_text_nick;
    public GameObject chat_obj;

    public GameObject scroll_view;

    public bool is_view;

    public GameObject l_stick;

    public GameObject chat_item;

    /// <summary>
    /// Lobby chat lines as "nick/text"; the socket thread and the main thread both add to it, so
    /// they lock on this list, and chat_scroolview reads it by index.
    /// </summary>
    public List<string> chat_list;
    public InputField input;

    private string last_msg = string.Empty;
    public chat_scroolview chat_scroolview;

    public GameObject friend_invite_bg;
    public GameObject friend_invite_text;
    public GameObject stickman;

    /// <summary>
    /// Filled by receive_callback on the socket thread and drained by friend_game_invite_ck on the
    /// main thread, both under the chat_list lock.
    /// </summary>
    public Queue<string> invite_queue = new Queue<string>();

    public lobby_btn lobby_btn;

    public List<string> friend_connecting = new List<string>();

    /// <summary>
    /// Counts send calls made while disconnected; once it passes 2, send sends the player back to
    /// the login scene.
    /// </summary>
    public int cli_to_server_send_count;
    public GameObject server_connect_err_obj;
    void Start()
    {
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // Timeouts are in milliseconds, so both are 100 seconds.
        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 100000);
        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 100000);

        receive_byte = new byte[512];
        is_view = false;
        chat_list = new List<string>();

        connection();
        // Receiving starts here only if the connection is already up; otherwise
        // connection_callback begins the receive itself.
        if (socket.Connected) receive();

        // Both jobs run in chat_cor, and the string argument picks which loop runs.
        StartCoroutine("chat_cor", "last_msg");
        StartCoroutine("chat_cor", "connecting");
        StartCoroutine("friend_game_invite_ck");
    }

    void connection()
    {
        try
        {
            // The port is kept as a string in g_data and converted here, so a non-numeric value
            // throws before any connect is tried.
            socket.BeginConnect(g_data.server_ip, Convert.ToInt32(g_data.server_chat_port), new AsyncCallback(connection_callback), socket);
        }
        catch (SocketException e)
        {
            Debug.Log("소켓 연결 실패... 재시도중..." + e);
            // Retries after one second on a thread-pool task, repeating until BeginConnect stops
            // throwing.
            System.Threading.Tasks.Task.Delay(1000).ContinueWith(t => connection());
        }
    }

    void connection_callback(IAsyncResult ar)
    {
        try
        {

            Socket socket = (Socket)ar.AsyncState;
            socket.EndConnect(ar);

            cb_socket = socket;
            cb_socket.BeginReceive(receive_byte, 0, receive_byte.Length, 0, new AsyncCallback(receive_callback), cb_socket);
            // Sends "!" first, which send expands to "!" plus the nickname so the server can link
            // this connection to the player.
            send("!");

        }
        catch (SocketException e)
        {
            // Only NotConnected triggers a reconnect; other socket errors end the attempt
            // silently.
            if (e.SocketErrorCode == SocketError.NotConnected)
            {
                Debug.Log("connection_callback 접속 실패");
                connection();
            }
        }
        catch (System.ObjectDisposedException)
        {
            // The socket was closed by OnDestroy while connecting.
        }
    }

    public void send_click()
    {
        if (input.text == string.Empty)
        {
            return;
        }
        // "@" marks lobby chat; send swaps it for "nick/" and echoes the line into chat_list
        // locally.
        send("@" + input.text);
        input.text = string.Empty;
    }
    public void send(string msg)
    {
        // When disconnected, nothing is queued: the message is dropped and only counted.
        if (!socket.Connected)//connection lose
        {
            cli_to_server_send_count++;
            if(cli_to_server_send_count > 2)
            {
                // The third dropped message and every one after it starts server_connect_cor
                // again.
                StartCoroutine("server_connect_cor");
            }
            return;
        }

        try
        {
            string snd_str = string.Empty;
            if (msg.StartsWith("@"))
            {
                snd_str = g_data.nick + "/" + msg.Substring(1, msg.Length - 1);
                lock (chat_list) chat_list.Add(snd_str);
            }
            else if (msg.StartsWith("#"))
            {
                string temp = string.Empty;
                // Joins the friend nicknames with "_" and no trailing separator, e.g. friends a, b
                // and c give "#a_b_c".
                for (int i = 0; i < g_data.friend_list.Count; i++)
                {
                    if (i == g_data.friend_list.Count - 1)
                    {
                        temp += g_data.friend_list[i];
                    }
                    else
                    {
                        temp += g_data.friend_list[i] + "_";
                    }
                }
                // With no friends the request is skipped and nothing is sent.
                if (temp == string.Empty)
                {
                    return;
                }
                snd_str = "#" + temp;
            }
            else if (msg.StartsWith("!"))
            {
                snd_str = "!" + g_data.nick;
            }
            else if (msg.StartsWith("$"))
            {
                // The remaining prefixes are passed to the server unchanged; their payloads are
                // built by the callers.
                snd_str = msg;
            }
            else if (msg.StartsWith("^"))
            {
                snd_str = msg;
            }
            else if (msg.StartsWith("&"))
            {
                snd_str = msg;
            }
            else if (msg.StartsWith("*"))
            {
                snd_str = msg;
            }
            else if (msg.StartsWith("("))
            {
                snd_str = msg;
            }
            else if (msg.StartsWith(")"))
            {
                snd_str = msg;
            }

            send_byte = new UTF8Encoding().GetBytes(snd_str);
            // The sent string is passed as the async state; send_callback does nothing with it.
            socket.BeginSend(send_byte, 0, send_byte.Length, 0, new AsyncCallback(send_callback), snd_str);
        }
        catch (SocketException e)
        {
            connection();
        }
    }
    IEnumerator server_connect_cor()
    {
        // Shows the connection error panel for two seconds before leaving the lobby.
        server_connect_err_obj.SetActive(true);

        yield return new WaitForSeconds(2.0f);

        g_data.target_scene = "Login";
        // Scenes are switched through "loading", which reads g_data.target_scene to pick the real
        // destination.
        SceneManager.LoadScene("loading");
    }



    void send_callback(IAsyncResult ar) //서버로 전송했을 때 호출되는 함수
    {
    }

    void receive()
    {
        // Every receive uses the same buffer, so the next read is armed only after the previous
        // one is decoded.
        socket.BeginReceive(receive_byte, 0, receive_byte.Length, 0, new AsyncCallback(receive_callback), socket);

    }

    void receive_callback(IAsyncResult ar)
    {
        try
        {

            Socket socket = (Socket)ar.AsyncState;
            int receive = socket.EndReceive(ar);

            // A zero-byte read means the server closed the connection; the loop then stops without
            // re-arming.
            if (receive != 0)
            {
                receive_str = new UTF8Encoding().GetString(receive_byte, 0, receive);
                // The lock covers the whole if/else chain, so queue and list updates do not
                // interleave with the main thread.
                lock (chat_list)
                if (receive_str.StartsWith("#"))
                {
                    invite_queue.Enqueue(receive_str);
                }
                else if (receive_str.StartsWith("$"))
                {
                    invite_queue.Enqueue(receive_str);
                }
                else if (receive_str.StartsWith("^"))
                {
                    invite_queue.Enqueue(receive_str);
                }
                else if (receive_str.StartsWith("&"))
                {
                    // "&" carries a room number; every '&' is stripped and the rest goes straight
                    // into g_data, with no UI step.
                    string temp = receive_str.Replace("&", string.Empty);
                    g_data.friend_room_number = temp;
                }
                else if (receive_str.StartsWith("*"))
                {
                    invite_queue.Enqueue(receive_str);
                }
                else if (receive_str.StartsWith("("))
                {
                    invite_queue.Enqueue(receive_str);
                }
                else if (receive_str.StartsWith(")"))
                {
                    invite_queue.Enqueue(receive_str);
                }
                else //최근 로비채팅
                {
                    // Any unprefixed packet is a lobby line in "nick/text" form; last_msg feeds
                    // the one-line lobby preview.
                    last_msg = receive_str;
                    chat_list.Add(receive_str);
                }
                // Re-arms the next read only after this packet has been fully handled.
                this.receive();
            }
        }
        catch (SocketException e)
        {
            if (e.SocketErrorCode == SocketError.ConnectionReset)
            {
                // A reset socket cannot connect again; a new one does.
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Only a reset reconnects; other socket errors leave the client with no pending
                // read.
                connection();
            }
        }

    }
    /// <summary>
    /// Runs one of two endless loops, picked by type, on the main thread for the object's lifetime.
    /// </summary>
    IEnumerator chat_cor(string type)
    {
        switch (type)
        {
            case "last_msg":
                while (true)
                {
                    if (last_msg != string.Empty)
                    {
                        // Splits at the first "/" only, so "kim/a/b" shows nick "kim" and text
                        // "a/b"; a line with no "/" leaves temp one element long.
                        string[] temp = last_msg.Split(new string[] { "/" }, 2, System.StringSplitOptions.None);

                        lobby_text_nick.text = temp[0] + " :";
                        lobby_text.text = temp[1];
                    }

                    if (scroll_view.activeSelf)
                    {
                        // Only while the chat list is open; add_item builds rows just for lines it
                        // has not yet shown.
                        chat_scroolview.add_item();
                    }

                    yield return new WaitForSeconds(0.5f);
                }

            case "connecting":
                while (true)
                {
                    // A two-second cycle: announce this player with "!", wait one second, ask for
                    // friend states with "#", wait one second.
                    send("!");
                    yield return new WaitForSeconds(1.0f);

                    if (g_data.friend_list != null && g_data.friend_list.Count >= 1)
                    {
                        send("#");
                    }
                    yield return new WaitForSeconds(1.0f);
                }
        }

    }
    IEnumerator friend_game_invite_ck()
    {


        // Handles at most one queued message every 0.3 seconds, so a burst is spread over several
        // ticks.
        while (gameObject.activeSelf)
        {
            if (invite_queue.Count != 0)
            {
                string d_que;
                lock (chat_list) d_que = invite_queue.Dequeue();

                if (d_que.StartsWith("^"))//초대 받았을때
                {
                    // Expects "^code/nick/room"; be_invite means this player was invited, invite
                    // lists someone joining this player's friend game.
                    string[] parsing = d_que.Replace("^", string.Empty).Split(new string[] { "/" }, System.StringSplitOptions.None);

                    string code = parsing[0];
                    string invitee = parsing[1];
                    string room = parsing[2];
                    if (code == "be_invite")
                    {
                        g_data.friend_room_number = room;

                        friend_invite_bg.SetActive(true);
                        stickman.SetActive(false);
                        friend_invite_text.GetComponent<Text>().text = invitee + "\n게임에 초대 하셨습니다.";

                        lobby_btn.is_invite_answer = false;

                        // Starts the ten-second answer window; is_invite_answer was cleared just
                        // above so the window starts unanswered.
                        StartCoroutine("wait_be_invite");
                    }
                    else if (code == "invite")
                    {
                        // Rows are named after the nickname so that later "*ok" and "*no" messages
                        // can find them with transform.Find.
                        if (invitee != g_data.nick)
                        {
                            GameObject insert_obj = Instantiate(lobby_btn.f_game_in_list_item, lobby_btn.f_game_in_list_content.transform);
                            insert_obj.name = invitee;
                            insert_obj.transform.Find("nick").GetComponent<Text>().text = invitee;
                            insert_obj.transform.Find("loading").gameObject.SetActive(true);
                            insert_obj.transform.Find("status").gameObject.SetActive(false);
                            insert_obj.GetComponent<Image>().color = lobby_btn.invite_red;
                        }
                    }
                }
                else if (d_que.StartsWith("*"))
                {
                    // Expects "*code/value": ok and no carry a nickname, id carries the insert ids
                    // for the friend game.
                    string[] parsing = d_que.Replace("*", string.Empty).Split(new string[] { "/" }, System.StringSplitOptions.None);
                    string code = parsing[0];
                    if (code == "ok")
                    {
                        string invitee = parsing[1];
                        Transform check_tr = lobby_btn.f_game_in_list_content.transform.Find(invitee);
                        GameObject check_obj = check_tr != null ? check_tr.gameObject : null;
                        if (check_obj != null)
                        {
                            // The invitee accepted: the row turns green and its loading spinner
                            // hides.
                            check_obj.GetComponent<Image>().color = lobby_btn.invite_green;
                            check_obj.transform.Find("loading").gameObject.SetActive(false);
                        }
                    }
                    else if (code == "no")
                    {
                        string invitee = parsing[1];
                        Transform no_tr = lobby_btn.f_game_in_list_content.transform.Find(invitee);
                        if (no_tr != null)
                        {
                            Destroy(no_tr.gameObject);
                        }
                    }
                    else if (code == "id")
                    {
                        g_data.friend_game_insert_ids = parsing[1];
                        // Starts the friend game on the invited side with the ids the server sent.
                        lobby_btn.friend_game_start("be_invite");
                    }
                }
                else if (d_que.StartsWith("$"))
                {
                    // Party chat as "$nick/text"; the player's own lines are skipped.
                    string[] parsing = d_que.Replace("$", string.Empty).Split(new string[] { "/" }, System.StringSplitOptions.None);
                    string nick = parsing[0];
                    string text = parsing[1];
                    if (nick != g_data.nick)
                    {
                        GameObject item = Instantiate(lobby_btn.f_game_chat_item, lobby_btn.f_game_chat_content.transform);
                        item.transform.Find("nick").GetComponent<Text>().text = nick;
                        item.transform.Find("Text").GetComponent<Text>().text = text;

                        lobby_btn.chat_count++;

                        // Content height stays 160 for up to five lines, then grows 35 per line,
                        // e.g. 8 lines give 280.
                        if (lobby_btn.chat_count <= 5)
                        {
                            lobby_btn.f_game_chat_content.GetComponent<RectTransform>().sizeDelta = new Vector2(950, 160);
                        }
                        else
                        {
                            lobby_btn.f_game_chat_content.GetComponent<RectTransform>().sizeDelta = new Vector2(950, 35 * lobby_btn.chat_count);
                        }

                        // A normalized position of 0 scrolls to the bottom, where the newest line
                        // is added.
                        lobby_btn.f_game_chat_scroll.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;

                    }
                }
                else if (d_que.StartsWith("("))
                {

                    g_data.friend_game_ing = true;
                    g_data.target_scene = "in_game";
                    // Keeps the sound object alive through the scene change and starts fading it.
                    DontDestroyOnLoad(GameObject.Find("sound"));
                    GameObject.Find("sound").GetComponent<sound>().sound_down_start();
                    SceneManager.LoadScene("loading");
                }
                else if (d_que.StartsWith("#"))
                {
                    // Friend states are applied only after the friend list has been built and is
                    // past its first pass.
                    if (lobby_btn.friend_list_content.activeSelf
                        && lobby_btn.friend_list_content.transform.Find("friend_content").GetComponent<friend_content>().is_create_end
                        && !lobby_btn.friend_list_content.transform.Find("friend_content").GetComponent<friend_content>().is_first)
                    {
                        string temp2 = d_que.Replace("#", string.Empty);
                        string[] temp3 = temp2.Split(new string[] { "@" }, System.StringSplitOptions.None);


                        // The payload is "nick_state[_ms]@" repeated, so it ends with "@" and the
                        // empty piece after it is skipped; "#a_1_5000@b_0@" handles a and b.
                        for (int i = 0; i < temp3.Length - 1; i++)
                        {

                            string[] state = temp3[i].Split(new string[] { "_" }, System.StringSplitOptions.None);
                            string nick = state[0];
                            string now_state = state[1];

                            Transform list_item_tr = lobby_btn.friend_list_content.transform.Find("friend_content").transform.Find(nick);
                            GameObject list_item = list_item_tr != null ? list_item_tr.gameObject : null;

                            if (list_item != null)
                            {
                                GameObject text = list_item.transform.Find("connect").transform.Find("Text").gameObject;
                                if (text != null)
                                {
                                    Text state_text = list_item.transform.Find("connect").transform.Find("Text").GetComponent<Text>();
                                    if (now_state == "0")
                                    {
                                        state_text.text = "로그아웃";
                                        state_text.color = Color.black;

                                    }
                                    else if (now_state == "1")
                                    {
                                        // Milliseconds since last activity, in whole seconds;
                                        // under 10 seconds counts as online and the row moves to
                                        // the top.
                                        int minus_time = int.Parse(state[2]) / 1000;
                                        if (minus_time < 10)
                                        {
                                            state_text.text = "접속중";
                                            state_text.color = Color.green;
                                            list_item.transform.SetSiblingIndex(0);
                                        }
                                        else
                                        {
                                            // Shows the largest whole unit with integer division,
                                            // e.g. 7500000 ms is 7500 s, which shows as 2 hours.
                                            if (minus_time > 3600 * 24)
                                            {
                                                state_text.text = (minus_time / (3600 * 24)) + "일 전";
                                            }
                                            else if (minus_time > 3600)//1시간 보다 클때
                                            {
                                                state_text.text = (minus_time / 3600) + "시간 전";
                                            }
                                            else if (minus_time > 60)//1분보다 클때
                                            {
                                                state_text.text = (minus_time / 60) + "분 전";
                                            }
                                            else
                                            {
                                                state_text.text = minus_time + "초 전";
                                            }
                                            state_text.color = Color.black;
                                        }
                                    }
                                    else if (now_state == "2")
                                    {
                                        state_text.text = "게임중";
                                        state_text.color = Color.blue;
                                    }
                                }
                            }
                        }
                    }

                    //게임-친구 항목 상태적용
                    if (lobby_btn.f_game_obj.activeSelf && lobby_btn.is_f_game_f_list_end)
                    {
                        string temp2 = d_que.Replace("#", string.Empty);
                        string[] temp3 = temp2.Split(new string[] { "@" }, System.StringSplitOptions.None);
                        for (int i = 0; i < temp3.Length - 1; i++)
                        {
                            string[] parsing = temp3[i].Split(new string[] { "_" }, System.StringSplitOptions.None);
                            string nick = parsing[0];
                            string now_state = parsing[1];

                            Transform list_item_tr = lobby_btn.f_game_f_list_content.transform.Find(nick);
                            GameObject list_item = list_item_tr != null ? list_item_tr.gameObject : null;
                            if (list_item != null)
                            {
                                Text state_text = list_item.transform.Find("state").GetComponent<Text>();
                                // The invite button is hidden first and shown again only for
                                // friends online within the last 10 seconds.
                                list_item.transform.Find("invite").gameObject.SetActive(false);

                                if (now_state == "0")
                                {
                                    state_text.text = "로그아웃";
                                    state_text.color = Color.black;
                                }
                                else if (now_state == "1")
                                {
                                    int minus_time = int.Parse(parsing[2]) / 1000;
                                    if (minus_time < 10)
                                    {
                                        state_text.text = "접속중";
                                        state_text.color = Color.green;
                                        list_item.transform.SetSiblingIndex(0);
                                        list_item.transform.Find("invite").gameObject.SetActive(true);
                                    }
                                    else
                                    {
                                        // Unlike the lobby list, an idle time of 10 seconds or
                                        // more is shown as logged out here.
                                        state_text.text = "로그아웃";
                                        state_text.color = Color.black;

                                    }
                                }
                                else if (now_state == "2")
                                {
                                    state_text.text = "게임중";
                                    state_text.color = Color.blue;
                                }
                            }
                        }
                    }
                }
                else if (d_que.StartsWith(")"))
                { 
                    string dump = d_que.Replace(")", string.Empty);
                    if (lobby_btn.insert_wait_obj.activeSelf)
                    {
                        lobby_btn.my_wait_number.text = dump;
                        // The wait estimate is 0.2 seconds per queue position, e.g. position 10
                        // shows 2 seconds.
                        lobby_btn.my_wait_time.text = (int.Parse(dump) * 0.2).ToString() + "초";

                        if (dump == "0")
                        {
                            // At position 0 it waits half a second, then goes into the game; this
                            // wait also pauses queue handling.
                            yield return new WaitForSeconds(0.5f);
                            g_data.target_scene = "in_game";
                            DontDestroyOnLoad(GameObject.Find("sound"));
                            GameObject.Find("sound").GetComponent<sound>().sound_down_start();
                            SceneManager.LoadScene("loading");
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.3f);
        }
    }
    /// <summary>
    /// Declines the invite automatically if the player has not answered it within ten seconds.
    /// </summary>
    IEnumerator wait_be_invite()
    {
        yield return new WaitForSeconds(10.0f);

        if (lobby_btn.is_invite_answer == false)
        {
            lobby_btn.friend_game_invite_no();
        }

    }


    void OnDestroy()
    {
        // Closing the socket makes a pending connect callback throw ObjectDisposedException, which
        // that callback absorbs.
        socket.Close();
        socket = null;

        if (cb_socket != null)
        {
            cb_socket.Close();
        }
        cb_socket = null;
    }
}
