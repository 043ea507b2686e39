/*
 * Keeps a TCP link to the game server and trades player state with it on every physics step. Start
 * builds the socket and begins an asynchronous connect. The connect callback starts the first
 * read, and each finished read parses framed messages, stamps the arrival time under its receive
 * index and starts the next read. FixedUpdate sends this player's state, watches for stalled
 * receives, starts the connection-quality coroutine, applies the color the server gave this player
 * and removes one departed enemy per step. game_q is the lock shared by the socket callback thread
 * and Unity's main thread around receive_data, the enemy tables, rtt and out_enemy_q.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using UnityEngine.UI;

public class TCP_Client : MonoBehaviour
{
    private g_debug g_debug;
    public Transform stick;

    private stickman stickman;

    /// <summary>
    /// Read from g_data when the component is constructed, before Start runs. Convert.ToInt32
    /// throws if the stored port text is not a number.
    /// </summary>
    string ip = g_data.server_ip;
    int port = Convert.ToInt32(g_data.server_game_port);
    public int msg_to_server_count = 0;
    public Socket socket;
    /// <summary>
    /// Set to the socket once connect succeeds, and the first read is begun on it. Later reads go
    /// through socket, which is the same object.
    /// </summary>
    public Socket cb_socket;
    public int connect_count = 0;

    int send_data_length;
    byte[] send_byte;

    public GameObject my;
    /// <summary>
    /// Ids of known remote players. enemy_charactor, enemy_color and enemy_costume use the same ids
    /// as keys: enemy_add fills them and enemy_out removes from all of them. Here enemy_hash is
    /// only read and removed from.
    /// </summary>
    public List<string> enemy_list = new List<string>();
    public Dictionary<string, GameObject> enemy_hash = new Dictionary<string, GameObject>();
    public Dictionary<string, bool> enemy_charactor = new Dictionary<string, bool>();
    public Dictionary<string, string> enemy_color = new Dictionary<string, string>();
    public Dictionary<string, string> enemy_costume = new Dictionary<string, string>();

    public bool is_connect = false;

    public bool is_my_color_set = false;
    public SpriteRenderer my_render;
    /// <summary>
    /// Also the lock object for the callback thread, so it must exist before connection() starts
    /// any callback. enemy_add queues update orders for already known enemies here.
    /// </summary>
    public Queue game_q;

    /// <summary>
    /// One read at a time fills this 256-byte buffer. A message longer than that arrives over
    /// several reads.
    /// </summary>
    public byte[] receive_byte;
    /// <summary>
    /// Holds decoded text across reads until a whole frame is present.
    /// </summary>
    public string receive_data = string.Empty;

    public bool is_my_color_receive = false;
    public string my_color_str = string.Empty;

    public Transform main_camera;

    /// <summary>
    /// Sum of Time.deltaTime over fixed steps, used as the arrival timestamp stored in rtt.
    /// </summary>
    public float all_game_time = 0;
    /// <summary>
    /// Goes up once for each read that returns data, so rtt's newest key is always receive_count -
    /// 1.
    /// </summary>
    public int receive_count = 0;
    public float tcp_rtt_time = 0.0f;
    public float udp_rtt_time = 0.0f;
    public bool ping_cor_start = false;

    public bool tcp_quit = true;

    public Image ui_rtt_img;
    public Sprite wifi_good;
    public Sprite wifi_normal;
    public Sprite wifi_bad;
    public enemy_move enemy_sc;

    public tcp_map map;
    // costume
    string custom_info = g_data.now_hat + "," + g_data.now_glasses + "," + g_data.now_shoes;

    //waring
    public GameObject receive_warning;
    public Text receive_warning_text;
    public GameObject receive_warning_img;
    /// <summary>
    /// Counts consecutive fixed steps with no new receive. ex_receive_count and now_receive_count
    /// are the receive_count snapshots compared each step.
    /// </summary>
    public int ck_receive_count = 0;
    public int ex_receive_count = 0;
    public int now_receive_count = 0;

    public List<GameObject> enemy_object = new List<GameObject>();
    /// <summary>
    /// Stops receive_warning_cor from being started again while it is already running for the
    /// current stall.
    /// </summary>
    public bool is_onece_cor = false;

    /// <summary>
    /// Sent as the last field of each outgoing message and raised after each BeginSend.
    /// </summary>
    private int send_count = 0;

    /// <summary>
    /// Maps a receive index to all_game_time at arrival. rtt_ck reads the two newest entries.
    /// </summary>
    public Dictionary<int, float> rtt = new Dictionary<int, float>();
    public GameObject ak_47;

    public string out_enemy_name = string.Empty;
    /// <summary>
    /// Filled on the socket callback thread by enemy_add and drained one name per step in
    /// FixedUpdate.
    /// </summary>
    public Queue<string> out_enemy_q = new Queue<string>();
    bool is_receive_wait = true; // until connection_callback begins the first receive
    /// <summary>
    /// A stateful decoder, so a multibyte UTF-8 character split across two reads is joined in the
    /// next one.
    /// </summary>
    Decoder receive_decoder = Encoding.UTF8.GetDecoder();

    void Start()
    {
        // Uses the main_camera assigned in the Inspector. It must run before the reassignment
        // below, which turns main_camera into the Find result.
        g_debug = main_camera.GetComponent<g_debug>();

        game_q = new Queue();


        ui_rtt_img.sprite = wifi_good;


        my = GameObject.Find("stickman");

        stick = GameObject.Find("stickman").GetComponent<Transform>();
        main_camera = GameObject.Find("Main Camera").GetComponent<Transform>();
        stickman = GameObject.Find("stickman").GetComponent<stickman>();
        enemy_sc = this.gameObject.GetComponent<enemy_move>();
        my_render = my.GetComponent<SpriteRenderer>();

        if (!g_data.is_ingame)
        {
            my_render.color = new Color(0, 0, 0, 0);
        }
        else if (g_data.is_ingame)
        {
            my_render.color = new Color(0, 0, 0, 0);
        }


        // IPv4 TCP socket. The timeouts are set before the connect begins.
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 10000);
        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 10000);
        receive_byte = new byte[256];

        connection();

        receive_warning.SetActive(false);
    }


    /// <summary>
    /// Order of the step: the stall check, the send, then a receive attempt, which returns at once
    /// while a read is still pending. Then come the fall check, the quality coroutine, color setup
    /// and enemy removal.
    /// </summary>
    void FixedUpdate()
    {
        server_connet_ck();
        send();
        receive();

        drop_charactor();



        // The lock covers only this if statement. Key 0 exists after the first timed receive, so
        // rtt_ck starts once, from the first step after data arrives.
        lock (game_q)
        if (rtt.ContainsKey(receive_count - 1))
        {
            if (ping_cor_start == false)
            {
                StartCoroutine("rtt_ck");
                ping_cor_start = true;
            }
        }

        // Runs on the first step after enemy_respone stores this player's color. set_my_color sets
        // is_my_color_set, so the body runs only once. It colors the sprite and name label and
        // places the player with my_position_set.
        if (!is_my_color_set && is_my_color_receive)
        {
            set_my_color(my_color_str);
            TextMesh tm = my.transform.Find("NAME").GetComponent<TextMesh>();
            tm.color = color_rgba(my_color_str);
            tm.text = g_data.nick;
            stickman.transform.position = my_position_set(my_color_str);
        }

        all_game_time += Time.deltaTime;

        // For guest logins, in_game is written to PlayerPrefs and saved on every step.
        if (PlayerPrefs.GetString("login_type") == "guest")
        {
            PlayerPrefs.SetString("in_game", "true");
            PlayerPrefs.Save();
        }

        lock (game_q)
        {
            if (out_enemy_name == string.Empty && out_enemy_q.Count > 0)
                out_enemy_name = out_enemy_q.Dequeue();
            if (out_enemy_name != string.Empty)
            {
                enemy_out();
                out_enemy_name = string.Empty;
            }
        }
    }

    /// <summary>
    /// Watches receive_count across steps. While nothing has arrived at all, ex_receive_count stays
    /// 0, now is never greater, and the counter keeps rising, so a link that never delivers data
    /// also raises the warning.
    /// </summary>
    public void server_connet_ck()
    {
        now_receive_count = receive_count;

        if (ex_receive_count == 0)
        {
            ex_receive_count = now_receive_count;
        }

        // Any new receive resets the counter, hides the warning and lets the coroutine start again
        // on a later stall.
        if (now_receive_count > ex_receive_count)
        {
            ck_receive_count = 0;
            receive_warning.SetActive(false);

            is_onece_cor = false;
            ex_receive_count = now_receive_count;
        }
        else
        {
            ck_receive_count++;
            ex_receive_count = now_receive_count;
        }



        // After more than 300 steps without data the warning is shown, and the coroutine starts
        // once per stall.
        if (ck_receive_count > 300)
        {
            receive_warning.SetActive(true);
            if (!is_onece_cor)
            {
                StartCoroutine("receive_warning_cor");
            }
        }

    }

    /// <summary>
    /// Slides the warning image left by 3 units every 0.1 s, from x 109 and wrapping back at -109.
    /// The loop ends as soon as a receive hides the warning. After 100 ticks (about 10 s) it shows
    /// failure text, and at 130 ticks (about 13 s) it loads the loading scene with Login as its
    /// target.
    /// </summary>
    IEnumerator receive_warning_cor()
    {
        is_onece_cor = true;
        receive_warning_img.GetComponent<RectTransform>().localPosition = new Vector3(109, -30.5f, 0);
        receive_warning_text.fontSize = 45;
        receive_warning_text.text = "재접속 시도중";
        float x = 109;
        int cor_count = 0;
        while (receive_warning.activeSelf)
        {
            receive_warning_img.GetComponent<RectTransform>().localPosition = new Vector3(x, -30.5f, 0);
            x -= 3f;
            if (x <= -109)
            {
                x = 109;
            }
            cor_count += 1;
            yield return new WaitForSeconds(0.1f);

            if (cor_count >= 100)
            {
                receive_warning_text.text = "재접속 실패 \n 다시 접속 하세요.";
                receive_warning_text.fontSize = 30;
                g_data.is_ingame = true;
            }

            if (cor_count >= 130)
            {
                g_data.is_ingame = true;
                g_data.target_scene = "Login";
                UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
            }
        }
    }

    /// <summary>
    /// A y below -10 counts as a fall. In the waiting room the player is moved by (7, 20, 1) or
    /// (-7, 20, 1) in its own space, toward the center: x -25, y -11 becomes about -18, 9. In the
    /// obstacle and shake rooms, hp_dis(10) is called and the player respawns at x -14, -16, -18 or
    /// -20 for R, G, B or Y. Any other color keeps its position.
    /// </summary>
    private void drop_charactor()
    {
        if (stickman.room_name == "waiting")
        {
            float mY = my.transform.position.y;
            float x = my.transform.position.x;
            if (mY > -10f)
            {
                return;
            }

            if (x < -20f)
            {
                my.transform.Translate(7f, 20f, 1);
                return;
            }
            else
            {
                my.transform.Translate(-7f, 20f, 1);
                return;
            }

        }else if (stickman.room_name == "obstacle" || stickman.room_name == "shake")
        {
            float mY = my.transform.position.y;
            if (mY > -10f)
            {
                return;
            }
            stickman.hp_dis(10);

            switch (my_color_str)
            {
                case "R":
                    stickman.my_transform.position = new Vector3(-14f, 18f, 1);
                    break;

                case "G":
                    stickman.my_transform.position = new Vector3(-16f, 18f, 1);
                    break;

                case "B":
                    stickman.my_transform.position = new Vector3(-18f, 18f, 1);
                    break;

                case "Y":
                    stickman.my_transform.position = new Vector3(-20f, 18f, 1);
                    break;
            }


        }
    }

    /// <summary>
    /// Begins an asynchronous connect with the socket as its state. A synchronous SocketException
    /// retries recursively. connect_count is shared with the callback and reset handling, so all
    /// retries together stop at 100.
    /// </summary>
    private void connection()
    {
        try
        {
            socket.BeginConnect(ip, port, new AsyncCallback(connection_callback), socket);
        }
        catch (SocketException e)
        {
            Debug.Log("connection... " + e);
            this.connect_count += 1;
            if (this.connect_count < 100)
            {
                connection();
            }
            else
            {
                return;
            }

        }
    }

    /// <summary>
    /// EndConnect rethrows a failed connect. Only NotConnected leads to a retry; other socket
    /// errors end the attempt.
    /// </summary>
    private void connection_callback(IAsyncResult ar)
    {
        try
        {
            Socket s = (Socket)ar.AsyncState;
            s.EndConnect(ar);
            this.cb_socket = s;

            // Marks a read as pending, so the receive() calls from FixedUpdate stay idle until
            // this first read completes.
            is_receive_wait = true;
            cb_socket.BeginReceive(receive_byte, 0, receive_byte.Length, SocketFlags.None, new AsyncCallback(receive_callback), cb_socket);
        }
        catch (SocketException e)
        {
            if (e.SocketErrorCode == SocketError.NotConnected)
            {
                this.connect_count += 1;
                if (this.connect_count < 100)
                {
                    connection();
                }
                else
                {
                    return;
                }

            }
        }
        catch (System.ObjectDisposedException)
        {
            // The socket was closed by OnDestroy while connecting.
        }
    }

    /// <summary>
    /// Runs on each fixed step while connected. Example body: nick kim, idle, not jumping, not
    /// attacking, weapon 2, costume 1,0,3 and count 5 give "kim/0/f/f/2/1,0,3/5". That is 19
    /// characters, so the frame is "!19@kim/0/f/f/2/1,0,3/5". The length counts string characters
    /// of the body, not encoded bytes.
    /// </summary>
    private void send()
    {
        try
        {
            if (socket.Connected)
            {
                Vector3 T_position = stick.transform.position;

                string T_position_str = T_position.ToString("G4");

                string data = g_data.nick + "/" + r_type(stickman.type) + "/" + r_bool(stickman.isjump) + "/" + r_bool(stickman.isatt) + "/" + stickman.weapon_number
                         + "/" + custom_info + "/" + send_count;

                int data_length = data.Length;
                string send_data = "!" + data_length + "@" + data;
                send_byte = Encoding.UTF8.GetBytes(send_data);
                socket.BeginSend(send_byte, 0, send_byte.Length, SocketFlags.None, new AsyncCallback(send_callback), send_data);
                send_count += 1;
            }
        }
        catch (SocketException e)
        {
            Debug.Log("send..." + e);
            return;
        }

    }

    private void send_callback(IAsyncResult ar)
    {
    }

    private void receive()
    {
        // Called by a fixed step and after a read: a receive begins only once the socket has connected
        // and the last receive has been handled, so one receive at a time fills receive_byte.
        lock (game_q)
        {
            if (is_receive_wait) return;
            is_receive_wait = true;
        }
        // The socket is passed as state so the callback can end this read.
        socket.BeginReceive(receive_byte, 0, receive_byte.Length, SocketFlags.None, new AsyncCallback(receive_callback), socket);
    }


    private void receive_callback(IAsyncResult ar)
    {

        try
        {
            Socket s = (Socket)ar.AsyncState;


            // Zero bytes means the server closed the stream. Nothing is parsed and no next read
            // begins, so reading stops.
            int rcv_size = s.EndReceive(ar);
            if (rcv_size != 0)
            {
                char[] chars = new char[receive_decoder.GetCharCount(receive_byte, 0, rcv_size)];
                lock (game_q)
                {
                    receive_data += new string(chars, 0, receive_decoder.GetChars(receive_byte, 0, rcv_size, chars, 0));

                    // Incoming frames from the server start with "&", then the body length, then "*",
                    // then the body. Text that starts any other way is dropped, but it still counts as
                    // a receive below. A frame not yet whole waits in receive_data for the next read.
                    int second;
                    while (receive_data.StartsWith("&") && (second = receive_data.IndexOf("*")) > 0)
                    {
                        int first = 1;
                        int msg_length = -1;
                        // The count is read as second - 1 characters starting at index 1, which is
                        // exactly the digits between "&" and "*". For "&12*abc" the "*" is at index 3,
                        // so 2 characters ("12") are read. If the parse fails, msg_length becomes 0
                        // and the Substring on the next line returns an empty body.
                        int.TryParse(receive_data.Substring(first, second - 1), out msg_length);
                        // Stops when the body is not all there yet. For "&5*ab", 2 + 1 + 5 = 8
                        // exceeds the length 5, so the text waits for more data.
                        if (receive_data.Length < second + 1 + msg_length) break;
                        string msg = receive_data.Substring(second + 1, msg_length);
                        // Drops the consumed frame, so one read can yield several frames in turn.
                        receive_data = receive_data.Substring(second + 1 + msg_length);

                        this.enemy_respone(msg);

                    }
                    if (!receive_data.StartsWith("&")) receive_data = string.Empty;

                    // Stamps this read under the current index before raising it.
                    rtt.Add(receive_count, all_game_time);
                    receive_count += 1;
                }
                g_debug.log("tcp_client ===> receive() ---> rtt_time", System.DateTime.Now.ToString("hh.mm.ss.ffff"));
            }
            is_receive_wait = false;
            // The next receive begins at once, so one is waiting when the server resets the socket.
            if (rcv_size != 0) receive();

        }
        catch (SocketException e)
        {
            // Only ConnectionReset reconnects. The retry shares the 100-attempt budget with the
            // connect path.
            if (e.SocketErrorCode == SocketError.ConnectionReset)
            {
                connect_count++;
                if (connect_count < 100)
                {
                    // A reset socket cannot connect again; a new one does.
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    connection();
                }
            }
        }
        catch (System.ObjectDisposedException)
        {
            // The socket was closed by OnDestroy after the read; no next receive.
        }
    }


    /// <summary>
    /// Every 2 s, compares the arrival times of the two newest reads, so tcp_rtt_time is the gap
    /// between them. A missing key reads as 0. Example: a gap of 0.07 shows bad, and 0.05 with udp
    /// 0.03 shows normal. While udp_rtt_time is 0 the good test always passes, so any gap of 0.06
    /// or less shows good.
    /// </summary>
    IEnumerator rtt_ck()
    {
        while (true)
        {
            float ex_rtt;
            float now_rtt;
            lock (game_q)
            {
                rtt.TryGetValue(receive_count - 2, out ex_rtt);
                rtt.TryGetValue(receive_count - 1, out now_rtt);
            }
            tcp_rtt_time = now_rtt - ex_rtt;

            if (tcp_rtt_time > 0.06f || udp_rtt_time > 0.04f)
            {
                ui_rtt_img.sprite = wifi_bad;
            }
            else
                if (tcp_rtt_time < 0.03f || udp_rtt_time < 0.02f)
            {
                ui_rtt_img.sprite = wifi_good;
            }
            else
            {
                ui_rtt_img.sprite = wifi_normal;
            }

            yield return new WaitForSeconds(2.0f);
        }

    }


    /// <summary>
    /// Records are separated by "@@", and the piece after the last "@@" is skipped, so each record
    /// must end with "@@". Fields are id/type/jump/att/weapon/costume/color. A record with this
    /// player's nick is not added as an enemy, and the first such record supplies this player's
    /// color from field 6.
    /// </summary>
    private void enemy_respone(string msg)
    {

        string[] msg_split_str = msg.Split(new string[] { "@@" }, System.StringSplitOptions.None);

        for (int s = 0; s < msg_split_str.Length - 1; s++)
        {
            string[] datas_split_str = msg_split_str[s].Split(new string[] { "/" }, System.StringSplitOptions.None);
            // 유니티의 스트링이 반드시 데이터의 속성을 읽어온다고는 확정할 수 없음.
            // 속성의 갯수가 부족하면 인덱스 에러 발생

            if (g_data.nick != datas_split_str[0])
            {
                enemy_add(datas_split_str[0],
                          datas_split_str[1],
                          datas_split_str[2],
                          datas_split_str[3],
                          datas_split_str[4],
                          datas_split_str[5],
                          datas_split_str[6]);

            }
            if (!is_my_color_receive && g_data.nick == datas_split_str[0])
            {
                my_color_str = datas_split_str[6];
                is_my_color_receive = true;
            }
        }

    }

    /// <summary>
    /// Clears the id from the list and the three tables first. If no GameObject is mapped, it stops
    /// there. Otherwise it resets the is_enemyN_create flag on enemy_move that matches the object's
    /// name, then unmaps and destroys the object.
    /// </summary>
    private void enemy_out()
    {
        //char
        if (!enemy_list.Contains(out_enemy_name))
        {
            return;
        }

        enemy_list.Remove(out_enemy_name);
        enemy_charactor.Remove(out_enemy_name);
        enemy_color.Remove(out_enemy_name);
        enemy_costume.Remove(out_enemy_name);
       
        //hash

        GameObject out_enemy = null;
        enemy_hash.TryGetValue(out_enemy_name, out out_enemy);
        if (out_enemy == null)
        {
            return;
        }

        if (out_enemy.name == "enemy01")
        {
            enemy_sc.is_enemy1_create = false;
        }
        else if (out_enemy.name == "enemy02")
        {
            enemy_sc.is_enemy2_create = false;
        }
        else if (out_enemy.name == "enemy03")
        {
            enemy_sc.is_enemy3_create = false;
        }

        enemy_hash.Remove(out_enemy_name);
        Destroy(out_enemy); 
        out_enemy_name = string.Empty;
    }

    private void enemy_add(string id,
                           string type,
                           string jump,
                           string att,
                           string weapon,
                           string costume,
                           string color)
    {
        // Type "100" marks a player who has left. The name is only queued here, because this runs
        // on the socket callback thread. FixedUpdate then does the Unity object cleanup in
        // enemy_out, one leaver a step.
        if (type == "100")
        {
            if (enemy_list.Contains(id))
            {

                out_enemy_q.Enqueue(id);

            }
            return;
        }


        // A known id gets an order string with the costume left out, queued on game_q. A new id is
        // only registered, with enemy_charactor false, so its first record queues no order.
        if (enemy_list.Contains(id))
        {
            string order = (id + "/" + type + "/" + jump + "/" + att + "/" + weapon + "/" + color);
            game_q.Enqueue(order);
        }
        else
        {
            enemy_list.Add(id); //string
            enemy_charactor.Add(id, false);
            enemy_color.Add(id, color); //string
            enemy_costume.Add(id, costume); //string
        }
    }

    /// <summary>
    /// Maps a state name to its wire code. An unlisted state gives an empty string and so an empty
    /// field in the message.
    /// </summary>
    private string r_type(string type)
    {
        string result_type = string.Empty;
        switch (type)
        {
            case "idle":
                result_type = "0";
                break;
            case "run_left":
                result_type = "1";
                break;
            case "run_right":
                result_type = "2";
                break;
            case "atted_left":
                result_type = "3";
                break;

            case "atted_right":
                result_type = "4";
                break;
            case "die":
                result_type = "5";
                break;
            case "ninja":
                result_type = "99";
                break;
            case "reinsert":
                result_type = "101";
                break;
        }
        return result_type;
    }

    private string r_bool(bool data)
    {
        string result = string.Empty;
        if (data == false)
        {
            result = "f";
        }
        else if (data == true)
        {
            result = "t";
        }
        return result;
    }

    /// <summary>
    /// Parses text like "(1.5, 2, 3)": the brackets are stripped and the three comma-separated
    /// parts are parsed. This yields 1.5, 2 and 3.
    /// </summary>
    private Vector3 str_to_vec3(string str)
    {
        if (str.StartsWith("(") && str.EndsWith(")"))
        {
            str = str.Substring(1, str.Length - 2);
        }

        string[] split_str = str.Split(',');

        return new Vector3(float.Parse(split_str[0]), float.Parse(split_str[1]), float.Parse(split_str[2]));
    }

    //소켓으로 얻은 색상을 구조체로 리턴해 my에 해당 값을 넣는다.
    private void set_my_color(string color)
    {
        my_render.color = color_rgba(color);
        is_my_color_set = true;
    }

    /// <summary>
    /// An unknown letter leaves the default Color32 of all zeros, which converts to transparent
    /// black.
    /// </summary>
    private Color color_rgba(string color)
    {
        Color32 color_32 = new Color32();
        switch (color)
        {
            case "R":
                color_32 = new Color32(252, 000, 001, 255);
                break;
            case "B":
                color_32 = new Color32(255, 150, 000, 255);
                break;
            case "G":
                color_32 = new Color32(051, 252, 093, 255);
                break;
            case "Y":
                color_32 = new Color32(252, 252, 255, 255);
                break;
        }

        return color_32;
    }



    /// <summary>
    /// y is 3 and z is 1, and x is random within a range set per color and room. For example, R in
    /// "dark" gives x between -8 and -2. Y, other colors or an unlisted room leave x at 0.
    /// </summary>
    public Vector3 my_position_set(string color)
    {
        Vector3 result = new Vector3(0f, 3f, 1f);
        float x = 0.0f;

        switch (color)
        {
            case "R":
                switch (stickman.room_name)
                {
                    case "waiting":
                        x = ran_float(-23, -20);
                        break;
                    case "dark":
                        x = ran_float(-8, -2);
                        break;
                    case "obstacle":
                        x = ran_float(11.5f, 14.5f);
                        break;
                    case "shake":
                        x = ran_float(28f, 33f);
                        break;
                    case "press":
                        x = ran_float(60f, 62f);
                        break;
                    case "ray":
                        x = ran_float(92f, 96f);
                        break;
                }
                result.x = x;
                break;
            case "G":

                switch (stickman.room_name)
                {
                    case "waiting":
                        x = ran_float(-19, -16);
                        break;
                    case "dark":
                        x = ran_float(1, 3);
                        break;
                    case "obstacle":
                        x = ran_float(15f, 19f);
                        break;
                    case "shake":
                        x = ran_float(34, 38f);
                        break;
                    case "press":
                        x = ran_float(63f, 65f);
                        break;
                    case "ray":

                        x = ran_float(97f, 102f);
                        break;
                }
                result.x = x;
                break;
            case "B":
                switch (stickman.room_name)
                {
                    case "waiting":
                        x = ran_float(-15, -11);
                        break;
                    case "dark":
                        x = ran_float(4, 8);
                        break;
                    case "obstacle":
                        x = ran_float(20f, 24f);
                        break;
                    case "shake":
                        x = ran_float(39f, 44f);
                        break;
                    case "press":
                        x = ran_float(65f, 68f);
                        break;
                    case "ray":
                        x = ran_float(103f, 108f);
                        break;
                }
                result.x = x;
                break;
        }

        return result;
    }

    float ran_float(float start, float end)
    {
        return UnityEngine.Random.Range(start, end);
    }
    /// <summary>
    /// Closing the socket makes pending callbacks end with ObjectDisposedException, which they
    /// catch. It also resets g_data.is_ingame.
    /// </summary>
    void OnDestroy()
    {
        if (socket != null)
        {
            socket.Close();
        }
        socket = null;
        g_data.is_ingame = false;
    }
    /// <summary>
    /// Unity calls this before OnDestroy, so OnDestroy then finds socket null and only resets
    /// is_ingame.
    /// </summary>
    void OnApplicationQuit()
    {
        socket.Close();
        socket = null;
    }
}
