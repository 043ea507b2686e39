// The match scene (startGame) joined from the ranked queue with a second player (Bot).
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>
/// Tests the startGame match scene in two ways. Queue brings a lobby player and a Bot together
/// through the ranked queue. The Offline tests instead let the test itself act as the game and map
/// servers, writing framed text over raw sockets so frames can be split, merged or reset. Me, Map,
/// Tcp and Sounds look up their components on every access, so they keep working after the scene is
/// reopened. UntilRoom and InMap wait on the player's room_name and on the map move, and the later
/// tests build on them.
/// </summary>
public class MatchTests
{
    /// <summary>
    /// Each access runs a fresh Find, so the property follows the new object after OpenScene.
    /// </summary>
    public static stickman Me => Find("stickman").GetComponent<stickman>();
    public static tcp_map Map => Find("TCP_SEND").GetComponent<tcp_map>();
    public static TCP_Client Tcp => Find("TCP_SEND").GetComponent<TCP_Client>();
    public static sound_stick Sounds => Find("sound").GetComponent<sound_stick>();

    /// <summary>The bot queues first (colour R), the player second (G); both reach startGame.</summary>
    public static (string nick, Bot bot) Queue(bool google = false)
    {
        var bot = new Bot(Nick("bot"));
        string nick = google ? GoogleToLobby() : GuestToLobby();
        bot.Say($")/in/{bot.Nick}");
        // Waiting until the bot hears ")1" makes sure the bot is queued before the player clicks;
        // this is what fixes the R and G order.
        Until(() => bot.HeardSomething(h => h == ")1"));
        Do("click Canvas/default_ui/rank_list_bg rank_game_start");
        Until(() => Engine.SceneName == "startGame", what: "startGame");
        // The bot starts sending its own state only now, after both players are in startGame.
        bot.Play();
        Run(0.2);
        return (nick, bot);
    }

    internal static void UntilRoom(string room, double seconds = 30) => Until(() => Me.room_name == room, seconds, "room " + room);

    /// <summary>In the map once its start has settled (the countdown's last replies and the move to one's place).</summary>
    internal static void InMap(string room)
    {
        UntilRoom(room);
        // The pause lets the countdown's last replies arrive, so is_map_move is read after the
        // move has really begun.
        Run(1.5);
        Until(() => !Map.joy_stick_sc.is_map_move, 6, "controls");
    }

    [Fact]
    public void Join_colours_enemy_sync_wifi_fps_and_a_leaving_player()
    {
        var (nick, bot) = Queue();
        using (bot)
        {
            Until(() => Tcp.is_my_color_set, what: "colour");
            // G's colour is 51,252,93; the name text takes the same colour and shows the player's
            // nick.
            Color green = new Color32(51, 252, 93, 255);
            Assert.Equal((green, green, nick), (Find("stickman").GetComponent<SpriteRenderer>().color, Find("stickman/NAME").GetComponent<TextMesh>().color, Find("stickman/NAME").GetComponent<TextMesh>().text));
            // The first game reply puts player G between x -19 and -16.
            Assert.InRange(Find("stickman").transform.position.x, -19f, -16f);
            Until(() => Engine.FindPath("enemy01") != null, what: "enemy");
            // The first remote player becomes enemy01 and takes R's colour, 252,0,1.
            Assert.Equal((bot.Nick, (Color)new Color32(252, 0, 1, 255)), (Find("enemy01/NAME").GetComponent<TextMesh>().text, Find("enemy01").GetComponent<SpriteRenderer>().color));
            // Enemies are static bodies tagged "enemy", so only network updates move them.
            Assert.Equal(("enemy", RigidbodyType2D.Static), (Find("enemy01").tag, Find("enemy01").GetComponent<Rigidbody2D>().bodyType));
            // The enemy's hat and glasses sprites are set a moment after it appears, hence the
            // short run.
            Run(0.2);
            Assert.Equal((g_store.hat_1, g_store.glasses_1), (Find("enemy01/hat").GetComponent<SpriteRenderer>().sprite, Find("enemy01/glasses").GetComponent<SpriteRenderer>().sprite));
            // Bot type "2" shows on the enemy as run_right, and Att "t" sets its isatt.
            bot.Type = "2";
            bot.Att = "t";
            Until(() => Find("enemy01").GetComponent<stickman>().type == "run_right" && Find("enemy01").GetComponent<stickman>().isatt);
            Until(() => Tcp.ping_cor_start);
            // Once the ping coroutine runs, the wifi icon is one of three sprites picked by
            // round-trip time.
            Assert.Contains(Tcp.ui_rtt_img.sprite.name, new[] { "art/wifi_good", "art/wifi_normal", "art/wifi_bad" });
            Assert.StartsWith("FPS: ", Text("Main Camera/Canvas/fps_ping"));
            Assert.False(Active("Main Camera/Canvas/receive_warning"));
        }
        // Disposing the bot ends its session, and the client then removes enemy01.
        Until(() => Engine.FindPath("enemy01") == null, what: "enemy removed");
    }

    static Socket Accept(TcpListener server)
    {
        // The accept is polled through Until so the engine keeps running frames, letting the
        // client connect while the test waits.
        var client = server.AcceptSocketAsync();
        Until(() => client.IsCompleted, 5, "connect");
        return client.Result;
    }

    /// <summary>Resets the connection between frames, so the client's waiting receive (not a send) meets the reset.</summary>
    static void Reset(Socket s)
    {
        // Linger on with a zero timeout makes Close send a reset instead of a normal shutdown. The
        // sleep gives the client's pending receive time to see it before the next Accept.
        s.LingerState = new LingerOption(true, 0);
        s.Close();
        Thread.Sleep(200);
    }

    /// <summary>The game and map servers are the test's own sockets, so frames can arrive split, merged or reset.</summary>
    [Fact]
    public void Frames_split_or_merged_two_leavers_a_rejoin_a_long_map_start_a_tie_and_reconnects()
    {
        var game = new TcpListener(IPAddress.Parse("127.0.0.2"), 4748);
        var map = new TcpListener(IPAddress.Parse("127.0.0.2"), 4749);
        game.Start();
        map.Start();
        try
        {
            Offline(() =>
            {
                var (g, m) = (Accept(game), Accept(map));
                string Rec(string nick, string type, string colour) => $"{nick}/{type}/f/f/0/1,5,9/{colour}@@";
                // The length counts characters, not bytes. Rec("aa","0","B") is 20 characters, and
                // Rec("가나","0","Y") is also 20 characters but 24 UTF-8 bytes. The frame is
                // therefore "&40*" plus 40 characters, and the client must count characters to
                // split it correctly.
                string Frame(string records) => "&" + records.Length + "*" + records;
                string f = Frame(Rec("aa", "0", "B") + Rec("가나", "0", "Y"));
                byte[] two = Encoding.UTF8.GetBytes(f + f); // two frames in one write, cut inside the second's 가
                // The byte count runs to the second frame's 가, plus one more byte, so the cut
                // lands inside that three-byte character. The client must hold the partial
                // character until the rest arrives.
                int cut = Encoding.UTF8.GetByteCount(f + f.Substring(0, f.IndexOf('가'))) + 1;
                g.Send(two[..cut]);
                Run(0.3);
                g.Send(two[cut..]);
                Until(() => Engine.FindPath("enemy02") != null, 5, "two enemies");
                Assert.Equal(("aa", "가나"), (Find("enemy01/NAME").GetComponent<TextMesh>().text, Find("enemy02/NAME").GetComponent<TextMesh>().text));

                // Type "100" marks a leaving player; both enemies must go.
                g.Send(Encoding.UTF8.GetBytes(Frame(Rec("aa", "100", "B") + Rec("가나", "100", "Y"))));
                Until(() => Engine.FindPath("enemy01") == null && Engine.FindPath("enemy02") == null, 5, "both leavers gone");

                // cc joins, leaves, and then sends "0" twice. The repeated join must not add a
                // second entry, so enemy_list ends as exactly "cc".
                foreach (string type in new[] { "0", "100", "0", "0" })
                {
                    g.Send(Encoding.UTF8.GetBytes(Frame(Rec("cc", type, "R"))));
                    Run(0.3);
                }
                Until(() => Engine.FindPath("enemy01") != null, 5, "rejoined");
                Run(0.3);
                Assert.Equal(new[] { "cc" }, Tcp.enemy_list);

                // After the reset the client reconnects to the same listener. Two frames in a
                // single write must both be applied before a third enemy object exists.
                Reset(g);
                g = Accept(game);
                g.Send(Encoding.UTF8.GetBytes(Frame(Rec("dd", "0", "G") + Rec("ee", "0", "Y")) + Frame(Rec("dd", "0", "G") + Rec("ee", "0", "Y"))));
                Until(() => Engine.FindPath("enemy03") != null, 5, "after the reconnect");

                Reset(m);
                m = Accept(map);
                // Map replies use "@", the text length, "#" and then the text.
                string Reply(string text) => "@" + text.Length + "#" + text;
                for (int i = 0; i < 6; i++) // the server stays at distance 0 past the move's 1 s wait
                {
                    // Six replies 0.3 s apart cover 1.8 s, longer than the move's 1 s wait. The
                    // next reply with -1 must still land the player in dark with the controls
                    // back.
                    m.Send(Encoding.UTF8.GetBytes(Reply("1/0/t/0/1.5/0/0")));
                    Run(0.3);
                }
                m.Send(Encoding.UTF8.GetBytes(Reply("1/-1/f/0/1.5/0/0")));
                Until(() => Me.room_name == "dark" && !Map.joy_stick_sc.is_map_move, 3, "controls after the move");

                // The body is 36 characters, so the reply is "@36#" plus the body, and the 8-byte
                // cut falls inside the body. The per-map winners give cc and ee two maps each and
                // dd one, a tie, and the winner becomes "Nothingness".
                string body = "0/-1/f/1//1:cc@2:dd@3:ee@4:ee@5:cc/4";
                byte[] reply = Encoding.UTF8.GetBytes(Reply(body));
                m.Send(reply[..8]);
                Run(0.3);
                m.Send(reply[8..]);
                Until(() => Map.is_winner_select, 5, "result");
                Assert.Equal("Nothingness", Map.winner_name);
                g.Close();
                m.Close();
            });
        }
        finally
        {
            // The listeners stop even after a failure, so the fixed ports are free for other
            // tests.
            game.Stop();
            map.Stop();
        }
    }

    [Fact]
    public void Without_replies_the_warning_then_the_failure_text_then_login()
    {
        // With no server answering, the warning appears within 9 s, then the failure text within
        // 16 s, then Login within 10 s.
        Offline(() =>
        {
            Until(() => Active("Main Camera/Canvas/receive_warning"), 9);
            Assert.Equal("재접속 시도중", Text("Main Camera/Canvas/receive_warning/Text"));
            Until(() => Text("Main Camera/Canvas/receive_warning/Text") == "재접속 실패 \n 다시 접속 하세요.", 16);
            Until(() => Engine.SceneName == "Login", 10);
        });
    }

    [Fact]
    public void Joystick_jump_attack_steps_and_exit()
    {
        GuestToLobby();
        // startGame is opened directly, so no match has started and exit leads straight back to
        // the lobby.
        Engine.OpenScene("startGame");
        Until(() => Tcp.is_my_color_set, what: "own colour"); // the first game reply puts the player at its place
        const string joy = "Main Camera/Canvas/joystick_bg/joystick";
        float x = Find("stickman").transform.position.x;
        Do($"drag {joy} 100 150");
        Assert.Equal(new Vector3(100, 150, 0), Find(joy + "/stick").transform.position);
        // The stick's centre is 150,150 and its radius is 100. A drag to -200 lies 350 to the
        // left, so the stick is clamped to 150-100 = 50.
        Do($"drag {joy} -200 150");
        Assert.Equal(new Vector3(50, 150, 0), Find(joy + "/stick").transform.position);
        Run(0.5);
        Assert.Equal("run_left", Me.type);
        // Running left moves the player 1 to 2 units in 0.5 s. With weapon_number 1 the same time
        // gives only 0.7 to 1.3, which is slower.
        Assert.InRange(x - Find("stickman").transform.position.x, 1.0f, 2.0f);
        Assert.True(Sounds.step.isPlaying);
        Me.weapon_number = 1;
        x = Find("stickman").transform.position.x;
        Run(0.5);
        Assert.InRange(x - Find("stickman").transform.position.x, 0.7f, 1.3f);
        Me.weapon_number = 0;
        Do($"drop {joy}");
        Run(0.1);
        // Dropping the stick returns it to the centre, sets the player idle and stops the step
        // sound.
        Assert.Equal(("idle", false, new Vector3(150, 150, 0)), (Me.type, Sounds.step.isPlaying, Find(joy + "/stick").transform.position));
        Do($"drag {joy} 300 150");
        Run(0.2);
        Assert.Equal("run_right", Me.type);
        // The first line of "show stickman" names the running animation.
        Assert.Contains(" anim[run", Do("show stickman").Split('\n')[0]);
        Do($"drop {joy}");

        // Jump sets isjump with an upward velocity; touching the waiting map's ground clears it.
        Do($"click {joy} Jump");
        Run(0.1);
        Assert.True(Me.isjump && Find("stickman").GetComponent<Rigidbody2D>().velocity.y > 0);
        Do("touch stickman map/waiting_map/ground");
        Assert.False(Me.isjump);
        Do($"click {joy} Att");
        Assert.True(Me.isatt);
        // The attack flag clears within 0.6 s.
        Run(0.6);
        Assert.False(Me.isatt);

        Do($"click {joy} exit_btn");
        Until(() => Engine.SceneName == "lobby");
    }

    [Fact]
    public void Exit_after_the_start_warns_and_quits_on_ok()
    {
        var (_, bot) = Queue();
        using (bot)
        {
            // Once the game has started, exit shows a warning instead of leaving at once.
            Until(() => Map.is_game_start, what: "start");
            const string joy = "Main Camera/Canvas/joystick_bg/joystick";
            Do($"click {joy} exit_btn");
            Assert.True(Active("Main Camera/Canvas/exit_warning"));
            Do($"click {joy} exit_no");
            Assert.False(Active("Main Camera/Canvas/exit_warning"));
            Do($"click {joy} exit_btn");
            var printed = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured so any exception printed while quitting shows up in the
            // last assert.
            Console.SetOut(printed);
            try
            {
                // The click is posted and a frame is run, so the quit path executes inside an
                // engine frame, as it would in the game.
                Engine.Post(() => Do($"click {joy} exit_ok"));
                Engine.Frame(0.1f);
            }
            finally { Console.SetOut(console); }
            Assert.True(Engine.QuitRequested);
            Assert.DoesNotContain("Exception", printed.ToString());
        }
    }

    [Fact]
    public void Countdown_then_each_map_and_reinsert_into_the_current_map()
    {
        var (nick, bot) = Queue();
        using (bot)
        {
            Assert.True(Sounds.wait_bgm.isPlaying);
            Until(() => Map.title.text == "ARE YOU READY?" && Map.title.enabled, what: "ready");
            // The player is immortal during the countdown and loses that once the dark room
            // begins.
            Assert.True(Me.immortal);
            Until(() => Sounds.count_ready_sound.isPlaying);
            Until(() => Map.title.text == "3");
            Until(() => Sounds.count_beep_sound.isPlaying);
            UntilRoom("dark");
            Assert.Equal((Vector3.zero, true, false, false), (Find("Main Camera").transform.position, Active("map/dark_map"), Active("map/waiting_map"), Map.title.enabled));
            Assert.False(Me.immortal);
            Assert.True(Sounds.gamming_bgm.isPlaying);
            // After 1.2 s the player has moved to its place in dark, between x 1 and 3, and the
            // waiting music has been turned down.
            Run(1.2);
            Assert.InRange(Find("stickman").transform.position.x, 1f, 3f);
            Assert.True(Sounds.wait_bgm.volume < 1f);

            // Setting the bot's hp to 0 ends the dark round; the next room is obstacle, with the
            // camera at 18,0,0.
            bot.Hp = 0;
            UntilRoom("obstacle");
            Assert.Equal((new Vector3(18, 0, 0), true), (Find("Main Camera").transform.position, Active("map/obstacle_map")));

            Engine.OpenScene("startGame");
            // Reopening with is_ingame set puts the player back into the current room at -18,17,1.
            // That room is obstacle or shake, since the round may have moved on, and is_ingame
            // clears within 5 s.
            g_data.is_ingame = true;
            Until(() => Me.room_name == "obstacle" || Me.room_name == "shake", what: "re-insert");
            Assert.Equal(new Vector3(-18, 17, 1), Find("stickman").transform.position);
            Assert.False(Map.title.enabled);
            Until(() => !g_data.is_ingame, 5);
        }
    }

    [Fact]
    public void Result_reaches_the_player_the_server_and_the_lobby()
    {
        var (nick, bot) = Queue(google: true);
        using (bot)
        {
            // The bot keeps 0 hp, so the player wins all five maps and map_vs_winner lists the
            // nick for maps 1 to 5.
            bot.Hp = 0;
            Until(() => Find("Main Camera/Canvas/winner_tag").GetComponent<Text>().text == "WINNER IS " + nick, 60, "winner tag");
            Assert.Equal($"1:{nick}@2:{nick}@3:{nick}@4:{nick}@5:{nick}", Map.map_vs_winner);
            Until(() => Engine.SceneName == "lobby", 10);
        }
        // A ranked win takes the rating from 1000 to 1003 and counts one win.
        Assert.Equal(("1003", "1", "0"), (g_data.rating, g_data.win, g_data.lose));
        int played = (int)float.Parse(g_data.playtime);
        Assert.InRange(played, 15, 80);
        // Gold comes to about 2 per second played, within 2 either way.
        Assert.InRange(int.Parse(g_data.gold), 2 * played - 2, 2 * played + 2);
        Until(() => Text("Canvas/default_ui/rating_text") == "1003");
        Assert.Equal("1", PlayerPrefs.GetString("win"));
        // The server's account, its single result record and rank_detail.php all reflect the same
        // win.
        Until(() => Account(nick).rating == 1003, 5);
        Assert.Equal(1, Account(nick).win);
        Assert.Single(Server.Data.results, r => r.nick == nick && r.map_vs_winner.StartsWith("1:" + nick));
        Assert.Contains($"#{nick}#0#1003#1:{nick}@", Post("rank_detail.php", ("nick", nick), ("myid", "true")));
    }

    [Fact]
    public void Result_arithmetic_ranked_win_with_level_up_and_friend_match_loss()
    {
        Offline(() =>
        {
            (g_data.lv, g_data.exp, g_data.gold, g_data.rating, g_data.win, g_data.lose, g_data.playtime) = ("1", "95", "10", "1000", "0", "0", "5");
            // Setting the winner by hand skips a real match. A playtime gain of 50 would give
            // rating 1003, gold 10+100 = 110 and exp 95+10 = 105, which rolls over to level 2 with
            // exp 5.
            Tcp.all_game_time = 50;
            (Map.winner_name, Map.is_winner_select) = (g_data.nick, true);
            Until(() => Engine.SceneName == "loading", 12);
            int t = (int)Math.Round(float.Parse(g_data.playtime) - 5);
            Assert.Equal(("1003", "1", "0", 10 + 2 * t), (g_data.rating, g_data.win, g_data.lose, int.Parse(g_data.gold)));
            Assert.Equal(("2", (95 + t / 5 - 100).ToString()), (g_data.lv, g_data.exp));

            (g_data.gold, g_data.exp, g_data.lv) = ("10", "0", "1");
            int before = int.Parse(g_data.playtime);
            // A friend match loss leaves rating, win and lose unchanged. It gives 1 gold per
            // second and exp of a tenth of the seconds, and it clears friend_game_ing.
            g_data.friend_game_ing = true;
            Engine.OpenScene("startGame");
            Run(0.2);
            Tcp.all_game_time = 50;
            (Map.winner_name, Map.is_winner_select) = ("someone", true);
            Until(() => Engine.SceneName == "loading", 12);
            t = int.Parse(g_data.playtime) - before;
            Assert.Equal(("1003", "1", "0", 10 + t, (t / 10).ToString()), (g_data.rating, g_data.win, g_data.lose, int.Parse(g_data.gold), g_data.exp));
            Assert.False(g_data.friend_game_ing);
        });
    }

    [Fact]
    public void Falls_lift_in_the_waiting_room_cost_hp_in_obstacle_and_shake_and_nothing_elsewhere()
    {
        Offline(() =>
        {
            Tcp.my_color_str = "B";
            // In the waiting room a fall lifts colour B back up without costing hp. A fall at x
            // -25 puts it at -18,9, and a fall at -15 puts it at -22,9.
            Do("move stickman -25 -11");
            Run(0.1);
            Assert.Equal(new Vector2(-18, 9), (Vector2)Find("stickman").transform.position);
            Do("move stickman -15 -11");
            Run(0.1);
            Assert.Equal(new Vector2(-22, 9), (Vector2)Find("stickman").transform.position);
            Assert.Equal(10, Me.hp);

            Me.room_name = "shake";
            // A fall in shake sets hp to 0 and places the player at -18,18,1.
            Do("move stickman 40 -11");
            Run(0.1);
            Assert.Equal((0, new Vector3(-18, 18, 1)), (Me.hp, Find("stickman").transform.position));

            (Me.room_name, Me.hp) = ("dark", 10);
            // In dark a fall does nothing: hp stays 10 and y stays -11.
            Do("move stickman 2 -11");
            Run(0.1);
            Assert.Equal((10, -11f), (Me.hp, Find("stickman").transform.position.y));
        });
    }
}
