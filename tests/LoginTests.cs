// The Login and loading scenes, and the profile kept in PlayerPrefs.
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>
/// Drives the Login and loading scenes end to end through the World helpers. Each test opens Login,
/// sometimes with seeded prefs or a signed-in google account, and waits until the server status has
/// arrived. It then clicks buttons and checks the scene, the UI text, PlayerPrefs and the server's
/// account records. Shared server state is either changed under a lock or put back in a finally
/// block, so later tests still see a server that is on, the default notices and the real endpoint
/// URLs. Most tests start from GuestToLobby or GoogleToLobby, which each register a fresh account
/// under a unique nick.
/// </summary>
public class LoginTests
{
    [Fact]
    public void Saved_profile_comes_back_from_the_prefs_file_and_absent_keys_as_defaults()
    {
        // Every profile field is set, so save_data has a known value to write for each key it
        // stores.
        Open();
        (g_data.id, g_data.nick, g_data.gold, g_data.exp, g_data.lv) = ("id7", "saver1", "50", "20", "3");
        (g_data.now_hat, g_data.now_glasses, g_data.now_shoes, g_data.all_item) = ("1", "5", "9", "999,1,5,9");
        (g_data.rating, g_data.playtime, g_data.win, g_data.lose, g_data.login_type) = ("1003", "40", "2", "1", "google");
        (g_data.bgm, g_data.effect, g_data.screen, g_data.friend_request_list) = ("false", "true", "false", "x@");
        // The order matters: save, clear the in-memory profile, reload the prefs file, then read
        // it back. Without the reset and Reload, the asserts could pass on values still left in
        // the fields.
        g_data.save_data();
        g_data.g_data_reset();
        PlayerPrefs.Reload();
        g_data.get_data();
        Assert.Equal(("saver1", "50", "3", "999,1,5,9", "1003", "google"), (g_data.nick, g_data.gold, g_data.lv, g_data.all_item, g_data.rating, g_data.login_type));
        // Flags are kept as strings, so "false" round-trips as text rather than as a bool.
        Assert.Equal(("false", "false", "x@"), (g_data.bgm, g_data.screen, g_data.friend_request_list));

        // DeleteAll plus Save empties the file itself, and Reload drops any cached copy, so
        // get_data meets absent keys.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        PlayerPrefs.Reload();
        g_data.get_data();
        // Absent keys come back as distinct defaults: "err" for nick and rating, "0" for item
        // slots and all_item, "true" for bgm, and the literal text "null" for login_type.
        Assert.Equal(("err", "err", "0", "0", "true", "null"), (g_data.nick, g_data.rating, g_data.now_hat, g_data.all_item, g_data.bgm, g_data.login_type));
        // Unlike login_type, friend_request_list falls back to a real null reference.
        Assert.Null(g_data.friend_request_list);
    }

    [Fact]
    public void Login_screen_music_version_notice_ticker_and_server_off()
    {
        // Notices are numbered above 900 so the finally block can remove exactly these two and
        // leave the server's own notices.
        lock (Server.Data)
        {
            Server.Data.notices.Add(new GameServer.Notice { number = 901, title = "첫 공지", content = "a" });
            Server.Data.notices.Add(new GameServer.Notice { number = 902, title = "둘째 공지", content = "b" });
        }
        try
        {
            // A stored google login_type hides the guest button, which the assert below checks.
            Open(prefs: p => p["login_type"] = "google");
            Assert.True(Find("bg_sound").GetComponent<AudioSource>().isPlaying);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            Assert.Equal("1.1.1", Text("Canvas/version"));
            Assert.False(Active("Canvas/guest_login_btn"));
            // The ticker first shows notice 901 and then rotates to 902, within 7 seconds.
            Until(() => Text("Canvas/notice/Text") == "첫 공지");
            Until(() => Text("Canvas/notice/Text") == "둘째 공지", 7);

            // The status changes only on the server, so Login has to be reopened to fetch it
            // again.
            lock (Server.Data) (Server.Data.status, Server.Data.off_time) = ("off", "12:00 ~ 14:00");
            Open();
            // The code waits for both the status and the off time, because the panel below shows
            // the time text.
            Until(() => g_data.server_on_off == "off" && g_data.server_off_time != "");
            Do("click Canvas google_login");
            Assert.True(Active("Canvas/server_off"));
            Assert.Equal("12:00 ~ 14:00", Text("Canvas/server_off/time"));
            // Both login buttons are refused while the server is off; the guest path shows the
            // panel and never reaches the nick prompt.
            Do("click Canvas server_off_view_close");
            Do("click Canvas guest_login");
            Assert.True(Active("Canvas/server_off"));
            Assert.False(Active("Canvas/nick_insert"));
        }
        finally
        {
            // The status is restored even if an assert failed, since every other test needs the
            // server to be on.
            lock (Server.Data)
            {
                (Server.Data.status, Server.Data.off_time) = ("on", "");
                Server.Data.notices.RemoveAll(n => n.number > 900);
            }
        }
    }

    [Fact]
    public void New_guest_gets_defaults_and_reaches_the_lobby()
    {
        string nick = GuestToLobby();
        // Reload makes the asserts read what was written to disk, not an in-memory copy.
        PlayerPrefs.Reload();
        // A new guest starts at level 1 with rating 1000, and all_item holds only "999".
        Assert.Equal((nick, "1", "1000", "999", "guest"), (PlayerPrefs.GetString("nick"), PlayerPrefs.GetString("lv"),
            PlayerPrefs.GetString("rating"), PlayerPrefs.GetString("all_item"), PlayerPrefs.GetString("login_type")));
        Assert.NotNull(Account(nick));
    }

    [Fact]
    public void Nick_checks_refuse_short_long_bad_and_taken_nicks_and_close_hides_the_prompt()
    {
        // Registering this nick first makes it a taken nick for the last check.
        string taken = GuestToLobby();
        Open();
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas guest_login");
        // The four format rules (3 letters too short, 11 too long, underscore and punctuation
        // refused) are checked right away without the server. Only the taken-nick check below
        // needs an Until.
        foreach (var (nick, message) in new[] { ("abc", "닉네임이 너무 짧습니다"), ("abcdefghijk", "닉네임이 너무 깁니다"),
                     ("ab_cd", "올바른 문자를 사용해 주세요"), ("홍길동!!", "올바른 문자를 사용해 주세요") })
        {
            Do("type Canvas/nick_insert/InputField " + nick);
            Do("click Canvas nick_ok");
            Assert.Equal(message, Text("Canvas/nick_insert/nick_check_text"));
        }
        Do("type Canvas/nick_insert/InputField " + taken);
        Do("click Canvas nick_ok");
        Until(() => Text("Canvas/nick_insert/nick_check_text") == "닉네임이 이미 사용중 입니다.");
        // A refused nick keeps the player on Login.
        Assert.Equal("Login", Engine.SceneName);
        Do("click Canvas nick_close");
        Assert.False(Active("Canvas/nick_insert"));
    }

    [Fact]
    public void Returning_guest_lobby_penalty_reinsert_and_deleted_account()
    {
        string nick = GuestToLobby();
        Dictionary<string, string> saved = null;
        // Returning copies the snapshot into the prefs on every Open, so each Open acts as the
        // same guest coming back.
        void Returning(Dictionary<string, string> p) { foreach (var kv in saved) p[kv.Key] = kv.Value; }
        PlayerPrefs.Reload();
        saved = new[] { "nick", "id", "lv", "exp", "gold", "rating", "playtime", "win", "lose", "all_item", "now_hat", "now_glasses", "now_shoes", "login_type" }
            .ToDictionary(k => k, k => PlayerPrefs.GetString(k));

        // With in_game "true" the login charges a penalty: the rating goes from 1000 to 995.
        saved["in_game"] = "true";
        Open(prefs: Returning);
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas guest_login");
        Until(() => Engine.SceneName == "lobby");
        Assert.Equal("995", g_data.rating);

        // A started match for this nick makes the guest login offer re_insert instead of the
        // notice.
        GameServer.Match match = Server.Matches.For(nick);
        match.Started = true;
        try
        {
            saved.Remove("in_game");
            Open(prefs: Returning);
            Until(() => g_data.server_on_off == "on");
            Do("click Canvas guest_login");
            Until(() => Active("Canvas/re_insert"));
            Assert.False(Active("Canvas/notice"));
            // Accepting rejoins startGame with is_ingame set; declining, further down, asks the
            // engine to quit.
            Do("click Canvas re_insert");
            Until(() => Engine.SceneName == "startGame");
            Assert.True(g_data.is_ingame);

            Open(prefs: Returning);
            Until(() => g_data.server_on_off == "on");
            Do("click Canvas guest_login");
            Until(() => Active("Canvas/re_insert"));
            Do("click Canvas re_insert_no");
            Assert.True(Engine.QuitRequested);
        }
        finally { match.Finished = true; }

        // After log_out.php the server no longer keeps the guest. The next guest login deletes
        // nick from the prefs and asks for a new nick.
        Assert.Equal("ok", Post("log_out.php", ("nick", nick)));
        Open(prefs: Returning);
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas guest_login");
        Until(() => Active("Canvas/nick_insert"));
        Assert.False(PlayerPrefs.HasKey("nick"));
    }

    [Fact]
    public void Google_sign_up_login_guest_link_and_failed_sign_in()
    {
        string nick = GoogleToLobby();
        Assert.Equal(("google", nick), (PlayerPrefs.GetString("login_type"), Account(nick).nick));

        // The google account id is "acct-" plus the nick, which matches the account GoogleToLobby
        // registered, so the login goes straight to the lobby.
        Open(google: "acct-" + nick);
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas google_login");
        Until(() => Engine.SceneName == "lobby");
        Assert.Equal(nick, g_data.nick);

        // An unused account reaches the nick prompt, and the nick of an existing google account is
        // then refused as taken.
        string other = Nick("ovl");
        Open(google: "acct-" + other);
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas google_login");
        Until(() => Active("Canvas/nick_insert"));
        Do("type Canvas/nick_insert/InputField " + nick);
        Do("click Canvas nick_ok");
        Until(() => Text("Canvas/nick_insert/nick_check_text") == "닉네임이 이미 사용중 입니다.");

        string guest = GuestToLobby();
        // Guest prefs combined with a google account make the google login link the guest's server
        // account to that id, and it moves on to loading.
        Open(google: "acct-" + guest, prefs: p => { foreach (var k in new[] { "nick", "lv", "exp", "gold", "rating", "playtime", "win", "lose", "all_item" }) p[k] = k == "nick" ? guest : "1"; });
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas google_login");
        Until(() => Engine.SceneName == "loading");
        Assert.Equal("acct-" + guest, Account(guest).id);

        // Opening with no google account makes the sign-in fail. The error panel appears at once
        // and hides itself within about 2.3 seconds.
        Open();
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas google_login");
        Assert.True(Active("Canvas/err_msg"));
        Assert.Equal("구글 로그인 실패", Text("Canvas/err_msg/Text"));
        Run(2.3);
        Assert.False(Active("Canvas/err_msg"));
    }

    [Fact]
    public void Failed_replies_take_the_overlay_away_and_a_failed_sign_up_stays_on_login()
    {
        // Nothing listens on loopback port 1, so any request to this URL fails.
        string dead = "http://127.0.0.1:1/x.php";
        // The endpoint URLs are static, so they are saved here and restored in finally for the
        // other tests.
        var (login, sign_up, ingame) = (g_data.server_log_in, g_data.server_sign_up, g_data.server_guest_ingame);
        // The loading overlay is shown at x 0 and moved away to x 1000 when it is hidden.
        float Overlay() => Find("Canvas/loading_progress").transform.position.x;
        try
        {
            string nick = Nick("fsu");
            Open(google: "acct-" + nick);
            Until(() => g_data.server_on_off == "on");
            Do("click Canvas google_login");
            Until(() => Active("Canvas/nick_insert"));
            g_data.server_sign_up = dead;
            Do("type Canvas/nick_insert/InputField " + nick);
            Do("click Canvas nick_ok");
            // A failed sign-up prints its fail text, stays on Login with the overlay moved off,
            // and creates no server account.
            Until(() => Text("Canvas/nick_insert/nick_check_text") == "Sign Up Fail!");
            Run(1.5);
            Assert.Equal(("Login", 1000f), (Engine.SceneName, Overlay()));
            Assert.Null(Account(nick));

            g_data.server_log_in = dead;
            Open(google: "acct-" + nick);
            Until(() => g_data.server_on_off == "on");
            Do("click Canvas google_login");
            // The overlay is shown at the moment of the click and must be taken away again once
            // the login request fails.
            Assert.Equal(0f, Overlay());
            Until(() => Overlay() == 1000f, 5, "overlay gone after a failed login");

            g_data.server_guest_ingame = dead;
            // Guest prefs with a nick send the guest login through server_guest_ingame, the third
            // endpoint that points at the dead URL.
            Open(prefs: p => (p["nick"], p["login_type"]) = (nick, "guest"));
            Until(() => g_data.server_on_off == "on");
            Do("click Canvas guest_login");
            Until(() => Overlay() == 1000f, 5, "overlay gone after a failed guest login");
        }
        finally { (g_data.server_log_in, g_data.server_sign_up, g_data.server_guest_ingame) = (login, sign_up, ingame); }
    }

    [Fact]
    public void Loading_opens_the_target_after_its_wait_and_animates()
    {
        Open();
        // The loading scene reads target_scene to choose what it opens next.
        g_data.target_scene = "Login";
        Engine.OpenScene("loading");
        // After 0.5 s the scene is still loading: the animator flag is on and the progress image
        // has turned. It must reach Login within 2 more seconds.
        Run(0.5);
        Assert.True(Find("Canvas/loading_anim").GetComponent<Animator>().GetBool("anim"));
        Assert.NotEqual(0f, Find("Canvas/loading_progress/progress").transform.localRotation.eulerAngles.z);
        Assert.Equal("loading", Engine.SceneName);
        Until(() => Engine.SceneName == "Login", 2);
    }
}
