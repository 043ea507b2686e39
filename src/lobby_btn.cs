/*
 * Drives the lobby's buttons: the Android back-button quit, the friend-game room, rank
 * matchmaking, the settings panel, the rank/friend tabs, and friend requests. Room and matchmaking
 * actions go out as prefixed strings through chat.send. Friend lists, friend requests and searches
 * use form POSTs to g_data server URLs in coroutines, which then rebuild UI rows from responses
 * split on "@" and "_". The friend list loaded by f_game_f_list_ck is also written to
 * g_data.friend_list, which friend_find later checks against. Several handlers show or hide the
 * stickman so it does not overlap open panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class lobby_btn : MonoBehaviour {
	/// <summary>
	/// Tint given to every player row in the friend-game room list.
	/// </summary>
	public Color32 invite_green = new Color32(150,255,120,255);
	public Color32 invite_red = new Color32(255,120,120,255);

	public GameObject setting_ui;
	public GameObject stickman;

	public GameObject rank_btn;
	public GameObject freind_btn;

	public GameObject rank_list;
	public GameObject friend_list;
	public GameObject friend_list_btn;
	public GameObject friend_request_btn;
	public GameObject friend_be_request_btn;
	public GameObject friend_list_content;
	public GameObject friend_request;
	public GameObject friend_be_request;

	public GameObject friend_nick_input;
	public GameObject friend_find_obj;
	public GameObject friend_find_obj_text;
	public GameObject friend_find_btn;
	public GameObject friend_find_close_btn;
	public GameObject friend_find_end;

	public GameObject rank_friend_result;
	public GameObject rank_friend_result_text;
	public GameObject rank_friend_add_icon;

	//친구 게임
	public GameObject f_game_obj;
	public GameObject f_game_in_list_item;
	public GameObject f_game_friend_list_item;
	public GameObject f_game_chat_item;

	public GameObject f_game_start_game;
	public GameObject f_game_start_game_warning;

	public GameObject f_game_in_list_scroll;
	public GameObject f_game_in_list_content;
	public GameObject f_game_f_list_scroll;
	public GameObject f_game_f_list_content;

	public GameObject f_game_chat_scroll;
	public GameObject f_game_chat_content;

	/// <summary>
	/// False while f_game_f_list_ck waits for the server, and true once the list has been rebuilt
	/// or the response was "0".
	/// </summary>
	public bool is_f_game_f_list_end = false;
	public GameObject load_anim;
	public chat chat;

	public GameObject f_game_chat_input;
	public GameObject f_game_chat_send_btn;

	public List <string> f_game_in_list;

	public GameObject f_game_invite;

	public bool is_invite_answer;
	/// <summary>
	/// Number of chat lines sent in the room, which sets the chat content height; only
	/// friend_game_close resets it.
	/// </summary>
	public int chat_count;

	/// <summary>
	/// The tab handlers below swap these two sprites to mark which button is selected.
	/// </summary>
	public Sprite btn_on;
	public Sprite btn_off;

	public GameObject game_type_bg;

	/// <summary>
	/// While this object is active, insert_wait_cor keeps sending the join message.
	/// </summary>
	public GameObject insert_wait_obj;
	public Text my_wait_number; //내 대기 번호
	public Text my_wait_time;   //내 대기 시간

	public GameObject quit_msg;
	/// <summary>
	/// True for the 1.5 s window after the first back press; a second press inside that window
	/// quits.
	/// </summary>
	public bool is_double_back;
	void Update()
	{

		// GetKeyDown is true only on the frame the key goes down, so holding it counts once.
		if (Application.platform == RuntimePlatform.Android)
			if(Input.GetKeyDown(KeyCode.Escape)) 
				if (is_double_back == false)
				{
					//두번째 게임종료 체크
					is_double_back = true;
					quit_msg.SetActive(true);
					// If the window passes without a second press, the coroutine hides the message
					// and clears the flag, so the next press starts over.
					StartCoroutine("quit_msg_cor");
				}
				else
				{
					// Saves before quitting so that progress is written first.
					g_data.save_data();
					Application.Quit();
				}
	}

	IEnumerator quit_msg_cor()
	{
		yield return new WaitForSeconds(1.5f);
		// Checks the flag again because a second press may have quit the app during the wait.
		if (is_double_back == true)
		{
			quit_msg.SetActive(false);
			is_double_back = false;
		}
	}

	public void friend_game_start(string type)
	{
		game_type_bg.SetActive(false);

		f_game_obj.SetActive(true);
		//remove all 
		int childCount_0 = f_game_in_list_content.transform.childCount;
		// Counts down so that removing a child does not shift the indexes still to visit;
		// DestroyImmediate detaches it at once, so childCount stays accurate.
		for(int i = childCount_0 - 1; i >= 0; i--)
		{
			DestroyImmediate(f_game_in_list_content.transform.GetChild(i).gameObject);
		}
		int childCount_1 = f_game_f_list_content.transform.childCount;
		for(int i = childCount_1 - 1; i >= 0; i--)
		{
			DestroyImmediate(f_game_f_list_content.transform.GetChild(i).gameObject);
		}
		int childCount_2 = f_game_chat_content.transform.childCount;
		for(int i = childCount_2 - 1; i >= 0; i--)
		{
			DestroyImmediate(f_game_chat_content.transform.GetChild(i).gameObject);
		}


		// An invited player builds the room from the ids in g_data and cannot start the game. Any
		// other type sends the "&" message and shows only the player's own row with the start
		// button.
		if (type == "be_invite")
		{
			string[] ids = g_data.friend_game_insert_ids.Split(new string[] { "_" }, System.StringSplitOptions.None);
			// Skips the last split element, so the id string is expected to end with "_". For
			// example, "a_b_" splits to ["a","b",""] and gives rows a and b, then the player's own
			// row.
			for (int i = 0; i < ids.Length - 1; i++)
			{
				GameObject   t_obj = Instantiate(f_game_in_list_item, f_game_in_list_content.transform);
				// Rows are named by nick so that friend_game_invite_friend can find them by name.
				t_obj.name = ids[i];
				t_obj.GetComponent<Image>().color = invite_green;
				t_obj.transform.Find("nick").GetComponent<Text>().text = ids[i];
				t_obj.transform.Find("loading").gameObject.SetActive(false);
				t_obj.transform.Find("status").gameObject.SetActive(false);
			}
			GameObject   t_obj2 = Instantiate(f_game_in_list_item, f_game_in_list_content.transform);
			t_obj2.name = g_data.nick;
			t_obj2.GetComponent<Image>().color = invite_green;
			t_obj2.transform.Find("nick").GetComponent<Text>().text = g_data.nick;
			t_obj2.transform.Find("loading").gameObject.SetActive(false);
			t_obj2.transform.Find("status").gameObject.SetActive(false);
			f_game_start_game.SetActive(false);

		}
		else
		{
			chat.send("&" + g_data.nick );
			GameObject   t_obj = Instantiate(f_game_in_list_item, f_game_in_list_content.transform);
			t_obj.name = g_data.nick;
			t_obj.GetComponent<Image>().color = invite_green;
			t_obj.transform.Find("nick").GetComponent<Text>().text = g_data.nick;
			t_obj.transform.Find("loading").gameObject.SetActive(false);
			t_obj.transform.Find("status").gameObject.SetActive(false);
			f_game_start_game.SetActive(true);
		}
		// Each time the room opens, the invitable friend list is reloaded from the server.
		StartCoroutine("f_game_f_list_ck");
	}

	public void friend_game_chat_send ()
	{
		string chat_text = f_game_chat_input.GetComponent<InputField>().text;
		// The chat line is sent as nick and text separated by "/", then echoed locally because the
		// sender's own message is added here.
		chat.send("$" + g_data.nick + "/" + chat_text );
		f_game_chat_input.GetComponent<InputField>().text = string.Empty;

		GameObject   t_obj = Instantiate(f_game_chat_item, f_game_chat_content.transform);
		t_obj.transform.Find("nick").GetComponent<Text>().text = g_data.nick;
		t_obj.transform.Find("Text").GetComponent<Text>().text = chat_text;

		chat_count++;
		// Up to five lines use a fixed 160 height. After that the height grows by 35 per line, so
		// 6 lines give 210 and 10 lines give 350.
		if (chat_count <= 5)
		{
			f_game_chat_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (950f, 160f);
		}
		else
		{
			f_game_chat_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (950f, 35 * chat_count);
		}
		// A value of 0 scrolls to the bottom so the newest line is visible.
		f_game_chat_scroll.GetComponent <ScrollRect> ().verticalNormalizedPosition = 0;

	}

	public void friend_game_invite_friend (string id)
	{
		// Sends an invite only when no row with that nick is already in the room.
		if (f_game_in_list_content.transform.Find(id) == null)
		{
			chat.send("^" + g_data.nick + "/" + id + "/" + g_data.friend_room_number);
		}

	}

	public void friend_game_friend_list_reload ()
	{
		//remove all 
		int childCount_1 = f_game_f_list_content.transform.childCount;
		for(int i = childCount_1 - 1; i >= 0; i--)
		{
			DestroyImmediate(f_game_f_list_content.transform.GetChild(i).gameObject);
		}
		StartCoroutine("f_game_f_list_ck");
	}

	public void friend_game_invite_ok ()
	{
		chat.send("*ok/" + g_data.nick + "/" + g_data.friend_room_number);
		f_game_invite.SetActive(false);
		// Accepting keeps g_data.friend_room_number; declining clears it.
		is_invite_answer = true;
	}

	public void friend_game_invite_no ()
	{
		chat.send("*no/" + g_data.nick + "/" + g_data.friend_room_number);
		f_game_invite.SetActive(false);
        stickman.SetActive(true);

		g_data.friend_room_number = string.Empty;

	}

	public void friend_game_close()
	{	
		chat.send("*out/" + g_data.nick + "/" + g_data.friend_room_number);
        chat_count = 0;
        stickman.SetActive(true);
        f_game_obj.SetActive(false);
	}

	//for rank game
	public void rank_game_start()
	{
        insert_wait_obj.SetActive(true);
        stickman.SetActive(false);
        StartCoroutine("insert_wait_cor");
    }

    IEnumerator insert_wait_cor()
    {
        // Resends the join message every 0.3 s until insert_wait_close hides the wait object,
        // which ends the loop at its next check.
        while (insert_wait_obj.activeSelf)
        {
            chat.send(")/in/" + g_data.nick);
            yield return new WaitForSeconds(0.3f);
        }
    }

    public void insert_wait_close()
	{
        chat.send(")/out/" + g_data.nick);
        stickman.SetActive(true);
        game_type_bg.SetActive(false);
        insert_wait_obj.SetActive(false);
    }

	public void friend_game_start_game()
	{
		//2명 이하면 시작하지 못하는 애니매이션
		if (f_game_in_list_content.transform.childCount <= 2)
		{
			// While the warning is showing, repeated presses do not start another timer.
			if (f_game_start_game_warning.activeSelf == false )
			{
				f_game_start_game_warning.SetActive(true);
				StartCoroutine("f_game_start_game_warning_cor");
			}
		}
		else
		{
			chat.send("(" + g_data.nick );
		}
	}

	IEnumerator f_game_start_game_warning_cor()
	{
		yield return new WaitForSeconds(2.0f);
		f_game_start_game_warning.SetActive(false);
	}

	/*
	 ^닉네임/아이디/ 초대하기 
	 * (닉네임 ==> 게임 시작 누른 사람  
	 *&닉네임 초대
	 *$닉네임/채팅  채팅 메세지
	 */

	IEnumerator f_game_f_list_ck()
	{
		load_anim.SetActive(true);
		// The flag and g_data.friend_list are reset before the request, so until the response
		// arrives both read as empty or loading.
		is_f_game_f_list_end = false;
		g_data.friend_list = new List<string>();
		WWWForm form = new WWWForm();
		form.AddField("id", g_data.nick);
		WWW www = new WWW(g_data.server_friend_list, form);
		yield return www;

		// A response of "0" means no friends, and the list is left empty.
		if (www.text != "0")
		{
			string[] arr = www.text.Split(new string[] { "@" }, System.StringSplitOptions.None);
			int count = 0;
			// The last "@" element is skipped, so entries are expected to end with "@". Only the
			// part before the first "_" of each entry is used as the id.
			for (int i = 0; i < arr.Length - 1; i++)
			{
				count++;
				string[] arr2 = arr[i].Split(new string[] { "_" }, System.StringSplitOptions.None);
				string f_id = arr2[0];
				// The id is stored once in g_data.friend_list, but a row is created for every
				// entry, including repeated ones.
				if (g_data.friend_list.Contains(f_id) == false)
				{
					g_data.friend_list.Add(f_id);
				}
				GameObject t_obj = Instantiate(f_game_friend_list_item, f_game_f_list_content.transform);
				t_obj.transform.Find("nick").GetComponent<Text>().text = f_id;
				t_obj.name = f_id;
			}

			// Below four friends the height is fixed at 280; otherwise it is 70 per split element.
			// Four entries give arr.Length 5 and a height of 350.
			if (count < 4)
			{
				f_game_f_list_content.GetComponent<RectTransform>().sizeDelta = new Vector2(320, 280f);
			}
			else
			{
				f_game_f_list_content.GetComponent<RectTransform>().sizeDelta = new Vector2(320, arr.Length * 70);
			}
			// A value of 1 scrolls to the top of the list.
			f_game_f_list_scroll.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		}
		load_anim.SetActive(false);
		is_f_game_f_list_end = true;

	}


public void game_type_bg_close()
	{
        stickman.SetActive(true);
        game_type_bg.SetActive(false);
    }

	public void game_type_bg_open()
	{
        stickman.SetActive(false);
        game_type_bg.SetActive(true);
    }

	public void enter_store()
	{
		// Keeps the object named "sound" alive across the scene change to the store.
		DontDestroyOnLoad(GameObject.Find("sound"));
		SceneManager.LoadScene("store");
	}

	public void enter_setting()
	{  
        stickman.SetActive(false);
		// The settings panel is shown and hidden by moving it on and off screen rather than by
		// deactivating it.
		setting_ui.transform.position = new Vector3(0, 0, 0); 
	}

	public void close_setting()
	{
        stickman.SetActive(true);
		setting_ui.transform.position = new Vector3(-2000, 0, 0); 
        g_data.save_data();
	}

	public void rank_btn_click()
	{
		rank_btn.GetComponent<Image>().sprite = btn_on;
		freind_btn.GetComponent<Image>().sprite = btn_off;

		rank_list.SetActive(true);
		friend_list.SetActive(false);
	}

	public void friend_list_btn_click()
	{
		rank_btn.GetComponent<Image>().sprite = btn_off;
		freind_btn.GetComponent<Image>().sprite = btn_on;

		rank_list.SetActive(false);
		friend_list.SetActive(true);

		friend_list_content.SetActive(true);
		friend_request.SetActive(false);
		friend_be_request.SetActive(false);

		friend_list_btn.SetActive(true);
		friend_request_btn.SetActive(true);
		friend_be_request_btn.SetActive(true);

		friend_list_btn.GetComponent<Image>().sprite = btn_on;
		friend_request_btn.GetComponent<Image>().sprite = btn_off;
		friend_be_request_btn.GetComponent<Image>().sprite = btn_off;

		friend_find_obj.SetActive(false);
	}

	public void friend_list_view_btn_click()
	{
		
		friend_list_btn.GetComponent<Image>().sprite = btn_on;
		friend_request_btn.GetComponent<Image>().sprite = btn_off;
		friend_be_request_btn.GetComponent<Image>().sprite = btn_off;

		friend_list_content.SetActive(true);
		friend_request.SetActive(false);
		friend_be_request.SetActive(false);
	}

	public void friend_list_request_btn_click()
	{
	
		friend_list_btn.GetComponent<Image>().sprite = btn_off;
		friend_request_btn.GetComponent<Image>().sprite = btn_on;
		friend_be_request_btn.GetComponent<Image>().sprite = btn_off;

		friend_list_content.SetActive(false);
		friend_request.SetActive(true);
		friend_be_request.SetActive(false);
	}

	public void friend_list_be_request_btn_click()
	{
	
		friend_list_btn.GetComponent<Image>().sprite = btn_off;
		friend_request_btn.GetComponent<Image>().sprite = btn_off;
		friend_be_request_btn.GetComponent<Image>().sprite = btn_on;

		friend_list_content.SetActive(false);
		friend_request.SetActive(false);
		friend_be_request.SetActive(true);
	}

	public void friend_add()
	{
		// Requests friendship with g_data.click_nick, which rank_1 or rank_2 set when a rank row
		// was clicked.
		StartCoroutine("friend_cor", g_data.click_nick);

	}

	IEnumerator friend_cor(string friend) {
		
		WWWForm form = new WWWForm();
		form.AddField("request_id", g_data.nick);
		form.AddField("be_request_id", friend);

		WWW www = new WWW(g_data.server_friend_add,form);
		yield return www;

		Debug.Log("친구 요청" + www.text) ;

		// Only the exact reply "ok" counts as success and hides the add icon. Any other reply
		// shows the failure text.
		if (www.text == "ok")
		{
			rank_friend_result.SetActive(true);
			rank_friend_result_text.GetComponent<Text>().text = "친구 신청 완료";
			rank_friend_add_icon.SetActive(false);
		}
		else
		{
			rank_friend_result.SetActive(true);
			rank_friend_result_text.GetComponent<Text>().text = "친구 신청 실패";
		}
	}

	public void friend_add_result_close()
	{
		rank_friend_result.SetActive(false);
	}

	public void friend_find_open()
	{
		friend_nick_input.GetComponent<InputField>().text = string.Empty;
		friend_find_obj_text.GetComponent<Text>().text = "찾을 친구의 닉네임을 입력해 주세요";
		friend_find_obj.SetActive(true);
		friend_find_end.SetActive(false);
		friend_find_close_btn.SetActive(true);
		friend_find_btn.SetActive(true);
	}

	public void friend_find_close()
	{
		friend_nick_input.GetComponent<InputField>().text = string.Empty;
		friend_find_obj.SetActive(false);
	}

	public void friend_find()
	{
		// Reads the displayed Text child of the input field, not InputField.text.
		string input_nick = friend_nick_input.transform.Find("Text").GetComponent<Text>().text;

		if (g_data.nick == input_nick) //자기 자신인 경우
		{
			friend_find_obj_text.GetComponent<Text>().text = "자기 자신은 좋은 친구지요..";
		}
		else  if (g_data.friend_list.Contains(input_nick) == true)
		{
			friend_find_obj_text.GetComponent<Text>().text = "이미 친구인 닉네임 입니다";
		}
		else
		{
			StartCoroutine("friend_find_cor", input_nick);
		}
	}

	IEnumerator friend_find_cor(string friend) {

		WWWForm form = new WWWForm();
		form.AddField("id", friend);

		WWW www = new WWW(g_data.server_friend_find, form);
		yield return www;

		// Takes two steps: the nick must first be found ("ok"), and only then is the add request
		// sent. A "duple" reply means a request already exists.
		if (www.text == "ok")
		{
			WWWForm form2 = new WWWForm();
			form2.AddField("request_id", g_data.nick);
			form2.AddField("be_request_id", friend);
			WWW www2 = new WWW(g_data.server_friend_add, form2);
			yield return www2;
			if (www2.text == "ok")
			{
				friend_find_obj_text.GetComponent<Text>().text = "친구 신청 완료";
				friend_find_close_btn.SetActive(false);
				friend_find_btn.SetActive(false);
				// On success the search and close buttons are hidden and the end control is shown
				// instead.
				friend_find_end.SetActive(true);
			}
			else if (www2.text == "duple")
			{
				friend_find_obj_text.GetComponent<Text>().text = "이미 신청한 닉네임 입니다.";
			}
			else
			{
				friend_find_obj_text.GetComponent<Text>().text = "친구 신청 실패";
			}
		}
		else
		{
			friend_find_obj_text.GetComponent<Text>().text = "해당 닉네임을 찾을 수 없습니다";
		}
	}
}
