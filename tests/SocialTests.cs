// Lobby chat, friends and their presence, friend search and requests, friend rooms, the ranked
// queue and the back key; the second player is a client of the stand-in's chat server (Bot).
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

public class SocialTests
{
    /// <summary>
    /// Bar is the lobby object whose handlers the clicks below call, as in "click {Bar}
    /// friend_list_btn_click"; Room is the friend room panel, reached through the same handlers.
    /// </summary>
    const string Bar = "Canvas/default_ui/rank_list_bg";
    const string Room = "Canvas/f_game";

    /// <summary>
    /// Makes two accounts friends on the server without the UI: a sends a request to b, then b
    /// accepts it. Both calls must answer "ok", so the accounts must already exist on the server.
    /// </summary>
    static void Befriend(string a, string b)
    {
        Assert.Equal("ok", Post("friend_request.php", ("request_id", a), ("be_request_id", b)));
        Assert.Equal("ok", Post("frined_request_ok.php", ("id", b), ("friend", a)));
    }

    [Fact]
    public void Lobby_chat_lines_both_ways_and_a_lost_chat_server()
    {
        // The bot takes the part of the second player on the chat server; the using block
        // disconnects it when the test ends.
        using var bot = new Bot(Nick("bot"));
        string nick = GuestToLobby();
        // The question is sent again on every poll until an answer starting "#" + nick + "_1_"
        // arrives, because the player may not have reached the chat server when the first one goes
        // out.
        Until(() => { bot.Say("#" + nick); return bot.HeardSomething(h => h.StartsWith("#" + nick + "_1_")); }, what: "announce");
        // The first send happens with an empty input; the check after the real line confirms that
        // no bare "nick/" line reached the bot.
        Do("click Canvas/default_ui/server_chat_bg send_click");
        Do("type Canvas/default_ui/server_chat_bg/InputField 안녕하세요");
        Do("click Canvas/default_ui/server_chat_bg send_click");
        // A lobby chat line travels as "nick/text", and the bot answers in the same format.
        Until(() => bot.HeardSomething(h => h == nick + "/안녕하세요"));
        Assert.False(bot.HeardSomething(h => h == nick + "/"));
        bot.Say(bot.Nick + "/반가워요");
        Until(() => Text("Canvas/default_ui/server_chat_bg/Text") == "반가워요");
        // The sender's nick is shown in its own label with " :" appended, apart from the message
        // text.
        Assert.Equal(bot.Nick + " :", Text("Canvas/default_ui/server_chat_bg/nick"));
        Do("click Canvas/default_ui/chat_list_btn show_chat_list");
        var rows = Find("Canvas/default_ui/chat_list/scroll_view/content").transform;
        // The history holds both lines. Child 0 is the bot's line, which was sent last.
        Until(() => rows.childCount == 2);
        Assert.Equal((bot.Nick, "반가워요"), (rows.GetChild(0).Find("item_nick").GetComponent<Text>().text, rows.GetChild(0).Find("item_text").GetComponent<Text>().text));
        Do("click Canvas/default_ui/chat_list_btn close_btn");
        Assert.False(Active("Canvas/default_ui/chat_list"));

        // The chat port is swapped for 4799, where the error panel check shows no chat server
        // answers. The finally block restores it so later tests can still connect.
        string port = g_data.server_chat_port;
        g_data.server_chat_port = "4799";
        try
        {
            // Reopening the lobby makes the client connect again. It should show the connection
            // error within 10 seconds and then fall back to Login within 5.
            Engine.OpenScene("lobby");
            Until(() => Active("Canvas/server_connect_err"), 10);
            Until(() => Engine.SceneName == "Login", 5);
        }
        finally { g_data.server_chat_port = port; }
    }

    [Fact]
    public void Friend_rows_presence_by_time_and_delete()
    {
        string nick = Nick("frd");
        // There is one friend for each presence case, and each is named so the rows can be found
        // by path.
        string online = Nick("onl"), minutes = Nick("min"), hours = Nick("hrs"), days = Nick("day"), never = Nick("nev"), playing = Nick("ply");
        // Every nick is posted to guest_overlap.php first, because Befriend needs the accounts to
        // exist on the server.
        foreach (string n in new[] { nick, online, minutes, hours, days, never, playing }) Post("guest_overlap.php", ("nick", n));
        foreach (string n in new[] { online, minutes, hours, days, never, playing }) Befriend(n, nick);
        // Server.Data is locked because the server reads it from its own thread. Three wins should
        // show as the "3승 0패" score.
        lock (Server.Data) Server.Data.ByNick(online).win = 3;
        // Last-seen times of 5 minutes, 3 hours and 2 days ago drive the three "ago" labels. never
        // gets no entry, so its row shows the logged-out label.
        Server.Chat.Seen[minutes] = DateTime.UtcNow.AddMinutes(-5);
        Server.Chat.Seen[hours] = DateTime.UtcNow.AddHours(-3);
        Server.Chat.Seen[days] = DateTime.UtcNow.AddDays(-2);
        // A started match puts playing in the in-game state. The finally block ends the match so
        // it does not carry into later tests.
        GameServer.Match match = Server.Matches.For(playing);
        match.Started = true;
        // The connected bot is what makes the online friend show as online.
        using var bot = new Bot(online);
        try
        {
            // The preset prefs act as a stored profile, so the guest login uses this nick.
            Open(prefs: p => { p["nick"] = nick; foreach (var k in new[] { "lv", "exp", "gold", "rating", "win", "lose", "playtime" }) p[k] = "1"; });
            Until(() => g_data.server_on_off == "on");
            Do("click Canvas guest_login");
            Until(() => Engine.SceneName == "lobby");
            // The friend list panel closes on its own once the first background load is done.
            Until(() => !Active(Bar + "/friend_list"), what: "first load");
            Do($"click {Bar} friend_list_btn_click");
            string row = Bar + "/friend_list/list/friend_content/";
            // The playing row's label is waited on first; the other labels are then checked in one
            // assert.
            Until(() => Text(row + playing + "/connect/Text") == "게임중", what: "presence");
            Assert.Equal("3승 0패", Text(row + online + "/score/Text"));
            Assert.Equal(("접속중", "5분 전", "3시간 전", "2일 전", "로그아웃"), (Text(row + online + "/connect/Text"), Text(row + minutes + "/connect/Text"),
                Text(row + hours + "/connect/Text"), Text(row + days + "/connect/Text"), Text(row + never + "/connect/Text")));
            Assert.Equal((Color.green, Color.blue), (Find(row + online + "/connect/Text").GetComponent<Text>().color, Find(row + playing + "/connect/Text").GetComponent<Text>().color));
            // The online friend is sorted to the top of the list.
            Assert.Equal(online, Find(row.TrimEnd('/')).transform.GetChild(0).name);

            // Clicking a row reveals its delete button. Deleting removes the row and empties
            // never's friend list on the server.
            Do($"click {row}{never} click");
            Assert.True(Active(row + never + "/delete_btn"));
            Do($"click {row}{never} delete");
            Until(() => Engine.FindPath(row + never) == null);
            Assert.Equal("0", Post("friend_list.php", ("id", never)));
        }
        finally { match.Finished = true; }
    }

    [Fact]
    public void Without_friends_the_lists_finish_loading_and_reload_later()
    {
        string nick = GuestToLobby();
        // With no friends at all, the first load must still finish and stop the loading animation.
        Until(() => !Active(Bar + "/friend_list"), what: "first load");
        Assert.False(Active(Bar + "/friend_list/loading_anim"));
        string friend = Nick("lat");
        Post("guest_overlap.php", ("nick", friend));
        // This friend is added after the first load, so its row only appears if opening the list
        // loads it again.
        Befriend(friend, nick);
        Do($"click {Bar} friend_list_btn_click");
        Until(() => Engine.FindPath(Bar + "/friend_list/list/friend_content/" + friend) != null, what: "reload");

        // The friendship is removed on the server only. The friend room must then finish loading
        // an empty friend list and hide its loading animation.
        Post("friend_delete.php", ("id", nick), ("friend", friend));
        Do($"click {Bar} friend_game_start");
        Until(() => Find(Bar).GetComponent<lobby_btn>().is_f_game_f_list_end, what: "room list end");
        Assert.False(Active(Room + "/load_anim"));
    }

    [Fact]
    public void Friend_search_requests_cancel_accept_and_refuse()
    {
        string friend = Nick("fnd"), sender = Nick("snd"), refused = Nick("rfs"), existing = Nick("old");
        foreach (string n in new[] { friend, sender, refused, existing }) Post("guest_overlap.php", ("nick", n));
        string nick = GuestToLobby();
        Befriend(existing, nick);
        // Two incoming requests are sent straight to the server. Reopening the lobby loads them.
        Post("friend_request.php", ("request_id", sender), ("be_request_id", nick));
        Post("friend_request.php", ("request_id", refused), ("be_request_id", nick));
        Engine.OpenScene("lobby");
        Until(() => !Active(Bar + "/friend_list"), what: "first load");
        Do($"click {Bar} friend_list_btn_click");
        Until(() => g_data.friend_list.Contains(existing), what: "friends");
        Do($"click {Bar} friend_find_open");
        const string find = Bar + "/friend_list/friend_find";
        // The searches run in order and each expects its own message. The fourth sends a real
        // request to friend, so the fifth search for the same nick must report that a request was
        // already sent.
        foreach (var (who, message) in new[] { (nick, "자기 자신은 좋은 친구지요.."), (existing, "이미 친구인 닉네임 입니다"), ("nobody00", "해당 닉네임을 찾을 수 없습니다"),
                     (friend, "친구 신청 완료"), (friend, "이미 신청한 닉네임 입니다.") })
        {
            Do($"type {find}/InputField {who}");
            Do($"click {Bar} friend_find");
            Until(() => Text(find + "/Text") == message, 5, message);
        }
        Do($"click {Bar} friend_find_close");

        Do($"click {Bar} friend_list_request_btn_click");
        // The single outgoing request is the one sent to friend by the search above.
        Until(() => Find(Bar + "/friend_list/request").transform.childCount == 1);
        // Calling request_item cancels the request. The wait polls the server until no outgoing
        // request is left, and the short run lets the row disappear.
        Find(Bar + "/friend_list/request").transform.GetChild(0).GetComponent<friend_request_item>().request_item();
        Until(() => Post("friend_request_ck.php", ("id", nick)) == "");
        Run(0.1);
        Assert.Equal(0, Find(Bar + "/friend_list/request").transform.childCount);

        Do($"click {Bar} friend_list_be_request_btn_click");
        var received = Find(Bar + "/friend_list/be_request").transform;
        Until(() => received.childCount == 2);
        // sender is accepted and refused is declined. Both rows must then go, and only sender ends
        // up in the friend list.
        received.Cast<Transform>().First(r => r.Find("nick_name/Text").GetComponent<Text>().text == sender).GetComponent<friend_be_request_item>().ok();
        received.Cast<Transform>().First(r => r.Find("nick_name/Text").GetComponent<Text>().text == refused).GetComponent<friend_be_request_item>().no();
        Until(() => received.childCount == 0);
        Assert.Contains(sender + "_0_0@", Post("friend_list.php", ("id", nick)));
        Assert.DoesNotContain(refused, Post("friend_list.php", ("id", nick)));
        Assert.Equal("", Post("friend_be_request.php", ("id", nick)));
    }

    [Fact]
    public void Friend_room_invites_chat_and_start()
    {
        string nick = Nick("own");
        using var b = new Bot(Nick("rmb"));
        using var c = new Bot(Nick("rmc"));
        foreach (string n in new[] { nick, b.Nick, c.Nick }) Post("guest_overlap.php", ("nick", n));
        Befriend(b.Nick, nick);
        Befriend(c.Nick, nick);
        Open(prefs: p => { p["nick"] = nick; foreach (var k in new[] { "lv", "exp", "gold", "rating", "win", "lose", "playtime" }) p[k] = "1"; });
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas guest_login");
        Until(() => Engine.SceneName == "lobby");
        // The extra second gives the lobby time to settle before the room is opened.
        Run(1);

        Do($"click {Bar} friend_game_start");
        Until(() => g_data.friend_room_number != "", what: "room number");
        string roomNo = g_data.friend_room_number;
        // The owner is always the first member row.
        Assert.Equal(nick, Find(Room + "/in_list/content").transform.GetChild(0).name);
        // The invite button appears only once b's row shows it online.
        Until(() => Engine.FindPath(Room + "/f_list/content/" + b.Nick) != null && Active(Room + "/f_list/content/" + b.Nick + "/invite"), what: "online friend");
        Do($"click {Room}/f_list/content/{b.Nick} friend_game_friend_invite");
        // An invite reaches the guest as "^be_invite/owner/room"; the answer is "*ok/nick/room" or
        // "*no/nick/room".
        Until(() => b.HeardSomething(h => h == $"^be_invite/{nick}/{roomNo}"));
        Until(() => Engine.FindPath(Room + "/in_list/content/" + b.Nick) != null);
        // An invited row shows a loading mark until the answer arrives, and an accepted row turns
        // green.
        Assert.True(Active(Room + "/in_list/content/" + b.Nick + "/loading"));
        b.Say($"*ok/{b.Nick}/{roomNo}");
        Until(() => !Active(Room + "/in_list/content/" + b.Nick + "/loading"));
        Assert.Equal((Color)new Color32(150, 255, 120, 255), Find(Room + "/in_list/content/" + b.Nick).GetComponent<Image>().color);

        // With only the owner and b in the room, start shows the warning. After c joins, the same
        // click goes on to the loading scene.
        Do($"click {Bar} friend_game_start_game");
        Assert.True(Active(Room + "/start_warning"));

        Do($"click {Room}/f_list/content/{c.Nick} friend_game_friend_invite");
        Until(() => Engine.FindPath(Room + "/in_list/content/" + c.Nick) != null);
        c.Say($"*no/{c.Nick}/{roomNo}");
        Until(() => Engine.FindPath(Room + "/in_list/content/" + c.Nick) == null);
        c.Say($"*no/{c.Nick}/{roomNo}"); // no row left: the invite handler goes on to the chat below

        // Room chat lines travel as "$nick/text". The room log then holds the owner's line
        // followed by b's.
        Do($"type {Room}/chat_input 다들 모여");
        Do($"click {Bar} friend_game_chat_send");
        Until(() => b.HeardSomething(h => h == $"${nick}/다들 모여"));
        b.Say($"${b.Nick}/좋아");
        Until(() => Find(Room + "/chat/content").transform.childCount == 2);
        Assert.Equal("좋아", Find(Room + "/chat/content").transform.GetChild(1).Find("Text").GetComponent<Text>().text);

        Do($"click {Room}/f_list/content/{c.Nick} friend_game_friend_invite");
        Until(() => Engine.FindPath(Room + "/in_list/content/" + c.Nick) != null);
        c.Say($"*ok/{c.Nick}/{roomNo}");
        // When c joins, c is told the current members as "*id/owner_b_".
        Until(() => c.HeardSomething(h => h == $"*id/{nick}_{b.Nick}_"));
        Do($"click {Bar} friend_game_start_game");
        Until(() => Engine.SceneName == "loading");
        Assert.True(g_data.friend_game_ing);
        // On start the other member receives "(", and friend_game_ing is set for the match.
        Assert.True(b.HeardSomething(h => h == "("));
        Until(() => Engine.SceneName == "startGame");
    }

    [Fact]
    public void An_invited_player_accepts_declines_or_lets_the_invite_time_out()
    {
        using var owner = new Bot(Nick("inv"));
        string nick = GuestToLobby();
        // The bot asks the server for a room with "&" + nick. The answer is "&" followed by the
        // room number.
        owner.Say("&" + owner.Nick);
        Until(() => owner.HeardSomething(h => h.StartsWith("&")), what: "room: " + string.Join("|", owner.Heard));
        string roomNo = owner.Heard.First(h => h.StartsWith("&")).Substring(1);

        // "^owner/guest/room" shows the invite popup to the player.
        owner.Say($"^{owner.Nick}/{nick}/{roomNo}");
        Run(1);
        Until(() => Active("Canvas/friend_invite"));
        Assert.Equal(owner.Nick + "\n게임에 초대 하셨습니다.", Text("Canvas/friend_invite/Text"));
        // Left unanswered, the popup closes on its own after about 10 seconds and sends "*no/" +
        // nick back to the owner.
        Run(10.5);
        Assert.False(Active("Canvas/friend_invite"));
        Until(() => owner.HeardSomething(h => h == "*no/" + nick));

        owner.Say($"^{owner.Nick}/{nick}/{roomNo}");
        Until(() => Active("Canvas/friend_invite"));
        Do($"click {Bar} friend_game_invite_ok");
        Until(() => Active(Room) && Find(Room + "/in_list/content").transform.childCount == 2, what: "joined room");
        // After accepting, the owner's row comes first and the player's second. A guest does not
        // get the start button.
        Assert.Equal((owner.Nick, nick), (Find(Room + "/in_list/content").transform.GetChild(0).name, Find(Room + "/in_list/content").transform.GetChild(1).name));
        Assert.False(Active(Room + "/start_btn"));
        Do($"click {Bar} friend_game_close");
        Assert.False(Active(Room));
    }

    [Fact]
    public void Ranked_queue_counts_down_to_the_match_and_can_be_left()
    {
        string nick = GuestToLobby();
        Do($"click {Bar} game_type_bg_open");
        Assert.True(Active("Canvas/game_type_bg"));
        Do($"click {Bar} game_type_bg_close");
        Do($"click {Bar} rank_game_start");
        // Alone in the queue, the counter shows 1 and the wait label shows "0.2초".
        Until(() => Text("Canvas/insert_wait/number") == "1");
        Assert.Equal("0.2초", Text("Canvas/insert_wait/time"));
        Do($"click {Bar} insert_wait_close");
        Assert.False(Active("Canvas/insert_wait"));

        using var bot = new Bot(Nick("que"));
        // The bot joins the queue with ")/in/nick" and hears the count ")1". When the player joins
        // too, ")0" follows and the match starts as a ranked game.
        bot.Say($")/in/{bot.Nick}");
        Until(() => bot.HeardSomething(h => h == ")1"));
        Do($"click {Bar} rank_game_start");
        Until(() => bot.HeardSomething(h => h == ")0"));
        Until(() => Engine.SceneName == "startGame");
        Assert.False(g_data.friend_game_ing);
    }

    [Fact]
    public void Back_key_shows_the_quit_message_and_a_second_press_quits()
    {
        GuestToLobby();
        // The second press comes after one short frame, while the key is still held, so it counts
        // as the same press.
        Engine.PressKey(KeyCode.Escape);
        Run(0.001);
        Engine.PressKey(KeyCode.Escape); // held over a second frame
        Run(0.1);
        Assert.True(Active("Canvas/quit_msg"));
        Assert.False(Engine.QuitRequested);
        // The message hides after about a second and a half without quitting. Two presses 0.3
        // seconds apart then quit.
        Run(1.6);
        Assert.False(Active("Canvas/quit_msg"));
        Assert.False(Engine.QuitRequested);
        Engine.PressKey(KeyCode.Escape);
        Run(0.3);
        Engine.PressKey(KeyCode.Escape);
        Run(0.1);
        Assert.True(Engine.QuitRequested);
    }
}
