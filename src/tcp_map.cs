/*
 * Keeps a TCP link to the map server and runs the client's rounds from it. Start connects and
 * launches a coroutine that sends this player's nick, map number and hp every half second, while
 * one asynchronous receive at a time gathers framed messages and hands each to receive_parse.
 * receive_parse runs on the socket callback thread and only sets fields and queues sound names.
 * FixedUpdate reads those fields on the main thread to run the countdown, switch maps, spawn the
 * item, hide broken boxes and play one queued sound per step. A named winner starts the
 * end-of-game coroutine, which updates stats, saves them and loads the lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class tcp_map : MonoBehaviour
{
    /// <summary>
    /// Map number from the latest server message, "0" while waiting; re_insert returns at once
    /// while it is "0".
    /// </summary>
    public string map_number = "0";
    /// <summary>
    /// Broken-box ids as received, each followed by "_" (e.g. "3_7_"), read by box_broken.
    /// </summary>
    public string broken_box_numbers = string.Empty;
    /// <summary>
    /// Box names that send reports on the shake map; send strips the "box " prefix and follows each
    /// id with "_".
    /// </summary>
    public List<string> broken_box_list = new List<string>();
    public List<string> unbroken_box_list = new List<string>();

    /// <summary>
    /// Countdown step taken from the distance field: 6 down to 0, or -1 when no countdown runs.
    /// </summary>
    public int game_count = -1;
    /// <summary>
    /// Holds the same value as map_number; count_zero_map_move picks the map from this copy.
    /// </summary>
    public string server_map_number = "0";
    /// <summary>
    /// Field 3 of each message; "0", "1" and "2" mean no named winner, anything else is a nick, or
    /// the result of the tally in receive_parse.
    /// </summary>
    public string winner_name = "0";
    /// <summary>
    /// Per-map results as entries "x:nick" joined by "@"; only the part after the colon is read
    /// here.
    /// </summary>
    public string map_vs_winner = "0";

    public string room_member_count = "0";

    /// <summary>
    /// Count from the ray map's payload; zero or empty payloads leave it unchanged.
    /// </summary>
    public int ray_count = 1;

    /// <summary>
    /// Address and port are read from g_data when the component is created; Convert.ToInt32 throws
    /// if the port text is not a number.
    /// </summary>
    private string ip = g_data.server_ip;
    private int port = Convert.ToInt32(g_data.server_map_port);

    public g_debug g_debug;
    private stickman stickman;
    private TCP_Client TCP;

    private GameObject iron_mace;
    Animator iron_anim;

    public GameObject main_camera;
    public GameObject my_charactor;

    public Socket socket;
    public Socket cb_socket;

    /// <summary>
    /// One 256-byte buffer shared by every BeginReceive; only one receive is pending at a time, so
    /// reads never overlap in it.
    /// </summary>
    public byte[] receive_byte;
    /// <summary>
    /// Leftover text from earlier reads that begins a frame not yet complete.
    /// </summary>
    string receive_data = string.Empty;
    bool is_receive_wait = true; // until connection_callback begins the first receive
    /// <summary>
    /// Stateful decoder, so a UTF-8 character split across two reads is kept and finished on the
    /// next one.
    /// </summary>
    Decoder receive_decoder = Encoding.UTF8.GetDecoder();

    /// <summary>
    /// Makes receive_parse ignore the first obstacle-start signal after creation.
    /// </summary>
    private bool is_first_obstacle = true;

    private static Dictionary<string, int> pw;


	/// <summary>
	/// Set by receive_parse off the main thread; FixedUpdate then starts the ak47 coroutine, which
	/// clears it.
	/// </summary>
	public bool is_ak47_create = false;
	/// <summary>
	/// Keeps the item position from being read more than once; nothing in this class clears it, and
	/// re_insert sets it.
	/// </summary>
	public bool is_ak47_pos_first = false;
	public bool is_obstacle_start = false;
	public bool is_box_broken = false;
	public float ak47_pos_x = 0f;

	public bool is_game_start = false;
	public bool is_enemy_full = false;

	public Text title;

	public bool is_map_move_ok = false;

	public bool is_dark_move = false;
	public bool is_obstacle_move = false;
	public bool is_shake_move = false;
	public bool is_press_move = false;
	public bool is_ray_move = false;

    public bool is_winner_tag_start = false;

	public bool is_winner_select = false;

    public int press_count = 0;

    /// <summary>
    /// 장애물 전용 스크립트
    /// </summary>
    public SpriteRenderer obstacle_sr;
     
	public GameObject waiting_map;
	public GameObject dark_map;
	public GameObject obstacle_map;
	public GameObject shake_map;
	public GameObject press_map;
    public GameObject ray_map;

	private bool obstacle_direction;

    /// <summary>
    /// Raw parts of the shake map's payload, stored as text.
    /// </summary>
    public string grenade_pos;
    public string grenade_count;

    /// <summary>
    /// Held true during re_insert and its 3-second wait.
    /// </summary>
    public bool is_re_insert_box = false;
    public bool is_re_insert_ray = false;
    public bool is_re_insert_first = true;

    public JoyStick joy_stick_sc;

    public sound_stick sound_stick;

    /// <summary>
    /// Makes the press sound queue only once; nothing in this class sets it back to false.
    /// </summary>
    public bool is_iron_playing = false;

    /// <summary>
    /// One flag per countdown step, so each sound queues once although enemy_full_start_game runs
    /// every fixed step; count_zero_map_move clears them all.
    /// </summary>
    public bool count_six = false;
    public bool count_five = false;
    public bool count_four = false;
    public bool count_three = false;
    public bool count_two = false;
    public bool count_one = false;

    /// <summary>
    /// Synchronized because receive_parse enqueues from the socket callback thread while
    /// FixedUpdate dequeues on the main thread; receive also locks on it to guard is_receive_wait.
    /// </summary>
    public Queue sound_queue = Queue.Synchronized(new Queue());

    public bool is_once_map_move_ok = false;

    // Use this for initialization
    void Start()
    {
		socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        
		socket.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.SendTimeout,10000);
		socket.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,10000);

        // These lookups need objects named stickman, iron_mace and TCP_SEND in the scene; a
        // missing one throws here.
        stickman = GameObject.Find("stickman").GetComponent<stickman>();
        iron_mace = GameObject.Find("iron_mace");
        iron_anim = iron_mace.GetComponent<Animator>();

        TCP = GameObject.Find("TCP_SEND").GetComponent<TCP_Client>();

        // Allocated before connection() because connection_callback reads into it as soon as the
        // connect completes.
        receive_byte = new byte[256];

        // The connect is asynchronous; send checks socket.Connected on each pass, so it can start
        // before the connect finishes.
        connection();
		StartCoroutine("send");

		map_active(0);

        sound_stick.wait_bgm_start();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
		// Starts a read only when none is pending; see receive.
		receive();

        
        // While is_ingame is set, re_insert runs every step until re_insert_wait clears the flag
        // after 3 seconds, and the round handling below is skipped.
        if (g_data.is_ingame)
        {
            re_insert();
        }
        else
        {
            if (is_enemy_full)
                enemy_full_start_game();

            if (is_winner_select)
                winner_label();

            if (is_ak47_create)
                StartCoroutine("ak47");

            // Map 2's animator and sprite follow the obstacle state and direction written by
            // receive_parse.
            if (map_number == "2")
            {
                iron_anim.SetBool("start", is_obstacle_start);
                if (is_obstacle_start)
                    obstacle_sr.flipX = obstacle_direction;
            }

            // is_box_broken is not cleared here, so box_broken repeats every step; boxes already
            // hidden are no longer found.
            if (is_box_broken)
                box_broken();
        }

        // At most one sound plays per fixed step; names with no case are dropped.
        if (sound_queue.Count != 0)
        {            
            switch (sound_queue.Dequeue().ToString())
            {
                case "iron":
                    sound_stick.iron_mace_sound_play();
                    break;
                case "press":
                    sound_stick.wall_sound_play();
                    break;
                case "press_stop":
                    sound_stick.wall_sound_stop();
                    break;
                case "danger_mode":
                    sound_stick.danger_lauter_sound_play();
                    break;
                case "danger_mode_stop":
                    sound_stick.danger_lauter_sound_stop();
                    break;
                case "count_beep":
                    sound_stick.count_beep_sound_play();
                    break;
                case "count_start":
                    sound_stick.count_start_sound_play();
                    break;
                case "count_ready":
                    sound_stick.count_ready_sound_play();
                    break;
                case "final_text":
                    sound_stick.final_text_play();
                    break;
            }
            
        }        
    }

    /// <summary>
    /// 오브젝트 리셋. 다음판 준비에 있어서!
    /// </summary>
    /// <remarks>
    /// 맵, 상자, 광선계열을 리셋
    /// </remarks>
    void re_insert()
    {
        if (map_number == "0")
            return;

        sound_stick.wait_bgm_end();
        is_re_insert_box = true;
        is_re_insert_ray = true;

		if (map_number != "0")
		{
			// int.Parse throws on a non-numeric map number; map_active ignores numbers outside 0
			// to 5.
			map_active(int.Parse(map_number));
		}

        // Each case moves the camera once per map, guarded by its is_*_move flag; a Lerp with t of
        // 1.0 lands on the target at once, at x 0, 18, 36, 64 and 100 for maps 1 to 5.
        switch (map_number)
		{            
			case "1": // 1-1 암흑
                if (!is_dark_move)
                {
                    stickman.room_name = "dark";
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(0, 0, 0), 1.0f);
                    is_dark_move = true;

                    is_ak47_pos_first = true;
                    is_dark_move = true;
                }

				break;
            case "2": // 1-2 장애물
                if (!is_obstacle_move)
                {
                    stickman.room_name = "obstacle";
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(18, 0, 0), 1.0f);
                    is_obstacle_move = true;
                }
                
				break;

            case "3": // 1-3 지진
                if (!is_shake_move)
                {
                    stickman.room_name = "shake";
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(36, 0, 0), 1.0f);
                    is_shake_move = true;
                }

				break;

            case "4": // 1-4 누르기
                if (!is_press_move)
                {
                    stickman.room_name = "press";
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(64, 0, 0), 1.0f);
                    is_press_move = true;
                }

				break;

            case "5": // 1-5 광선
                if (!is_ray_move)
                {
                    stickman.room_name = "ray";
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(100, 0, 0), 1.0f);
                    is_ray_move = true;
                }

                break;
        }
        
        // Puts the player at (-18, 17, 1) and calls hp_dis(10) on every step while is_ingame
        // holds.
        stickman.transform.position = new Vector3(-18, 17, 1);
		stickman.hp_dis(10);
		title.enabled = false;

        // Another 3-second wait starts on each call, since re_insert runs every fixed step while
        // is_ingame is set; the first to finish clears is_ingame and the calls stop.
        StartCoroutine("re_insert_wait");
    }

    private IEnumerator re_insert_wait()
    {
        yield return new WaitForSeconds(3f);

        g_data.is_ingame = false;
        is_re_insert_box = false;
        is_re_insert_ray = false;
    }

    IEnumerator send()
    {
        while (true)
        {
            try
            {
                if (socket.Connected)
                {
                    string dump_data = string.Empty;

                    // Three message shapes: "nick/99/99" while is_ingame, "nick/map/hp/ids" on the
                    // shake map with each broken box id followed by "_", and "nick/map/hp"
                    // otherwise.
                    if (g_data.is_ingame)
                        dump_data = g_data.nick + '/' + "99" + '/' + "99";
                    else if (stickman.room_name == "shake")
                    {
                        string dump_str = string.Empty;
                        g_debug.log("tcp_map ===> send() ---> box_count", broken_box_list.Count.ToString());
                        for (int i = 0; i < broken_box_list.Count; i++)
                        {
                            dump_str += r_box(broken_box_list[i]) + '_';
                        }
                        // r_map gives an empty map field for a room name it does not know.
                        dump_data = g_data.nick + '/' + r_map(stickman.room_name) + '/' + stickman.hp + '/' + dump_str;
                    }
                    else
                        dump_data = g_data.nick + '/' + r_map(stickman.room_name) + '/' + stickman.hp;



                    // Frame is "!" + length + "@" + body, the length counting characters of the
                    // body; e.g. "kim/1/10" becomes "!8@kim/1/10".
                    int data_length = dump_data.Length;
                    string length_data = '!' + data_length.ToString() + '@' + dump_data;

                    byte[] encoded_data = new UTF8Encoding().GetBytes(length_data);

                    // send_callback is empty and EndSend is not called; the catch covers only
                    // exceptions thrown by BeginSend itself.
                    socket.BeginSend(encoded_data, 0, encoded_data.Length, 0, new AsyncCallback(send_callback), length_data);
                    g_debug.log("tcp_map ===> send() --> send_msg", dump_data);
                }
            }
            catch (SocketException se)
            {
                Debug.Log("map send..." + se);
            }

            // Repeats every 0.5 seconds, connected or not.
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void send_callback(IAsyncResult ar)
    {
    }

    private void connection()
    {
        try
        {
            // The socket is passed as state so connection_callback ends the connect on the same
            // object.
            socket.BeginConnect(ip, port, new AsyncCallback(connection_callback), socket);
        }
        catch (SocketException se)
        {
            Debug.Log("map connection.." + se);

            // TCP.connect_count is shared with TCP_Client; retries stop once it reaches 100.
            TCP.connect_count++;

            if (TCP.connect_count < 100)
                connection();
        }
    }

    private void connection_callback(IAsyncResult ar)
    {
        try
        {
            // This local shadows the field; after a reset it is the new socket.
            var socket = (Socket)ar.AsyncState;
            socket.EndConnect(ar);
            // Kept so OnDestroy can close it too.
            cb_socket = socket;

            // Stays true so receive in FixedUpdate does not start a second read while this one is
            // pending.
            is_receive_wait = true;
            cb_socket.BeginReceive(receive_byte, 0, receive_byte.Length, 0, new AsyncCallback(receive_callback), cb_socket);
        }
        catch (SocketException se)
        {
            // Only NotConnected leads to a retry; other socket errors leave the connection down.
            if (se.SocketErrorCode == SocketError.NotConnected)
            {
                TCP.connect_count++;

                if (TCP.connect_count < 100)
                    connection();
            }
        }
        catch (System.ObjectDisposedException)
        {
            // The socket was closed by OnDestroy while connecting.
        }
    }

    private void receive()
    {
        // Only once the socket has connected and the last receive has been handled.
        lock (sound_queue)
        {
            if (is_receive_wait) return;
            is_receive_wait = true;
        }
        // Reads on the socket field, which after a reset holds the new socket.
        socket.BeginReceive(receive_byte, 0, receive_byte.Length, 0, new AsyncCallback(receive_callback), socket);
    }

    private void receive_callback(IAsyncResult ar)
    {
        try
        {
            var socket = (Socket)ar.AsyncState;
            // EndReceive returns 0 when the server closes the stream; then nothing is parsed and
            // no read starts here, but is_receive_wait becomes false, so FixedUpdate starts one.
            int received = socket.EndReceive(ar);

            if (received > 0)
            {
                // Decoded text is appended to receive_data, so a frame split across reads is
                // rebuilt before parsing.
                char[] chars = new char[receive_decoder.GetCharCount(receive_byte, 0, received)];
                string data = receive_data + new string(chars, 0, receive_decoder.GetChars(receive_byte, 0, received, chars, 0));
                g_debug.log("tcp_map ===> receive_callback --> receive_data", data);

                // A frame is "@" + length + "#" + body; one not yet whole waits for the next read.
                int second;
                // E.g. "@3#abc@2#d": the first pass reads length 3, needs 6 characters, parses
                // "abc" and leaves "@2#d"; the second needs 5 but has 4, so it waits.
                while (data.StartsWith("@") && (second = data.IndexOf("#")) > 0)
                {
                    int first = 1;
                    int length_int = -1;

                    // The length is the text between "@" and "#" and counts decoded characters,
                    // not bytes.
                    int.TryParse(data.Substring(first, second - 1), out length_int);
                    // Too little text yet: stop and keep data whole for the next read.
                    if (data.Length < second + 1 + length_int) break;

                    string msg = data.Substring(second + 1, length_int);
                    data = data.Substring(second + 1 + length_int);

                    // receive_parse runs on this callback thread, not the main thread.
                    receive_parse(msg);
                }
                // Leftover text that does not begin with "@" is dropped.
                receive_data = data.StartsWith("@") ? data : string.Empty;
            }
            is_receive_wait = false;
            // The next receive begins at once, so one is waiting when the server resets the socket.
            if (received > 0) receive();
        }
        catch (SocketException se)
        {
            // Only a reset reconnects; other socket errors end reading.
            if (se.SocketErrorCode == SocketError.ConnectionReset)
            {
                // Counts against the same 100-try limit as connection.
                TCP.connect_count++;

                // A reset socket cannot connect again; a new one does.
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                if (TCP.connect_count < 100)
                    connection();
            }
        }
        catch (System.ObjectDisposedException)
        {
            // The socket was closed by OnDestroy after the read; no next receive.
        }
    }

    /// <summary>
    /// 데이터 나누는 곳
    /// </summary>
    /// <remarks>
    /// 데이터는 맵넘버/거리/이동가능유무/맵승자/ak47 이동(x)
    /// </remarks>
    private void receive_parse(string data)
    {
        g_debug.log("tcp_map ===> receive_parse -->data", data);

        // Needs at least seven fields: map, distance, move flag, winner, map payload, per-map
        // results and member count; fewer throws.
        string[] data_split = data.Split(new string[] { "/" }, StringSplitOptions.None);

        // 0. map number
        map_number = data_split[0];
		server_map_number = data_split[0];

        // Results and member count update together, and only when neither is "0".
        if (data_split[5] != "0" && data_split[6] != "0")
        {
            map_vs_winner = data_split[5];
            room_member_count = data_split[6];
        }

        switch (data_split[0])
		{
            case "1": // 암흑맵(아이템)
                // Read once, and not while is_ingame holds.
                if (!is_ak47_pos_first && !g_data.is_ingame)
                { 
					if (data_split[4] != string.Empty)
					{
						// float.TryParse leaves 0 when the text is not a number.
						float.TryParse(data_split[4], out ak47_pos_x);
						is_ak47_pos_first = true;

						is_ak47_create = true;
					}
                }
                break;

            case "2": // 장애물맵
				// Payload "flag%direction": flag "0" starts the iron mace and the second part,
				// "true" or "false", sets its facing; any other flag stops it.
				string[] iron_split_data = data_split[4].Split(new string[] { "%" }, StringSplitOptions.None);

				if (iron_split_data[0] == "0")
                {
                    // The first start signal after creation is skipped.
                    if (is_first_obstacle)
                        is_first_obstacle = false;
                    else
                    {
						switch (iron_split_data[1])
						{
							case "true":
								obstacle_direction = true;
								break;

							case "false":
								obstacle_direction = false;
								break;
						}

                        // Sets stickman.is_obstacle_load; enemy_full_start_game clears it at the
                        // ready step on map 3.
                        sound_queue.Enqueue("iron");
                        stickman.is_obstacle_load = true;
                        is_obstacle_start = true;
                    }
				}
				else
				{
					is_obstacle_start = false;
				}

                break;

			case "3": // 지진맵(alpha)
				if (data_split[4] != string.Empty)
				{
					// Payload "grenade_pos%grenade_count%broken_ids"; a non-empty payload must
					// have all three parts.
					string[] dump_split_box = data_split[4].Split(new string[] { "%" }, StringSplitOptions.None);

					// Broken ids reach box_broken through is_box_broken, which stays set.
					if (dump_split_box[2] != string.Empty)
					{
						is_box_broken = true;
						broken_box_numbers = dump_split_box[2];
						g_debug.log("tcp_map ===> parse_data ---> dump_split_box[2]", dump_split_box[2]);
					}
                    if (dump_split_box[1] != string.Empty)
                    {
                        g_debug.log("tcp_map ===> parse_data -> case 3 : dump_split_box[1]", dump_split_box[1]);
                        grenade_count = dump_split_box[1];
                    }
                    if (dump_split_box[0] != string.Empty)
					{						
                        grenade_pos = dump_split_box[0];
					}
				}
				break;

            case "4": // 누르기맵(iron)
                // Payload is a press count; "0" or empty keeps the previous count.
                if (data_split[4] != "0" && data_split[4] != string.Empty)
                {
                    int.TryParse(data_split[4], out press_count);

                    if (!is_iron_playing)
                    {
                        sound_queue.Enqueue("press");
                        is_iron_playing = true;
                    }                        
                }
                break;

            case "5": // 광선맵(sensor)
                if (data_split[4] != "0" && data_split[4] != string.Empty)
                {
                    int.TryParse(data_split[4], out ray_count);
                }
                break;
            
		}
        
        // 1. 4초 카운트 비긴		
		float return_distance = float.Parse(data_split[1]);

		// Distance rounds to the nearest whole count with 6 as the cap: 3.7 gives 4, 0.2 gives 0,
		// 8 gives 6, and -0.5 or less gives -1; float.Parse throws on text that is not a number.
		if (5.5f <= return_distance)
			game_count = 6;
		else if (4.5f <= return_distance)
			game_count = 5;
		else if (3.5f <= return_distance)
			game_count = 4;
		else if (2.5f <= return_distance)
			game_count = 3;
		else if (1.5f <= return_distance)
			game_count = 2;
		else if (0.5f <= return_distance)
			game_count = 1;
		else if (-0.5f < return_distance)
			game_count = 0;
		else
			game_count = -1;
        

      // 2. is_move_ok -> move
        switch (data_split[2])
		{
			// Only "t" and "f" change is_map_move_ok; other values keep the last one.
			case "f":
				is_map_move_ok = false;
				break;

			case "t":
				is_map_move_ok = true;
				break;
		}

        // 4. enemy full
        if (0 <= game_count)
		{
			// Any count from 6 to 0 means the room is full, so FixedUpdate runs the round start.
			is_enemy_full = true;
		}
		else
		{
			is_enemy_full = false;
		}


        winner_name = data_split[3];

        // A winner field other than "0", "1" or "2" is taken as the winner's nick.
        if (winner_name != "0" && winner_name != "1" && winner_name != "2")
        {
            is_winner_select = true;
        }
        else
        {
            // Otherwise, once per-map results exist, the overall winner is tallied from
            // map_vs_winner, the last value stored above.
            if (data_split[5] != "0")
            {
                int dump_r = 0;
                int dump_g = 0;
                int dump_b = 0;

                // Needs at least three names in TCP.enemy_list.
                string dump_r_nick = TCP.enemy_list[0];
                string dump_g_nick = TCP.enemy_list[1];
                string dump_b_nick = TCP.enemy_list[2];

                string[] dump_vs_split = map_vs_winner.Split(new string[] { "@" }, StringSplitOptions.None);

                for (int i = 0; i < dump_vs_split.Length; i++)
                {
                    // Each entry must contain ":"; a nick matching neither of the first two
                    // enemies counts for the third. E.g. "1:A@2:B@3:A" with enemies A, B, C gives
                    // 2, 1, 0 and winner A.
                    string[] dump_enemy_vs = dump_vs_split[i].Split(new string[] { ":" }, StringSplitOptions.None);

                    if (dump_enemy_vs[1] == dump_r_nick)
                        dump_r++;
                    else if (dump_enemy_vs[1] == dump_g_nick)
                        dump_g++;
                    else
                        dump_b++;
                }

                // A tie for the most wins has no winner, as when all three are equal.
                if (dump_r > dump_g)
                {
                    if (dump_r > dump_b)
                    {
                        winner_name = dump_r_nick;
                    }
                    else if (dump_b > dump_r)
                    {
                        winner_name = dump_b_nick;
                    }
                    else
                    {
                        winner_name = "Nothingness";
                    }
                }
				else if (dump_g > dump_r)
				{
					if (dump_g > dump_b)
					{
						winner_name = dump_g_nick;
					}
					else if (dump_b > dump_g)
					{
						winner_name = dump_b_nick;
					}
					else
					{
						winner_name = "Nothingness";
					}
				}
                else if (dump_b > dump_r)
                {
                    winner_name = dump_b_nick;
                }
                else
                {
                    winner_name = "Nothingness";
                }

                // Set whether or not the tally found a single winner, so "Nothingness" also ends
                // the game.
                is_winner_select = true;
            }
        }
    }   

    IEnumerator ak47()
    {
        // Cleared first so FixedUpdate starts this coroutine only once.
        is_ak47_create = false;

        yield return new WaitForSeconds(3f);

		// Clones the scene object named ak47; the clone is renamed so later Find("ak47") calls
		// still return the template, and a missing template makes Instantiate throw.
		GameObject ak_47 = GameObject.Find("ak47");

        GameObject dump = GameObject.Instantiate(ak_47);
        // Spawns at the x sent by the server, at y 5.
        dump.transform.position = new Vector3(ak47_pos_x, 5, 1);
        dump.name = "ak47_dump";
        TCP.ak_47 = dump;
    }
        

    /// <summary>
    /// 현재 위치를 서버에 알려주기 위해 string으로  재정의
    /// </summary>
    /// <remark>
    /// 맵 번호 int가 아닌 string!
    /// </remark>
    private string r_map(string location)
    {
        // Unknown room names return an empty string.
        string location_num = string.Empty;

        switch (location)
        {
            case "waiting":
                location_num = "0";
                break;
            case "dark":
                location_num = "1";
                break;
            case "obstacle":
                location_num = "2";
                break;
            case "shake":
                location_num = "3";
                break;
            case "press":
                location_num = "4";
                break;
            case "ray":
                location_num = "5";
                break;
        }

        return location_num;
    }

    /// <summary>
    /// 각자 캐릭터 위치 조정, 시간 카운트
    /// </summary>
    private void enemy_full_start_game()
    {
        // Runs every fixed step while is_enemy_full holds, which is why each sound below is
        // guarded by a count flag.
        sound_stick.wait_bgm_end();

        is_game_start = true;

        
		if (game_count == -1)
			return;


        // The player cannot be hurt during the countdown; count_zero_map_move lifts this.
        stickman.immortal = true;

		if (game_count == 6)
		{
			title.enabled = true;
			title.text = "ARE YOU READY?";

            if (!count_six)
            {
                sound_queue.Enqueue("count_ready");
                count_six = true;
            }                

			// On map 3 the obstacle load flag is cleared at the ready step.
			if (server_map_number == "3")
				stickman.is_obstacle_load = false;
		}
		else
		{
			title.text = game_count.ToString();

            switch (game_count)
            {
                case 5:
                    if (!count_five)
                    {
                        sound_queue.Enqueue("count_beep");
                        count_five = true;
                    }
                        
                    break;
                case 4:
                    if (!count_four)
                    {
                        sound_queue.Enqueue("count_beep");
                        count_four = true;
                    }
                        
                    break;
                case 3:
                    if (!count_three)
                    {
                        sound_queue.Enqueue("count_beep");
                        count_three = true;
                    }
                    
                    break;
                case 2:
                    if (!count_two)
                    {
                        sound_queue.Enqueue("count_beep");
                        count_two = true;
                    }                        
                    break;
                // At 1 the start sound plays and ex_count_ck begins, which forces the map move if
                // the 0 step with movement allowed has not run within 2 seconds.
                case 1:
                    if (!count_one)
                    {
                        sound_queue.Enqueue("count_start");
                        count_one = true;
                        StartCoroutine("ex_count_ck");
                    }                        
                    break;                    
            }			
		}

		// The map move runs only when the count is 0 and the server allows movement.
		if (game_count == 0 && is_map_move_ok)
		{
			count_zero_map_move();
		}
    }

    public void count_zero_map_move()
    {
        // Clearing the count flags lets the next countdown play its sounds again and tells
        // ex_count_ck the move already ran.
        count_six = false;
        count_five = false;
        count_four = false;
        count_three = false;
        count_two = false;
        count_one = false;

        if (!sound_stick.gamming_bgm.isPlaying)
            sound_stick.gamming_bgm_start();

        // The character is reset, and the controls locked, once per map with its move below; the
        // move's coroutine unlocks them.

        title.enabled = false;

        // Each map is entered once, guarded by its is_*_move flag; nothing in this class clears
        // those flags, so a later call for the same map only hides the title and lifts
        // immortality.
        switch (server_map_number)
        {
            case "1":
                if (!is_dark_move)
                {
                    charactor_reset();
                    stickman.room_name = "dark";
                    map_active(1);
                    StartCoroutine("Corutins", "dark_map_move");
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(0, 0, 0), 1.0f);
                    is_dark_move = true;
                }
                break;

            case "2":
                if (!is_obstacle_move)
                {
                    charactor_reset();
                    stickman.room_name = "obstacle";
                    map_active(2);
                    StartCoroutine("Corutins", "obstacle_map_move");
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(18, 0, 0), 1.0f);
                    is_obstacle_move = true;
                }
                break;

            case "3":
                if (!is_shake_move)
                {
                    charactor_reset();
                    stickman.room_name = "shake";
                    map_active(3);
                    StartCoroutine("Corutins", "shake_map_move");
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(36, 0, 0), 1.0f);
                    is_shake_move = true;
                }
                break;

            case "4":
                if (!is_press_move)
                {
                    charactor_reset();
                    stickman.room_name = "press";
                    map_active(4);
                    StartCoroutine("Corutins", "press_map_move");
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(64, 0, 0), 1.0f);
                    is_press_move = true;
                }
                break;

            case "5":
                if (!is_ray_move)
                {
                    charactor_reset();
                    stickman.room_name = "ray";
                    map_active(5);
                    StartCoroutine("Corutins", "ray_map_move");
                    TCP.main_camera.position = Vector3.Lerp(TCP.main_camera.position, new Vector3(100, 0, 0), 1.0f);
                    is_ray_move = true;
                }
                break;
        }

        // Immortality ends on every call, even when no map changed.
        stickman.immortal = false;
    }

    private IEnumerator ex_count_ck()
    {
        yield return new WaitForSeconds(2f);

        // count_six still set means count_zero_map_move has not run since the ready step, so the
        // move is forced.
        if (count_six)
            count_zero_map_move();
    }
    
    private void winner_label()
    {
        // Makes end_game start only once.
        if (is_winner_tag_start)
            return;

        stickman.immortal = true;

        StartCoroutine("Corutins", "end_game");
        is_winner_tag_start = true;
    }

    IEnumerator Corutins(string type)
    {
            if (type == "end_game")
            { 
                int count = 0;
                Text view = GameObject.Find("winner_tag").GetComponent<Text>();

                // With winner kim this splits into 11 pieces, W, I, N, N, E, R, space, I, S, space
                // and kim, each added every 0.5 seconds with a sound; a nick containing "_" is
                // split too.
                string ori_str = "W_I_N_N_E_R_ _I_S_ _" + winner_name;

                string[] split = ori_str.Split(new string[] { "_" }, System.StringSplitOptions.None);
                string view_str = string.Empty;

                while (count < split.Length)
                {
                    sound_queue.Enqueue("final_text");
                    view_str = view_str + split[count];

                    view.text = view_str;

                    count++;

                    yield return new WaitForSeconds(0.5f);
                }

                // Runs once: the loop ends with break after the scene load.
                while (true)
                {
                    yield return new WaitForSeconds(1f);

                    int old_rating = -1;
                    int old_gold = -1;
                    int old_exp = -1;
                    int old_lv = -1;
                    string win = "-1";

                    // TryParse sets a value to 0 when its text is not a number, replacing the -1
                    // above.
                    int.TryParse(g_data.rating, out old_rating);
                    int.TryParse(g_data.gold, out old_gold);
                    int.TryParse(g_data.exp, out old_exp);
                    int.TryParse(g_data.lv, out old_lv);

                    if (winner_name == g_data.nick)
                    {
                        if (!g_data.friend_game_ing)
                        {
                            // Rating and win or lose counts change only outside friend games; gold
                            // and exp always change.
                            old_rating = old_rating + 3;
                            win = "0";
                            g_data.win = (int.Parse(g_data.win) + 1).ToString();
                        }
                        
                        // Rewards scale with TCP.all_game_time rounded to whole seconds: with
                        // 123.4 a winner gets 246 gold and 24 exp, a loser 123 gold and 12 exp.
                        old_gold = old_gold + (Convert.ToInt32(TCP.all_game_time) * 2);
                        old_exp = old_exp + (Convert.ToInt32(TCP.all_game_time) / 5);
                    }
                    else
                    {
                        if (!g_data.friend_game_ing)
                        {
                            old_rating = old_rating - 3;
                            win = "1";
                            g_data.lose = (int.Parse(g_data.lose) + 1).ToString();
                        }
                        old_gold = old_gold + Convert.ToInt32(TCP.all_game_time);
                        old_exp = old_exp + (Convert.ToInt32(TCP.all_game_time) / 10);
                    }

                    if (!g_data.friend_game_ing)
                        g_data.rating = old_rating.ToString();

                    g_data.gold = old_gold.ToString();

                    g_data.exp = old_exp.ToString();

                    bool is_continue = true;

                    // Levels up while exp covers g_data.get_lv of the current level, carrying the
                    // rest; e.g. level 3, exp 250 and a need of 100 gives level 4 with 150, then
                    // checks again against level 4's need. Level 30 stops it.
                    while (is_continue)
                    {
                        old_lv = Convert.ToInt32(g_data.lv);
                        old_exp = Convert.ToInt32(g_data.exp);

                        int need_exp = Convert.ToInt32(g_data.get_lv(g_data.lv));

                        if (old_lv == 30) { is_continue = false; }
                        else if (need_exp <= old_exp)
                        {
                            old_lv = old_lv + 1;
                            old_exp = old_exp - need_exp;

                            g_data.lv = old_lv.ToString();
                            g_data.exp = old_exp.ToString();
                        }
                        else
                        {
                            is_continue = false;
                        }
                    }

                    int playtime = 0;

                    int.TryParse(g_data.playtime, out playtime);

                    // Lifetime playtime adds this game's time, rounded to whole seconds when
                    // stored.
                    float alltime = playtime + TCP.all_game_time;

                    g_data.playtime = Convert.ToInt32(alltime).ToString();

                    // Saved before the server post and the scene load.
                    g_data.save_data();

                    // Only Google logins outside friend games post the result; the request gets a
                    // fixed 1-second wait and its response is not read.
                    if (g_data.login_type == "google" && !g_data.friend_game_ing)
                    {
                        WWWForm form = new WWWForm();
                        form.AddField("id", g_data.id);
                        form.AddField("nick", g_data.nick);
                        form.AddField("win", win);
                        form.AddField("rating", g_data.rating);
                        form.AddField("gold", g_data.gold);
                        form.AddField("exp", g_data.exp);
                        form.AddField("lv", g_data.lv);
                        form.AddField("playtime", TCP.all_game_time.ToString());
                        form.AddField("map_vs_winner", this.map_vs_winner);
                        form.AddField("room_member_count", this.room_member_count);
                        form.AddField("now_time", DateTime.Now.ToString("yyyy-MM-dd@HH:mm:ss"));
                        WWW link = new WWW(g_data.server_game_result, form);

                        yield return new WaitForSeconds(1f);
                    }

                    if (PlayerPrefs.GetString("login_type") == "guest")
                    {
                        PlayerPrefs.DeleteKey("in_game");
                    }

                    g_data.friend_game_ing = false;

                    // Game time resets before leaving so the next game starts from zero.
                    TCP.all_game_time = 0f;

                    g_data.target_scene = "lobby";
                    SceneManager.LoadScene("loading");

                    break;
                }

            }
		    else if (type == "shake_map_move")
		    {               
                // Waits 5 seconds on the shake map and 1 on the others, then places the player by
                // color through TCP.my_position_set and unlocks the joystick that charactor_reset
                // locked.
                while (true)
                {
                    yield return new WaitForSeconds(5f);
                    TCP.my.transform.position = TCP.my_position_set(TCP.my_color_str);
				    joy_stick_sc.is_map_move = false;
			    
                    break;
                }	
            }

            else if (type == "dark_map_move")
            {
                while (true)
                {
                    yield return new WaitForSeconds(1f);
                    TCP.my.transform.position = TCP.my_position_set(TCP.my_color_str);
				    joy_stick_sc.is_map_move = false;
			    
                    break;
                }	
            }

            else if (type == "obstacle_map_move")
            {
                while (true)
                {
                    yield return new WaitForSeconds(1f);
                    TCP.my.transform.position = TCP.my_position_set(TCP.my_color_str);
				    joy_stick_sc.is_map_move = false;
			    
                    break;
                }	
            }

            else if (type == "press_map_move")
            {
                while (true)
                {
                    yield return new WaitForSeconds(1f);
                    TCP.my.transform.position = TCP.my_position_set(TCP.my_color_str);
				    joy_stick_sc.is_map_move = false;
			    
                    break;
                }	
            }

            else if (type == "ray_map_move")
            {
                while (true)
                {
                    yield return new WaitForSeconds(1f);
                    TCP.my.transform.position = TCP.my_position_set(TCP.my_color_str);
				    joy_stick_sc.is_map_move = false;
			    
                    break;
                }	
            }
    }

	private void map_active(int map_num)
	{
		// Shows exactly one map for 0 to 5; any other number leaves all maps as they are.
		switch (map_num)
		{
			case 0:
				waiting_map.SetActive(true);
				dark_map.SetActive(false);
				obstacle_map.SetActive(false);
				shake_map.SetActive(false);
				press_map.SetActive(false);
				ray_map.SetActive(false);
				break;

			case 1:
				waiting_map.SetActive(false);
				dark_map.SetActive(true);
				obstacle_map.SetActive(false);
				shake_map.SetActive(false);
				press_map.SetActive(false);
				ray_map.SetActive(false);
				break;

			case 2:
				waiting_map.SetActive(false);
				dark_map.SetActive(false);
				obstacle_map.SetActive(true);
				shake_map.SetActive(false);
				press_map.SetActive(false);
				ray_map.SetActive(false);
				break;

			case 3:
				waiting_map.SetActive(false);
				dark_map.SetActive(false);
				obstacle_map.SetActive(false);
				shake_map.SetActive(true);
				press_map.SetActive(false);
				ray_map.SetActive(false);
				break;

            case 4:
                waiting_map.SetActive(false);
                dark_map.SetActive(false);
                obstacle_map.SetActive(false);
                shake_map.SetActive(false);
                press_map.SetActive(true);
                ray_map.SetActive(false);
                break;

            case 5:
                waiting_map.SetActive(false);
                dark_map.SetActive(false);
                obstacle_map.SetActive(false);
                shake_map.SetActive(false);
                press_map.SetActive(false);
                ray_map.SetActive(true);
                break;
		}
	}

	private void joy_stick_enable(bool bl)
	{
		if (bl == false)
		{
		}
		else if (bl == true)
		{
		}
	}
	
	private void charactor_reset()
	{

		stickman.hp = 10;
		stickman.type = "idle";
		stickman.is_die_first = false;
		stickman.is_atted = false;
		stickman.my.SetActive(true);
		stickman.weapon_number = 0;
        stickman.immortal = false;

		// Locks joystick movement until the matching map-move coroutine clears it.
		joy_stick_sc.is_map_move = true;

		// Spawn x by color: R -14, G -16, B -18, Y -20; any other color keeps the current
		// position.
		switch (TCP.my_color_str)
		{
			case "R":
				stickman.my_transform.position = new Vector3(-14, 18, 1);
				break;
			case "G":
				stickman.my_transform.position = new Vector3(-16, 18, 1);
				break;
			case "B":
				stickman.my_transform.position = new Vector3(-18, 18, 1);
				break;
			case "Y":
				stickman.my_transform.position = new Vector3(-20, 18, 1);
				break;
		}

		for (int i = 0; i < TCP.enemy_list.Count; i++)
		{
			string enemy_name = TCP.enemy_list[i];
			GameObject enemy;
			// Every name in enemy_list must have an entry in enemy_hash; a missing one leaves
			// enemy null and the next line throws.
			TCP.enemy_hash.TryGetValue(enemy_name, out enemy);
			enemy.SetActive(true);
            enemy.GetComponent<stickman>().type = "idle";
			enemy.GetComponent<stickman>().is_die_first = false;
			enemy.GetComponent<stickman>().is_atted = false;
		}
    }

    private void box_broken()
    {
        string[] dump_split = broken_box_numbers.Split(new string[] { "_" }, StringSplitOptions.None);

        g_debug.log("tcp_map ===> box_broken()", broken_box_numbers);

        // The last split part is skipped because each id ends with "_": "3_7_" hides box 3 and box
        // 7.
        for (int i = 0; i < dump_split.Length - 1; i++)
        {
            GameObject dump = GameObject.Find(i_box(dump_split[i]));

            // GameObject.Find returns only active objects, so boxes hidden on earlier steps come
            // back null.
            if (dump != null)
            {
                g_debug.log("tcp_map ===> box_broken() --> box_name", dump.name);
                dump.SetActive(false);
            }
        }
    }

    private string r_box(string box_name)
    {
        // "box 12" becomes "12"; i_box rebuilds the name.
        return box_name.Replace("box ", string.Empty);
    }

    private string i_box(string box_name)
    {
        return "box " + box_name;
    }

    private void OnDestroy()
    {
        // cb_socket is the socket of the last completed connect, often the same object; closing
        // makes pending callbacks throw ObjectDisposedException, which they catch.
        socket.Close();
        if (cb_socket != null)
            cb_socket.Close();
        socket = null;
        cb_socket = null;       
    }
}
