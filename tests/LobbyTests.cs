// The lobby's profile, settings, notices, service center, closet, ranking and rank detail.
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

public class LobbyTests
{
    /// <summary>
    /// Path of the rank list bar, which is also the click target for the settings and friend
    /// buttons.
    /// </summary>
    const string Bar = "Canvas/default_ui/rank_list_bg";

    /// <summary>A guest already on the server whose phone holds this profile, into the lobby.</summary>
    static string SeededGuest(Action<Dictionary<string, string>> more = null)
    {
        string nick = Nick("sdg");
        // guest_overlap.php adds an account holding only the nick and answers "good" only when the
        // nick is new ("overlap" otherwise), so this assert also catches a nick clash.
        Assert.Equal("good", Post("guest_overlap.php", ("nick", nick)));
        // The prefs hold the profile the client reads at start. more runs after the defaults, so a
        // test can override any key before the login scene opens.
        Open(prefs: p =>
        {
            foreach (var (k, v) in new[] { ("nick", nick), ("lv", "2"), ("exp", "150"), ("gold", "70"), ("rating", "1000"), ("playtime", "0"),
                         ("win", "0"), ("lose", "0"), ("all_item", "999,1,6,10"), ("now_hat", "1"), ("now_glasses", "6"), ("now_shoes", "10"), ("login_type", "guest") })
                p[k] = v;
            more?.Invoke(p);
        });
        // The guest button is clicked only after the client has seen the server as "on". After the
        // lobby opens, 0.5 s is run before the nick is returned.
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas guest_login");
        Until(() => Engine.SceneName == "lobby");
        Run(0.5);
        return nick;
    }

    [Fact]
    public void Profile_texts_worn_items_and_music()
    {
        string nick = SeededGuest();
        // With lv 2 and exp 150 the exp text is expected as "150 / 200". Worn items 1, 6 and 10
        // must show as hat_1, glasses_2 and the shoes_2 sprites, and the lobby music must play.
        Assert.Equal(("2", "150 / 200", "1000", "70"), (Text("Canvas/default_ui/lv_text"), Text("Canvas/default_ui/exp_text"),
            Text("Canvas/default_ui/rating_text"), Text("Canvas/default_ui/gold_text")));
        Assert.Equal(nick, Find("stickman/name").GetComponent<TextMesh>().text);
        Assert.Equal(g_store.hat_1, Find("stickman/hat").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(g_store.glasses_2, Find("stickman/glasses").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("art/shoes_2_l", Find("stickman/shoes_l").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Find("sound/lobby_bg").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void Settings_toggles_are_saved_restored_and_accounts_leave()
    {
        SeededGuest();
        // Opening settings moves setting_bg to the origin and hides the stickman. Turning bgm off
        // stops the music and switches the icon, while effect, toggled twice, ends back at "true".
        Do($"click {Bar} enter_setting");
        Assert.Equal(Vector3.zero, Find("Canvas/setting_bg").transform.position);
        Assert.False(Active("stickman"));
        Do("click Canvas/setting_bg bgm_on_off");
        Do("click Canvas/setting_bg screen_on_off");
        Assert.Equal(("OFF", "OFF", "ON"), (Text("Canvas/setting_bg/bgm_on_off_btn/Text"), Text("Canvas/setting_bg/screen_on_off_btn/Text"), Text("Canvas/setting_bg/effect_on_off_btn/Text")));
        Assert.False(Find("sound/lobby_bg").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("art/btn_off_icon", Find("Canvas/setting_bg/bgm_on_off_btn/icon").GetComponent<Image>().sprite.name);
        Do("click Canvas/setting_bg effect_on_off");
        Do("click Canvas/setting_bg effect_on_off");
        Assert.Equal("true", g_data.effect);
        // Closing settings writes the toggles to PlayerPrefs as "false", and the freshly opened
        // lobby below reads them back as OFF.
        Do($"click {Bar} close_setting");
        Assert.True(Active("stickman"));
        Assert.Equal(("false", "false"), (PlayerPrefs.GetString("bgm"), PlayerPrefs.GetString("screen")));
        Assert.Equal("1.1.1", Text("Canvas/setting_bg/version"));
        // The maker panel closes itself within 2.2 s.
        Do("click Canvas/setting_bg maker_on");
        Assert.True(Active("Canvas/setting_bg/maker"));
        Run(2.2);
        Assert.False(Active("Canvas/setting_bg/maker"));

        Engine.OpenScene("lobby");
        Run(0.3);
        Assert.Equal("OFF", Text("Canvas/setting_bg/bgm_on_off_btn/Text"));
        Assert.False(Find("sound/lobby_bg").GetComponent<AudioSource>().isPlaying);

        // For a guest the Google log-out button changes nothing, and the scene stays lobby.
        Do("click Canvas/setting_bg google_log_out");
        Run(0.2);
        Assert.Equal("lobby", Engine.SceneName);
        // Confirming the guest log-out returns to Login and removes the saved nick.
        Do("click Canvas/setting_bg guest_log_out");
        Assert.True(Active("Canvas/setting_bg/guest_warning"));
        Do("click Canvas/setting_bg guest_delete_ok");
        Until(() => Engine.SceneName == "Login");
        Assert.False(PlayerPrefs.HasKey("nick"));

        // A second guest is first removed on the server, so log_out.php finds no account for that
        // nick and answers "fail". The delete then shows the failure text and the client stays in
        // the lobby.
        SeededGuest();
        Post("log_out.php", ("nick", g_data.nick));
        Do("click Canvas/setting_bg drop_out");
        Do("click Canvas/setting_bg guest_delete_ok");
        Until(() => Text("Canvas/setting_bg/guest_warning/Text") == "삭제에 실패 했습니다.");
        Assert.Equal("lobby", Engine.SceneName);

        // For a Google account, log-out returns to Login and clears login_type.
        GoogleToLobby();
        Do("click Canvas/setting_bg google_log_out");
        Until(() => Engine.SceneName == "Login", 5);
        Assert.False(PlayerPrefs.HasKey("login_type"));
    }

    [Fact]
    public void Notices_list_without_the_status_entry_and_show_details()
    {
        // Server.Data is the object Web locks around every request, so edits made under this lock
        // never interleave with a reply. Notices numbered above 900 are removed in finally so no
        // other test sees them.
        lock (Server.Data) Server.Data.notices.Add(new Notice { number = 911, title = "점검 안내", content = "내일 점검합니다" });
        try
        {
            SeededGuest();
            Do("click Canvas/setting_bg/notice notice_open");
            // notice.php sends the server status as entry 0 ahead of the notices. The list must
            // show only the added notice, under its number 911.
            Until(() => Find("Canvas/setting_bg/notice/notice_bg/scroll/content").transform.childCount == 1);
            Assert.Equal("점검 안내", Text("Canvas/setting_bg/notice/notice_bg/scroll/content/911/title/Text"));
            Do("click Canvas/setting_bg/notice/notice_bg/scroll/content/911 click_item");
            Assert.Equal(("점검 안내", "내일 점검합니다"), (Text("Canvas/setting_bg/notice/notice_bg/detail/title"), Text("Canvas/setting_bg/notice/notice_bg/detail/content_text")));
            Do("click Canvas/setting_bg/notice notice_detail_close");
            Do("click Canvas/setting_bg/notice notice_close");
            Assert.False(Active("Canvas/setting_bg/notice/notice_bg"));
        }
        finally { lock (Server.Data) Server.Data.notices.RemoveAll(n => n.number > 900); }
    }

    [Fact]
    public void Service_center_sends_inquiries_and_shows_answers()
    {
        string nick = SeededGuest();
        const string sc = "Canvas/setting_bg/service_center";
        Do("click Canvas/setting_bg service_center_on");
        Assert.Equal(Vector3.zero, Find(sc).transform.position);
        // Sending without a type shows result_no_type. Choosing bug turns its button white, and a
        // successful send clears both the text and the chosen type.
        Do($"type {sc}/one_or_one/InputField 게임이 멈춰요");
        Do($"click {sc} send_us");
        Assert.True(Active(sc + "/result_no_type"));
        Do($"click {sc} type_bug_click");
        Assert.Equal(Color.white, Find(sc + "/one_or_one/bug_btn").GetComponent<Image>().color);
        Do($"click {sc} send_us");
        Until(() => Active(sc + "/result_ok"));
        Assert.Equal(("", ""), (Find(sc + "/one_or_one/InputField").GetComponent<InputField>().text, Find(sc).GetComponent<service_center>().type));

        Do($"click {sc} type_normal_click");
        Do($"type {sc}/one_or_one/InputField 아이템을 샀는데 보이지 않습니다 확인 부탁드려요");
        Do($"click {sc} send_us");
        // The test waits until the server holds both of this nick's inquiries, then answers the
        // first one under the data lock.
        Until(() => Account(nick) != null && Server.Data.inquiries.Count(i => i.nick == nick) == 2);
        lock (Server.Data) { var first = Server.Data.inquiries.First(i => i.nick == nick); first.answered = true; first.answer = "고쳤습니다"; }

        // service_ex.php lists the inquiries with an answered flag of 1 or 0, shown as Yes or No.
        // A long content is cut short with ".." in its title.
        Do($"click {sc} title_swiching");
        Until(() => Find(sc + "/ex_one_or_one/scroll/content").transform.childCount == 2);
        var rows = Find(sc + "/ex_one_or_one/scroll/content").transform;
        Assert.Equal(("게임이 멈춰요", "Yes"), (rows.GetChild(0).Find("title").GetComponent<Text>().text, rows.GetChild(0).Find("result").GetComponent<Text>().text));
        Assert.Equal(("아이템을 샀는데 보이지 않습니다 확인..", "No"), (rows.GetChild(1).Find("title").GetComponent<Text>().text, rows.GetChild(1).Find("result").GetComponent<Text>().text));
        // An answered inquiry's detail is a fixed greeting, then the nick, then the answer. An
        // unanswered one starts with a fixed notice instead. Closing the service center moves it
        // to x -2000.
        rows.GetChild(0).GetComponent<ex_service_item>().item_click();
        Assert.Equal("기다려 주셔서 감사합니다." + nick + "님 \n\n고쳤습니다", Text(sc + "/ex_detail/answer"));
        Do($"click {sc} ex_close");
        rows.GetChild(1).GetComponent<ex_service_item>().item_click();
        Assert.StartsWith("해당 문의는", Text(sc + "/ex_detail/answer"));
        Do("click Canvas/setting_bg service_center_off");
        Assert.Equal(-2000, Find(sc).transform.position.x);
    }

    [Fact]
    public void Closet_lists_owned_items_by_type_and_wears_them()
    {
        SeededGuest();
        // With items 1, 6 and 10 owned, each list holds one entry. The lists start hidden, and
        // only the last one chosen is active.
        Do("click Canvas/closet_ui enter_closet");
        Assert.Equal(Vector3.zero, Find("Canvas/closet_ui").transform.position);
        Assert.Equal((1, 1, 1), (Find("Canvas/closet_ui/hat_listview/scroll_view/content").transform.childCount,
            Find("Canvas/closet_ui/glasses_listview/scroll_view/content").transform.childCount, Find("Canvas/closet_ui/shoes_listview/scroll_view/content").transform.childCount));
        Assert.False(Active("Canvas/closet_ui/hat_listview"));
        Do("click Canvas/closet_ui closet_hat_change");
        Do("click Canvas/closet_ui closet_shoes_change");
        Assert.Equal((false, true), (Active("Canvas/closet_ui/hat_listview"), Active("Canvas/closet_ui/shoes_listview")));
        Assert.Equal(g_store.hat_1, Find("Canvas/closet_ui/hat").GetComponent<Image>().sprite);

        // Clicking the owned shoes and glasses re-wears items 10 and 6, so the profile keeps those
        // values and the stickman shows shoes_2_r and glasses_2. Leaving moves the closet to x
        // 1000.
        Find("Canvas/closet_ui/shoes_listview/scroll_view/content").transform.GetChild(0).GetComponent<closet_item>().click();
        Find("Canvas/closet_ui/glasses_listview/scroll_view/content").transform.GetChild(0).GetComponent<closet_item>().click();
        Assert.Equal(("10", "6"), (g_data.now_shoes, g_data.now_glasses));
        Assert.Equal("art/shoes_2_r", Find("stickman/shoes_r").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(g_store.glasses_2, Find("stickman/glasses").GetComponent<SpriteRenderer>().sprite);
        Do("click Canvas/closet_ui exit_closet");
        Assert.Equal(1000, Find("Canvas/closet_ui").transform.position.x);
    }

    [Fact]
    public void Ranking_rows_own_row_zero_ratings_and_move_top()
    {
        string zero = Nick("zro");
        Post("guest_overlap.php", ("nick", zero));
        // Every other rated account is set to 1000 and this guest to 999. Since rank.php orders by
        // rating descending, the guest comes last, and reopening the lobby reloads the list with
        // these ratings.
        lock (Server.Data)
        {
            Server.Data.ByNick(zero).rating = 0;
            foreach (var a in Server.Data.accounts.Where(a => a.rating > 0)) a.rating = 1000;
        }
        string nick = SeededGuest();
        lock (Server.Data) Server.Data.ByNick(nick).rating = 999;
        Engine.OpenScene("lobby");
        const string content = Bar + "/rank_list/rank_list_scroll/content";
        Until(() => Find(content).GetComponent<list_content>().is_finish);
        var rows = Find(content).transform;
        int count;
        // Only non-zero ratings get a row. Row 0 uses the first-place prefab, row 3 the normal one
        // numbered 4, and the guest's own row is red while the others are white.
        lock (Server.Data) count = Server.Data.accounts.Count(a => a.rating != 0);
        Assert.Equal(count, rows.childCount);
        Assert.Equal(("item_rank_1(Clone)", "item_rank_normal(Clone)"), (rows.GetChild(0).name, rows.GetChild(3).name));
        Assert.Equal("4", rows.GetChild(3).Find("number").GetComponent<Text>().text);
        Assert.DoesNotContain(rows.Cast<Transform>(), r => r.Find("name").GetComponent<Text>().text == zero);
        Transform mine = rows.Cast<Transform>().Last();
        Assert.Equal((nick, Color.red), (mine.Find("name").GetComponent<Text>().text, mine.Find("name").GetComponent<Text>().color));
        Assert.Equal(Color.white, rows.GetChild(3).Find("name").GetComponent<Text>().color);

        // After move_top the scroll position must equal 1 - (count - 1) / count to three places;
        // for example, 0.2 with 5 rows.
        Do($"click {content} move_top");
        Assert.Equal(1f - 1f / count * (count - 1), Find(Bar + "/rank_list/rank_list_scroll").GetComponent<ScrollRect>().verticalNormalizedPosition, 3);
        // The friend and rank tabs swap which list shows, and the rank tab's button then takes the
        // btn_on sprite.
        Do($"click {Bar} friend_list_btn_click");
        Assert.Equal((false, true), (Active(Bar + "/rank_list"), Active(Bar + "/friend_list")));
        Do($"click {Bar} rank_btn_click");
        Assert.Equal("art/btn_on", Find(Bar + "/rank_btn").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Rank_detail_of_oneself_and_of_another_with_friend_request()
    {
        // A second guest guarantees another row for the friend request at the end.
        Post("guest_overlap.php", ("nick", Nick("oth")));
        string nick = SeededGuest();
        lock (Server.Data)
        {
            // rank_detail.php adds these results, joined by '#', only when myid is "true".
            Account a = Server.Data.ByNick(nick);
            (a.lv, a.playtime, a.win, a.lose) = (2, 300, 2, 1);
            Server.Data.results.Add(new Result { nick = nick, date = "2026-12-01@10:00:00", playtime = "120.5", win = "0", rating = "1003", map_vs_winner = $"1:{nick}@2:x@3:{nick}@4:x@5:{nick}" });
            Server.Data.results.Add(new Result { nick = nick, date = "2026-12-02@11:00:00", playtime = "180", win = "1", rating = "1000", map_vs_winner = $"1:x@2:x@3:{nick}@4:x@5:x" });
        }
        const string content = Bar + "/rank_list/rank_list_scroll/content";
        Until(() => Find(content).GetComponent<list_content>().is_finish);
        Transform mine = Find(content).transform.Cast<Transform>().First(r => r.Find("name").GetComponent<Text>().text == nick);
        for (int open = 0; open < 2; open++) // opened twice: the history is not counted twice
        {
            Do("click Canvas/rank_detail close");
            // Each opening goes through the row's on_click, called by reflection because its
            // component type is not named, after the panel is first closed.
            mine.GetComponent<MonoBehaviour>().GetType().GetMethod("on_click").Invoke(mine.GetComponent<MonoBehaviour>(), null);
            Until(() => Text("Canvas/rank_detail/content/con_detail/lv") == "2");
            Run(0.5);
        }
        // 2 wins and 1 loss give "2 / 1" and a rate of 2/3, shown as 66%, so the rate is cut
        // rather than rounded.
        Assert.Equal(("300s", "2 / 1", "66%"), (Text("Canvas/rank_detail/content/con_detail/playtime"), Text("Canvas/rank_detail/content/con_detail/score"), Text("Canvas/rank_detail/content/con_detail/rate")));
        Assert.False(Active("stickman"));
        // Map rates are shares of the guest's won rounds: the first result wins maps 1, 3 and 5
        // and the second wins map 3, four wins in all. That gives maps 1 and 5 1/4 = 25% and map 3
        // 2/4 = 50%.
        Assert.Equal(("25%", "0%", "50%", "0%", "25%"), (Text("Canvas/rank_detail/content/con_map/map_1_rate"),
            Text("Canvas/rank_detail/content/con_map/map_2_rate"), Text("Canvas/rank_detail/content/con_map/map_3_rate"),
            Text("Canvas/rank_detail/content/con_map/map_4_rate"), Text("Canvas/rank_detail/content/con_map/map_5_rate")));
        Do("click Canvas/rank_detail rank_click");
        // The chart has one bar per result. The first bar's label is built from the month and day
        // of its date, and the bar shows rating 1003 at height 100.
        var chart = Find("Canvas/rank_detail/content/con_rank/chart/chart_detail_rank/content").transform;
        Assert.Equal(2, chart.childCount);
        Assert.Equal(("1201", "1003"), (chart.GetChild(0).Find("date").GetComponent<Text>().text, chart.GetChild(0).Find("stick/rank").GetComponent<Text>().text));
        Assert.Equal(100f, chart.GetChild(0).Find("stick").GetComponent<RectTransform>().sizeDelta.y);
        Do("click Canvas/rank_detail playtime_click");
        // Playtimes are shown without their fraction, so "120.5" becomes "120".
        var times = Find("Canvas/rank_detail/content/con_playtime/chart/chart_detail_time/content").transform;
        Assert.Equal(("120", "180"), (times.GetChild(0).Find("stick/rank").GetComponent<Text>().text, times.GetChild(1).Find("stick/rank").GetComponent<Text>().text));
        Do("click Canvas/rank_detail map_click");
        Assert.Equal(5, Find("Canvas/rank_detail/content/con_map/pie_bg").transform.childCount);
        // map_photo_up 3 shows map 3's guide image and map_photo_down hides it. Closing the panel
        // brings the stickman back.
        Do("click Canvas/rank_detail map_photo_up 3");
        Assert.Equal(("art/map_3", true), (Find("Canvas/rank_detail/content/con_map/guide_img").GetComponent<Image>().sprite.name, Active("Canvas/rank_detail/content/con_map/guide_img")));
        Do("click Canvas/rank_detail map_photo_down");
        Assert.False(Active("Canvas/rank_detail/content/con_map/guide_img"));
        Do("click Canvas/rank_detail close");
        Assert.True(Active("stickman"));

        Transform other = Find(content).transform.Cast<Transform>().First(r => r.Find("name").GetComponent<Text>().text != nick);
        string otherNick = other.Find("name").GetComponent<Text>().text;
        other.GetComponent<MonoBehaviour>().GetType().GetMethod("on_click").Invoke(other.GetComponent<MonoBehaviour>(), null);
        // Another player's detail hides the rank tab and opens on the detail page. The wait needs
        // both the nickname and the rate to be filled.
        Until(() => Text("Canvas/rank_detail/content/con_detail/nickname") == otherNick && Text("Canvas/rank_detail/content/con_detail/rate") != "");
        Assert.False(Active("Canvas/rank_detail/tabs/rank_btn"));
        Assert.Equal((true, false), (Active("Canvas/rank_detail/content/con_detail"), Active("Canvas/rank_detail/content/con_map")));
        // friend_request.php accepts the request because both nicks exist and are not yet friends.
        // The result panel shows the success text until it is closed.
        Do($"click {Bar} friend_add");
        Until(() => Active("Canvas/rank_detail/friend_add_result"));
        Assert.Equal("친구 신청 완료", Text("Canvas/rank_detail/friend_add_result/Text"));
        Do($"click {Bar} friend_add_result_close");
        Assert.False(Active("Canvas/rank_detail/friend_add_result"));
    }
}
