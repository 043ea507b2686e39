/*
 * Drives the login screen. Start plays music, locks the resolution, hides the guest button for
 * saved Google logins and starts notice_cor, which shows rotating notices and sets
 * g_data.server_on_off. Both login buttons refuse to proceed while that value is "off". Google
 * login authenticates through Play Games and runs Login, which loads the saved account, migrates a
 * local guest through guest_to_google, or opens the nickname dialog. Guest login either opens that
 * dialog or checks the saved guest with guest_ingame. A reply flagging a running game shows the
 * re_insert prompt instead of going to the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class login : MonoBehaviour {

	public GameObject stickman;
	public GameObject nick_insert;
	public GameObject re_insert;
	public GameObject bg_sound;

	public GameObject google_login_btn;
	public GameObject guest_login_btn;

	//err_msg
	public GameObject err_msg_obj;
	public Text err_text;

	public Text notice_text;

	public GameObject server_off_obj;

	public Text server_off_time;

	public Text version;

	public void Start()
	{
		if(g_data.bgm == "true")
		{
			bg_sound.GetComponent<AudioSource>().Play();
		}

		Screen.SetResolution(1280, 720, true);

		// Only a saved "google" type changes the screen; a guest or missing value leaves both
		// buttons visible.
		if(PlayerPrefs.HasKey("login_type") == true)
		{		
			if(PlayerPrefs.GetString("login_type","null") == "google")
			{				
				guest_login_btn.SetActive(false);
			}			
			else if(PlayerPrefs.GetString("login_type","null") == "guest")
			{		
			}
		}

		StartCoroutine("notice_cor");

		version.text = g_data.game_version;
	}

	public void server_off_view()
	{
		if(server_off_obj.activeSelf == false)
		{
			server_off_obj.SetActive(true);
			server_off_time.text = g_data.server_off_time;
		}
	}

	public void server_off_view_close()
	{
		if(server_off_obj.activeSelf == true)
		{
			server_off_obj.SetActive(false);
		}
	}

	public void google_login()
	{
		// notice_cor writes g_data.server_on_off once the notice reply arrives. Until then,
		// whatever value g_data already holds decides.
		if(g_data.server_on_off == "off")
		{
			server_off_view();
			return;
		}

		GameObject loading_progress = GameObject.Find("Canvas").transform.Find("loading_progress").gameObject;
		loading_progress.transform.position = new Vector3(0,0,0);

		g_data.login_type = "google";

		// Play Games is configured and activated on every press; Social.localUser then
		// authenticates through it.
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();

		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();

		//구글 로그인 인증창 출력
		Social.localUser.Authenticate((bool sucess, string err) => {

			//로그인 성공
			if(sucess == true)
			{
				//로그인 성공시 id 적용
				g_data.id = Social.localUser.id;		

				StartCoroutine("Login");
			}
			//로그인 실패
			else
			{
				Debug.Log("구글 로그인 실패: " + err);
				loading_progress.transform.position = new Vector3(1000,1000,0);
				StartCoroutine("err_cor", "구글 로그인 실패");
			}
		});
	}

	public void guest_login()
	{
		if(g_data.server_on_off == "off")
		{
			server_off_view();
			return;
		}

		g_data.login_type = "guest";
		
		//게스트 계정 만들기
		if(PlayerPrefs.HasKey("nick") == false)
		{
			nick_insert.SetActive(true);
		}
		//기존 게스트 있을때
		else
		{
			g_data.get_data();

			StartCoroutine("guest_ingame");
		}
	}

	IEnumerator guest_ingame()
	{
		GameObject loading_progress = GameObject.Find("Canvas").transform.Find("loading_progress").gameObject;
		loading_progress.transform.position = new Vector3(0,0,0);

		WWWForm form = new WWWForm();

		form.AddField("nick",g_data.nick);

		WWW www = new WWW(g_data.server_guest_ingame,form);

		yield return www;

		//1/id
		string[] data = www.text.Split(new string[] {"/"},System.StringSplitOptions.None);

		//인게임일때
		if(data[0] == "1")
		{		
			re_insert.SetActive(true);

			GameObject.Find("Canvas").transform.Find("notice").gameObject.SetActive(false);

			stickman.SetActive(false);

			g_data.friend_data = data[1];
		}
		//아닐때
		else if(data[0] == "0")
		{
			g_data.target_scene = "lobby";
			// bg_sound is kept across the scene change, so its sound_login component keeps running
			// after LoadScene.
			DontDestroyOnLoad(bg_sound);
			bg_sound.GetComponent<sound_login>().sound_down_start();
			SceneManager.LoadScene("loading");

			// LoadScene switches on the next frame, so this block still runs. A stored in_game key
			// costs 5 rating (1000 becomes 995), and the new value is saved at once.
			if(PlayerPrefs.HasKey("in_game") == true)
			{
				int rating = int.Parse(g_data.rating);
				g_data.rating = (rating - 5).ToString();
				g_data.save_data();
			}

			g_data.friend_data = data[1];
		}
		//데이터가 없을때 (지워졌을때)
		else if(www.text == "no_data")
		{
			loading_progress.transform.position = new Vector3(1000,1000,0);

			// Wiping PlayerPrefs removes the nick key, so the guest_login call below opens the
			// nickname dialog for a new guest.
			PlayerPrefs.DeleteAll();

			//공지창 없애기
			GameObject.Find("Canvas").transform.Find("notice").gameObject.SetActive(false);

			guest_login();
		}
		else
		{
			loading_progress.transform.position = new Vector3(1000,1000,0);
		}
	}

	IEnumerator Login()
	{
		WWWForm form = new WWWForm();

		form.AddField("id", g_data.id);
		form.AddField("pw", g_data.id);

		WWW www = new WWW(g_data.server_log_in, form);

		yield return www;

		if(www.text == "no_data")
		{
			GameObject loading_progress = GameObject.Find("Canvas").transform.Find("loading_progress").gameObject;
			loading_progress.transform.position = new Vector3(1000,1000,0);

			//게스트 계정을 구글 계정 정보로 바꾸기
			//만약 로그인 하려고 했는데 파일이 없고, 게스트 정보가 있을때
			if(PlayerPrefs.HasKey("nick") == true)
			{
				//id를 따로 저장시켜논다
				string temp_id = g_data.id;

				//게스트 계정 가져오기
				g_data.get_data();

				//그 id를 다시 넣어준다
				g_data.id = temp_id;

				g_data.login_type = "google";

				//게스트 파일 서버로 바꾸기, 기존 로컬게스트 파일 지우기
				StartCoroutine("guest_to_google");
			}
			else
			{
				GameObject nick_insert_set_active = GameObject.Find("Canvas").transform.Find("nick_insert").gameObject;
				nick_insert_set_active.SetActive(true);
			}
		}
		else if(www.text.Split(new string[] {"/"},System.StringSplitOptions.None).Length < 14)
		{
			GameObject.Find("Canvas").transform.Find("loading_progress").position = new Vector3(1000,1000,0);
		}
		else
		{			
			string[] data = www.text.Split(new string[] {"/"},System.StringSplitOptions.None);
			// Fields map by position: 0 nick, 1 gold, 2 exp, 3 lv, 4 to 6 the worn items, 7
			// all_item, 8 rating, 9 playtime, 10 win, 11 lose, 12 the in-game flag, 13 friend
			// data.
			g_data.nick = data[0];
			g_data.gold = data[1];
			g_data.exp = data[2];
			g_data.lv = data[3];
			g_data.now_hat = data[4];
			g_data.now_glasses = data[5];
			g_data.now_shoes = data[6];
			g_data.all_item = data[7];
			g_data.rating = data[8];
			g_data.login_type = "google";
			g_data.playtime = data[9];
			g_data.win = data[10];
			g_data.lose = data[11];
			g_data.friend_data = data[13];

			// Saved before choosing the scene, so both branches below keep the server copy
			// locally.
			g_data.save_data();

			GameObject loading_progress = GameObject.Find("Canvas").transform.Find("loading_progress").gameObject;
			loading_progress.transform.position = new Vector3(1000,1000,0);

			//인 게임일 경우 [12] 이 0 이면 0 1이면 1
			if(data[12] == "0")
			{
				DontDestroyOnLoad(bg_sound);
				bg_sound.GetComponent<sound_login>().sound_down_start();

				g_data.target_scene = "lobby";
				SceneManager.LoadScene("loading");
			}
			else if(data[12] == "1")
			{
				bg_sound.GetComponent<sound_login>().sound_down_start();
				re_insert.SetActive(true);
				GameObject.Find("Canvas").transform.Find("notice").gameObject.SetActive(false);
				stickman.SetActive(false);
			}
		}
	}

	IEnumerator guest_to_google()
	{
		GameObject loading_progress = GameObject.Find("Canvas").transform.Find("loading_progress").gameObject;
		loading_progress.transform.position = new Vector3(0,0,0);

		// Sends the whole loaded guest profile, now carrying the Google id, in one form.
		WWWForm form = new WWWForm();
		form.AddField("id",g_data.id);
		form.AddField("pw",g_data.id);
		form.AddField("nick",g_data.nick);
		form.AddField("gold",g_data.gold);
		form.AddField("exp",g_data.exp);
		form.AddField("lv",g_data.lv);
		form.AddField("now_hat",g_data.now_hat);
		form.AddField("now_glasses",g_data.now_glasses);
		form.AddField("now_shoes",g_data.now_shoes);
		form.AddField("all_item",g_data.all_item);
		form.AddField("rating",g_data.rating);
		form.AddField("playtime",g_data.playtime);
		form.AddField("win",g_data.win);
		form.AddField("lose",g_data.lose);
		form.AddField("friend",g_data.friend_data);

		WWW www = new WWW(g_data.server_guset_to_google,form);

		yield return www;

		loading_progress.transform.position = new Vector3(1000,1000,0);

		// Only the exact reply "sucess" saves and moves on to the lobby. A reply other than the
		// three handled leaves the screen as it is, with progress hidden.
		if(www.text == "sucess")
		{
			DontDestroyOnLoad(bg_sound);
			bg_sound.GetComponent<sound_login>().sound_down_start();

			g_data.save_data();

			g_data.target_scene = "lobby";
			SceneManager.LoadScene("loading");
		}
		else if(www.text == "no_data")
		{
			StartCoroutine("err_cor", "데이터가 존재하지 않습니다");

			// With local data wiped, google_login starts over. Because the nick key is gone, Login
			// opens the nickname dialog instead of migrating again.
			PlayerPrefs.DeleteAll();
			google_login();
		}
		//그냥 데이터실패할때
		else if(www.text == "fail")
		{
			StartCoroutine("err_cor", "게스트 계정 구글 연동 실패");
		}
	}

	/// <summary>
	/// Shows the text in err_msg_obj for two seconds. Overlapping calls share the same object, so
	/// the first one to finish hides it.
	/// </summary>
	IEnumerator err_cor(string text)
	{
		err_msg_obj.SetActive(true);
		err_text.text = text;

		yield return new WaitForSeconds(2.0f);

		err_msg_obj.SetActive(false);
	}

	IEnumerator notice_cor()
	{
		List<string> text_list = new List<string>();

		WWW www = new WWW(g_data.server_notice);

		yield return www;

		//no일때
		if(www.text == "no")
		{
			yield break;
		}
		else
		{
			// Notices are separated by "@", and the loop stops before the last piece, so the reply
			// needs a trailing "@": "x_a@y_b@" gives three pieces and two notices. Each piece
			// splits on "_", and field [1] is either the server-status marker or the text to show.
			string[] data = www.text.Split(new string[] {"@"},System.StringSplitOptions.None);

			for(int i=0;i<data.Length-1;i++)
			{
				string[] temp_data = data[i].Split(new string[] {"_"},System.StringSplitOptions.None);

				//먼저 이게 서버점검인지 확인
				if(temp_data[1] == "서버 상태")
				{
					// Field [2] holds the state and, when off, a time after a ".". For example,
					// "off.X" stores off in server_on_off and X in server_off_time.
					string[] temp_data2 = temp_data[2].Split(new string[] {"."},System.StringSplitOptions.None);

					//온이면 그냥 했던대로 놔둠
					if(temp_data2[0] == "on")
					{
						g_data.server_on_off = temp_data2[0];
					}
					else if(temp_data2[0] == "off")
					{
						g_data.server_on_off = temp_data2[0];
						g_data.server_off_time = temp_data2[1];
					}
				}
				else
				{
					text_list.Insert(text_list.Count , temp_data[1]);
				}
			}

			int read_count = 0;
			// Cycles the notices every 5 seconds while this object is active. With 3 notices,
			// read_count shows 0, 1, 2 and then resets to 0.
			while(gameObject.activeSelf && text_list.Count > 0)
			{
				//5초 마다 바뀜
				if(read_count >= text_list.Count)
				{
					read_count = 0;
				}

				notice_text.text = text_list[read_count];

				yield return new WaitForSeconds(5.0f);

				read_count++;
			}
		}
	}

	/*
	Facebook 로그인 성공시 나오는 메세지가 AuthCallBack 함수에서 실행된다.
	이 부분에서 원한는 기능을 구현할 수 있다
	 */
	private void AuthCallBack(ILoginResult result)
	{	
		// Handles a Facebook login result. When there is no error and FB reports a login, it logs
		// each permission of the current access token.
		if(result.Error != null)
		{
			//로그인 실패
		}
		else
		{
			//로그인 성공시
			if(FB.IsLoggedIn)
			{
				var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;

				foreach(string perm in aToken.Permissions)
				{
					Debug.Log(perm);
				}
			}
			else
			{
				Debug.Log("Facebook Login Fail");				
			}
		}
	}
}
