// The start's scenes: just the objects, components, names and field links the scripts look up or bind.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>Points every g_data address that names 203.0.113.10 at host:port (server_ip at the host),
    /// sets the PlayerPrefs file and the Play Games account, and registers the scenes.</summary>
    public static void Setup(string server, string prefs, string google)
    {
        string host = server.Split(':')[0];
        foreach (FieldInfo f in typeof(g_data).GetFields(BindingFlags.Static | BindingFlags.Public))
        {
            if (f.FieldType != typeof(string) || !(f.GetValue(null) is string v) || !v.Contains("203.0.113.10")) continue;
            f.SetValue(null, v == "203.0.113.10" ? host : v.Replace("203.0.113.10", server));
        }
        PlayerPrefs.FilePath = prefs;
        GooglePlayGames.PlayGamesPlatform.Account = google;
        Engine.RegisterScene("Login", Login);
        Engine.RegisterScene("loading", Loading);
        Engine.RegisterScene("lobby", Lobby);
        Engine.RegisterScene("store", Store);
        Engine.RegisterScene("startGame", StartGame);
    }

    static void Login()
    {
        Obj("Main Camera");
        GameObject canvas = Obj("Canvas");
        var l = Add<login>(canvas);
        var b = Add<btn>(canvas);
        Add<Main_setting>(canvas);

        GameObject progress = Obj("loading_progress", canvas, true, 1000, 1000);
        Add<loading_progress>(progress).progress = Img(progress, "progress");

        GameObject notice = Img(canvas, "notice");
        l.notice_text = Txt(notice, "Text");
        b.notice = notice;

        GameObject nick = Img(canvas, "nick_insert", false);
        Field(nick, "InputField");
        Txt(nick, "nick_check_text");
        Img(nick, "ok_btn");
        Img(nick, "close_btn");
        l.nick_insert = b.nick_insert = nick;

        l.re_insert = Img(canvas, "re_insert", false);
        Txt(l.re_insert, "Text", "진행 중인 게임이 있습니다. 다시 참여하시겠습니까?");
        l.google_login_btn = Img(canvas, "google_login_btn");
        l.guest_login_btn = Img(canvas, "guest_login_btn");
        l.err_msg_obj = Img(canvas, "err_msg", false);
        l.err_text = Txt(l.err_msg_obj, "Text");
        l.server_off_obj = Img(canvas, "server_off", false);
        l.server_off_time = Txt(l.server_off_obj, "time");
        l.version = Txt(canvas, "version");

        l.stickman = Sprite(null, "stickman");
        l.bg_sound = Obj("bg_sound");
        Add<AudioSource>(l.bg_sound);
        Add<sound_login>(l.bg_sound);
    }

    static void Loading()
    {
        Obj("Main Camera");
        GameObject canvas = Obj("Canvas");
        Add<loading>(canvas);
        GameObject anim = Img(canvas, "loading_anim");
        Add<Animator>(anim);
        Add<loading_anim>(anim);
        GameObject spinner = Obj("loading_progress", canvas);
        Add<loading_progress>(spinner).progress = Img(spinner, "progress");
    }
}
