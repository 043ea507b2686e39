/*
 * Runs the settings panel. Start greys out log-out buttons that do not apply, reads the bgm,
 * effect and screen switches from PlayerPrefs, and lets setting_default move any saved OFF switch
 * into place. Each toggle flips its bool, slides its knob, swaps sprites and text, and writes
 * "true" or "false" into g_data. Google log-out signs out of Play Games and wipes PlayerPrefs.
 * Guest log-out confirms through the warning panel and asks the server to delete the account
 * before returning to the Login scene. Every handler plays the click sound first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class setting_btn : MonoBehaviour {
	public GameObject google_log_out_btn;
	public GameObject guest_log_out_btn;

	public Text guest_log_out_btn_text;

	public GameObject guest_warning_obh;
	/// <summary>
	/// Holds the warning text from when the panel opened, so a failed deletion can put it back.
	/// </summary>
	string warning_text;
	public Text guset_delete_warning_text;
	public GameObject guest_delete_ok_btn;
	public GameObject guest_delete_no_btn;

	public GameObject bgm_on_off_btn;
	public GameObject bgm_on_off_btn_icon;
	public GameObject effect_on_off_btn;
	public GameObject effect_on_off_btn_icon;
	public GameObject screen_on_off_btn;
	public GameObject screen_on_off_btn_icon;

	public Text bgm_on_off_text;
	public Text effect_on_off_text;
	public Text screen_on_off_text;

	/// <summary>
	/// These mirror the current switch states and decide which way each toggle moves, so they must
	/// stay in step with the knob positions.
	/// </summary>
	public bool bgm_on_off_bool;
	public bool effect_on_off_bool;
	public bool screen_on_off_bool;

	public Sprite btn_on_bg_img;
	public Sprite btn_off_bg_img;
	public Sprite btn_on_icon_img;
	public Sprite btn_off_icon_img;

	public GameObject service_center;
	public sound sound;

	public Text version;

	public GameObject maker;

	void Start()
	{
		if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated () == false)
		{
			google_log_out_btn.GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f);
		}

		if(g_data.login_type != "guest")
		{
			guest_log_out_btn.GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f);
			guest_log_out_btn_text.color = new Color(0.5f,0.5f,0.5f);
		}

		guest_warning_obh.SetActive(false);

		// bool.Parse accepts "true" or "false" in any letter case; a missing key defaults to ON.
		bgm_on_off_bool = bool.Parse(PlayerPrefs.GetString("bgm","true"));
		effect_on_off_bool = bool.Parse(PlayerPrefs.GetString("effect","true"));
		screen_on_off_bool = bool.Parse(PlayerPrefs.GetString("screen","true"));

		setting_default();

		version.text = g_data.game_version;
	}

	//고객센터
	public void service_center_on()
	{
		sound.click_sound();
		// The panel is shown by moving it to the origin and hidden by moving it to -2000 on x, not
		// by activation.
		service_center.transform.position = new Vector3(0,0,0);
	}
	public void service_center_off()
	{
		sound.click_sound();
		service_center.transform.position = new Vector3(-2000,0,0);
	}

	//Google 로그아웃
	public void google_log_out()
	{
		sound.click_sound();

		// Does nothing when Play Games is not signed in, which matches the button greyed out in
		// Start.
		if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated () == true)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			PlayerPrefs.DeleteAll();

			g_data.target_scene = "Login";
			SceneManager.LoadScene("loading");
		}
	}

	//Guest 로그아웃
	public void guest_log_out()
	{
		sound.click_sound();

		if(g_data.login_type == "guest")
		{
			guest_warning_obh.SetActive(true);
			// The snapshot is taken each time the panel opens, and guest_delete restores it after
			// a failure.
			warning_text = guset_delete_warning_text.text;

			guest_delete_ok_btn.SetActive(true);
			guest_delete_no_btn.SetActive(true);
		}
	}

	//guest 삭제
	public void guest_delete_ok()
	{
		sound.click_sound();

		// Any Play Games session is ended before the delete request starts.
		if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated () == true)
		{
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		}

		StartCoroutine("guest_delete");
	}
	IEnumerator guest_delete()
	{
		WWWForm form = new WWWForm();

		form.AddField("nick",g_data.nick);

		WWW www = new WWW(g_data.server_log_out,form);

		yield return www;

		Debug.Log(www.text);

		// Only the exact reply "ok" clears PlayerPrefs and g_data and returns to Login. Otherwise
		// the buttons are hidden, a failure notice shows for one second, and the panel closes with
		// its text restored.
		if(www.text == "ok")
		{
			PlayerPrefs.DeleteAll();
			g_data.g_data_reset();

			g_data.target_scene = "Login";
			SceneManager.LoadScene("loading");	
		}
		else
		{
			guest_delete_no_btn.SetActive(false);
			guest_delete_ok_btn.SetActive(false);
			guset_delete_warning_text.text = "삭제에 실패 했습니다.";

			yield return new WaitForSeconds(1.0f);

			guest_warning_obh.SetActive(false);
			guset_delete_warning_text.text = warning_text;
		}
	}

	public void guest_delete_no()
	{
		sound.click_sound();

		guest_warning_obh.SetActive(false);
	}

	//게스트 삭제
	public void drop_out()
	{
		// Opens the same delete confirmation as guest_log_out, but without checking the login
		// type.
		sound.click_sound();

		guest_warning_obh.SetActive(true);
		warning_text = guset_delete_warning_text.text;

		guest_delete_ok_btn.SetActive(true);
		guest_delete_no_btn.SetActive(true);
	}

	//bgm 버튼
	public void bgm_on_off()
	{
		sound.click_sound();

		//꺼질때
		if(bgm_on_off_bool == true)
		{
			// OFF slides the knob 1.3 units right and ON slides it back left. Translate is
			// relative, so the knob stays correct only while every move alternates with the bool.
			bgm_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(1.3f,0f));

			bgm_on_off_bool = false;
			bgm_on_off_text.text = "OFF";
			bgm_on_off_text.alignment = TextAnchor.MiddleLeft;
			bgm_on_off_btn.GetComponent<Image>().sprite = btn_off_bg_img;
			bgm_on_off_btn_icon.GetComponent<Image>().sprite = btn_off_icon_img;

			g_data.bgm = "false";

			sound.lobby_bg.GetComponent<AudioSource>().Stop();
		}
		//켜질떄
		else
		{
			bgm_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(-1.3f,0f));

			bgm_on_off_bool = true;
			bgm_on_off_text.text = "ON";
			bgm_on_off_text.alignment = TextAnchor.MiddleRight;
			bgm_on_off_btn.GetComponent<Image>().sprite = btn_on_bg_img;
			bgm_on_off_btn_icon.GetComponent<Image>().sprite = btn_on_icon_img;
			g_data.bgm = "true";
			sound.lobby_bg.GetComponent<AudioSource>().Play();
		}
	}

	//effect 버튼
	public void effect_on_off()
	{
		// click_sound checks g_data.effect before it changes. Switching off still clicks, but
		// switching on would be silent, so the ON branch plays the click itself.
		sound.click_sound();

		//꺼질때
		if(effect_on_off_bool == true)
		{
			effect_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(1.3f,0f));

			effect_on_off_bool = false;
			effect_on_off_text.text = "OFF";
			effect_on_off_text.alignment = TextAnchor.MiddleLeft;
			effect_on_off_btn.GetComponent<Image>().sprite = btn_off_bg_img;
			effect_on_off_btn_icon.GetComponent<Image>().sprite = btn_off_icon_img;

			g_data.effect = "false";
		}
		//켜질때
		else
		{
			effect_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(-1.3f,0f));

			effect_on_off_bool = true;
			effect_on_off_text.text = "ON";
			effect_on_off_text.alignment = TextAnchor.MiddleRight;
			effect_on_off_btn.GetComponent<Image>().sprite = btn_on_bg_img;
			effect_on_off_btn_icon.GetComponent<Image>().sprite = btn_on_icon_img;
			g_data.effect = "true";
			sound.click.GetComponent<AudioSource>().Play();
		}
	}

	//screen 버튼
	public void screen_on_off()
	{
		sound.click_sound();

		//꺼질때
		if(screen_on_off_bool == true)
		{
			screen_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(1.3f,0f));

			screen_on_off_bool = false;
			screen_on_off_text.text = "OFF";
			screen_on_off_text.alignment = TextAnchor.MiddleLeft;
			screen_on_off_btn.GetComponent<Image>().sprite = btn_off_bg_img;
			screen_on_off_btn_icon.GetComponent<Image>().sprite = btn_off_icon_img;

			// Only the flag in g_data changes; nothing here touches the screen itself.
			g_data.screen = "false";
		}
		//켜질떄
		else
		{
			screen_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(-1.3f,0f));

			screen_on_off_bool = true;
			screen_on_off_text.text = "ON";
			screen_on_off_text.alignment = TextAnchor.MiddleRight;
			screen_on_off_btn.GetComponent<Image>().sprite = btn_on_bg_img;
			screen_on_off_btn_icon.GetComponent<Image>().sprite = btn_on_icon_img;

			g_data.screen = "true";
		}
	}

	void setting_default()
	{
		// The panel's starting layout is the ON state, so only OFF switches need the 1.3 shift and
		// the OFF sprites.
		if(bgm_on_off_bool == false)
		{
			bgm_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(1.3f,0f));

			bgm_on_off_text.text = "OFF";
			bgm_on_off_text.alignment = TextAnchor.MiddleLeft;
			bgm_on_off_btn.GetComponent<Image>().sprite = btn_off_bg_img;
			bgm_on_off_btn_icon.GetComponent<Image>().sprite = btn_off_icon_img;
		}

		if(effect_on_off_bool == false)
		{
			effect_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(1.3f,0f));

			effect_on_off_text.text = "OFF";
			effect_on_off_text.alignment = TextAnchor.MiddleLeft;
			effect_on_off_btn.GetComponent<Image>().sprite = btn_off_bg_img;
			effect_on_off_btn_icon.GetComponent<Image>().sprite = btn_off_icon_img;
		}

		if(screen_on_off_bool == false)
		{
			screen_on_off_btn.GetComponent<RectTransform>().Translate(new Vector3(1.3f,0f));

			screen_on_off_text.text = "OFF";
			screen_on_off_text.alignment = TextAnchor.MiddleLeft;
			screen_on_off_btn.GetComponent<Image>().sprite = btn_off_bg_img;
			screen_on_off_btn_icon.GetComponent<Image>().sprite = btn_off_icon_img;
		}
	}

	public void maker_on()
	{
		StartCoroutine("maker_on_cor");
	}
	/// <summary>
	/// Shows maker for two seconds. Repeated presses start overlapping coroutines, and the first
	/// one to finish hides it.
	/// </summary>
	IEnumerator maker_on_cor()
	{
		maker.SetActive(true);

		yield return new WaitForSeconds(2.0f);

		maker.SetActive(false);
	}
}
