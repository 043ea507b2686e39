/*
 * Handles the nickname dialog and the rejoin prompt. nick_ok reads the typed nickname, checks its
 * length and characters, and writes feedback into nick_check_text. On success it stores the name
 * in g_data.nick and starts a server request chosen by g_data.login_type: sign_up for Google
 * accounts and overlap_check for guests. Both requests show loading_progress by moving it to the
 * origin, post a form, and move it away to 1000,1000 when the reply arrives. On success they fill
 * fresh-account defaults, save, close the dialog and load the loading scene aimed at the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using System.Text.RegularExpressions;

public class btn : MonoBehaviour {

	public GameObject nick_insert;

	public GameObject notice;

	public void nick_close()
	{
		GameObject.Find("Canvas").transform.Find("nick_insert").gameObject.SetActive(false);
	}

	public void nick_ok()
	{
		Text nick_inputfield = GameObject.Find("Canvas").transform.Find("nick_insert").transform.Find("InputField").transform.Find("Text").GetComponent<Text>();
		// The text comes from the InputField's Text child, so it is what the field displays. A
		// nickname must be 4 to 10 characters long: "abc" (3) is rejected as too short, and
		// "abcdefghijk" (11) as too long.
		string check_nick = nick_inputfield.text;

		// Matches any character that is not an ASCII digit, an ASCII letter or a Hangul syllable,
		// so IsMatch returning false means every character is allowed.
		Regex nick_check = new Regex(@"[^0-9a-zA-Z가-힣]");

		//짧을때
		if(check_nick == string.Empty || check_nick.Length <= 3)
		{
			Text nick_check_text = GameObject.Find("Canvas").transform.Find("nick_insert").transform.Find("nick_check_text").GetComponent<Text>();
			nick_check_text.text = "닉네임이 너무 짧습니다";
			return;
		}
		//길때
		else if(check_nick.Length >= 11)
		{
			Text nick_check_text = GameObject.Find("Canvas").transform.Find("nick_insert").transform.Find("nick_check_text").GetComponent<Text>();
			nick_check_text.text = "닉네임이 너무 깁니다";
			return;
		}
		//특문 있을때
		else if(nick_check.IsMatch(check_nick) == false)
		{
			Text nick_check_text = GameObject.Find("Canvas").transform.Find("nick_insert").transform.Find("nick_check_text").GetComponent<Text>();
			// Valid input clears any earlier warning and falls through to the request. Every other
			// branch returns before g_data.nick is touched.
			nick_check_text.text = string.Empty;
		}
		else
		{
			Text nick_check_text = GameObject.Find("Canvas").transform.Find("nick_insert").transform.Find("nick_check_text").GetComponent<Text>();
			nick_check_text.text = "올바른 문자를 사용해 주세요";
			return;
		}

		g_data.nick = check_nick;

		// The coroutines are started by name, so these strings must match the method names
		// exactly.
		switch(g_data.login_type)
		{
		case "google":
			Debug.Log("google_insert");
			StartCoroutine("sign_up");
			break;
		case "facebook":
			break;
		case "guest":
			StartCoroutine("overlap_check");
			break;
		}
	}

	public void re_insert()
	{
		g_data.is_ingame = true;
		g_data.target_scene = "in_game";
		SceneManager.LoadScene("loading");
	}

	public void re_insert_no()
	{
		Application.Quit();
	}


	IEnumerator overlap_check()
	{
		GameObject loading_progress = GameObject.Find("Canvas").transform.Find("loading_progress").gameObject;
		loading_progress.transform.position = new Vector3(0,0,0);

		WWWForm form = new WWWForm();

		form.AddField("nick",g_data.nick);

		WWW www = new  WWW(g_data.server_guset_overlap,form);

		yield return www;

		loading_progress.transform.position = new Vector3(1000,1000,0);

		// Only the exact reply "good" counts as a free nickname. Any other reply, including an
		// empty one, is shown as already taken.
		if(www.text == "good")
		{		
			g_data.lv = "1";
			g_data.exp = "0";
			g_data.gold = "0";
			g_data.now_hat = "999";
			g_data.now_glasses = "999";
			g_data.now_shoes = "999";
			g_data.all_item = "999";
			g_data.rating = "1000";
			g_data.playtime = "0";
			g_data.win = "0";
			g_data.lose = "0";

			// Saving before the scene change keeps the new defaults for the next launch.
			// nick_close only hides the dialog.
			g_data.save_data();
			nick_close();


			g_data.target_scene = "lobby";
			SceneManager.LoadScene("loading");
		}
		else
		{
			Text nick_check_text = GameObject.Find("Canvas").transform.Find("nick_insert").transform.Find("nick_check_text").GetComponent<Text>();
			nick_check_text.text = "닉네임이 이미 사용중 입니다.";
		}
	}

	IEnumerator sign_up()
	{
		GameObject loading_progress = GameObject.Find("Canvas").transform.Find("loading_progress").gameObject;
		loading_progress.transform.position = new Vector3(0,0,0);

		WWWForm form = new WWWForm();

		form.AddField("id",g_data.id);
		form.AddField("pw",g_data.id);
		form.AddField("nick",g_data.nick);

		WWW www = new WWW(g_data.server_sign_up,form);

		yield return www;

		loading_progress.transform.position = new Vector3(1000,1000,0);

		//overlap,fail,id(7글자)/rating
		if(www.text == "overlap")
		{
			Text nick_check_text = GameObject.Find("Canvas").transform.Find("nick_insert").transform.Find("nick_check_text").GetComponent<Text>();
			nick_check_text.text = "닉네임이 이미 사용중 입니다.";
		}
		else if(www.text == "fail" || www.text == string.Empty)
		{
			Text nick_check_text = GameObject.Find("Canvas").transform.Find("nick_insert").transform.Find("nick_check_text").GetComponent<Text>();
			nick_check_text.text = "Sign Up Fail!";
		}
		else
		{	
			g_data.lv = "1";
			g_data.exp = "0";
			g_data.gold = "0";
			g_data.now_hat = "999";
			g_data.now_glasses = "999";
			g_data.now_shoes = "999";
			g_data.all_item = "999";
			g_data.rating = "1000";
			g_data.playtime = "0";
			g_data.win = "0";
			g_data.lose = "0";

			g_data.save_data();
			nick_close();

			g_data.target_scene = "lobby";
			SceneManager.LoadScene("loading");
		}
	}
}
