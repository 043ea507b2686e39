// The test harness: one engine world and one server stand-in per test process; each test opens the Login
// scene with its own PlayerPrefs file and drives the scenes as a player would.
using System.Net.Sockets;
using System.Text;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public const int Http = 18088;
    static Host host;

    /// <summary>The server stand-in: two players a match, short ticks and maps.</summary>
    public static Host Server
    {
        get
        {
            if (host == null)
            {
                host = Host.Start(new[] { "--http", Http.ToString(), "--room", "2", "--tick", "0.8", "--map-ticks", "60" });
                Scenes.Setup("127.0.0.1:" + Http, null, null);
            }
            return host;
        }
    }

    static int counter;

    /// <summary>A fresh nick for each use, 4 to 10 characters.</summary>
    public static string Nick(string stem) => stem + (++counter % 1000) + DateTime.Now.ToString("ss");

    /// <summary>Clears the world and the scripts' shared state, then opens Login as a new phone.</summary>
    public static void Open(string google = null, Action<Dictionary<string, string>> prefs = null)
    {
        _ = Server;
        Engine.Reset();
        string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        PlayerPrefs.FilePath = file;
        var seed = new Dictionary<string, string>();
        prefs?.Invoke(seed);
        foreach (var kv in seed) PlayerPrefs.SetString(kv.Key, kv.Value);
        PlayerPrefs.Save();
        g_data.g_data_reset();
        (g_data.bgm, g_data.effect, g_data.screen) = ("true", "true", "true");
        g_data.friend_data = "0";
        g_data.friend_list = new List<string>();
        g_data.server_on_off = "off";
        g_data.is_ingame = false;
        g_data.friend_game_ing = false;
        g_data.friend_room_number = string.Empty;
        g_data.click_nick = null;
        g_store.now_tab_name = "hat";
        GooglePlayGames.PlayGamesPlatform.Account = google;
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        Engine.OpenScene("Login");
        Run(0.3);
    }

    public static void Run(double seconds) => Engine.Run(seconds);

    public static void Until(Func<bool> condition, double seconds = 15, string what = "condition")
    {
        bool ok = Engine.RunUntil(() => { try { return condition(); } catch (Exception e) when (e is NullReferenceException || e is Xunit.Sdk.XunitException) { return false; } }, seconds);
        if (!ok) Console.WriteLine(string.Concat(Engine.Roots.Select(r => Program.Show(r, 0))));
        Assert.True(ok, "timed out waiting for " + what);
    }

    public static GameObject Find(string path) => Engine.FindPath(path) ?? throw new Xunit.Sdk.XunitException("no object " + path);
    public static string Text(string path) => Find(path).GetComponent<Text>().text;
    public static bool Active(string path) => Find(path).activeSelf;

    /// <summary>A typed command, as the start applies it.</summary>
    public static string Do(string command)
    {
        string reply = Program.Apply(command);
        Assert.False(reply.StartsWith("error") || reply.StartsWith("no "), command + " -> " + reply);
        return reply;
    }

    /// <summary>A new guest through the nick prompt, into the lobby.</summary>
    public static string GuestToLobby(string nick = null)
    {
        nick ??= Nick("gst");
        Open();
        Until(() => g_data.server_on_off == "on", what: "notice");
        Do("click Canvas guest_login");
        Do("type Canvas/nick_insert/InputField " + nick);
        Do("click Canvas nick_ok");
        Until(() => Engine.SceneName == "lobby" && Engine.FrameCount > 0, what: "lobby");
        Run(0.5);
        return nick;
    }

    /// <summary>A Google player with an account on the server (made by sign_up), into the lobby.</summary>
    public static string GoogleToLobby(int gold = 0, string nick = null)
    {
        nick ??= Nick("ggl");
        string id = "acct-" + nick;
        Open(google: id);
        Until(() => g_data.server_on_off == "on", what: "notice");
        Do("click Canvas google_login");
        Until(() => Active("Canvas/nick_insert"), what: "nick prompt");
        Do("type Canvas/nick_insert/InputField " + nick);
        Do("click Canvas nick_ok");
        Until(() => Engine.SceneName == "lobby", what: "lobby");
        if (gold > 0)
        {
            lock (Server.Data) Server.Data.ByNick(nick).gold = gold;
            g_data.gold = gold.ToString();
        }
        Run(0.5);
        return nick;
    }

    /// <summary>A guest's match scene whose servers do not answer: the test sets the room and the counters.</summary>
    public static void Offline(Action test)
    {
        GuestToLobby();
        string ip = g_data.server_ip;
        g_data.server_ip = "127.0.0.2";
        try
        {
            Engine.OpenScene("startGame");
            Run(0.2);
            test();
        }
        finally { g_data.server_ip = ip; }
    }

    public static Account Account(string nick) { lock (Server.Data) return Server.Data.ByNick(nick); }

    public static string Post(string page, params (string, string)[] fields)
    {
        _ = Server;
        using var http = new HttpClient();
        var reply = http.PostAsync($"http://127.0.0.1:{Http}/{page}", new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)))).Result;
        return reply.Content.ReadAsStringAsync().Result;
    }
}

/// <summary>A second player: a client of the stand-in's chat, game and map servers, speaking as the scripts do.</summary>
public sealed class Bot : IDisposable
{
    public readonly string Nick;
    readonly TcpClient chat = Connect(4750);
    public readonly List<string> Heard = new();
    TcpClient game, map;
    volatile bool closed;
    public string Type = "0", Att = "f";
    public int Hp = 10;
    public string Room = "0";

    public Bot(string nick)
    {
        Nick = nick;
        new Thread(() => Listen(chat, Heard)) { IsBackground = true }.Start();
        Say("!" + nick);
        Thread.Sleep(100);
    }

    static TcpClient Connect(int port)
    {
        _ = World.Server;
        return new TcpClient("127.0.0.1", port);
    }

    public void Say(string message) { chat.GetStream().Write(Encoding.UTF8.GetBytes(message)); Thread.Sleep(80); }

    public bool HeardSomething(Func<string, bool> test) { lock (Heard) return Heard.Any(test); }

    static void Listen(TcpClient c, List<string> heard)
    {
        var buffer = new byte[2048];
        try
        {
            int n;
            while ((n = c.GetStream().Read(buffer)) > 0)
                lock (heard) heard.Add(Encoding.UTF8.GetString(buffer, 0, n));
        }
        catch { }
    }

    public readonly List<string> MapReplies = new();

    /// <summary>The map number and distance of the newest map reply.</summary>
    public (string map, string distance) MapState()
    {
        string[] f = LastMap()?.Split('#').Last().Split('/');
        return f == null || f.Length < 2 ? ("0", "-1") : (f[0], f[1]);
    }

    /// <summary>Plays a match: game frames every 0.02 s and map frames every 0.5 s, with this bot's state.</summary>
    public void Play()
    {
        game = new TcpClient("127.0.0.1", 4748);
        map = new TcpClient("127.0.0.1", 4749);
        new Thread(() => Listen(map, MapReplies)) { IsBackground = true }.Start();
        new Thread(() => { var sink = new List<string>(); Listen(game, sink); }) { IsBackground = true }.Start();
        new Thread(() =>
        {
            int seq = 0;
            try
            {
                while (!closed)
                {
                    string body = $"{Nick}/{Type}/f/{Att}/0/1,5,9/{seq++}";
                    game.GetStream().Write(Encoding.UTF8.GetBytes("!" + body.Length + "@" + body));
                    if (seq % 25 == 0)
                    {
                        string[] last = LastMap()?.Split('#').Last().Split('/');
                        if (last != null && last.Length > 1 && last[1] == "-1") Room = last[0];
                        string m = $"{Nick}/{Room}/{Hp}";
                        map.GetStream().Write(Encoding.UTF8.GetBytes("!" + m.Length + "@" + m));
                    }
                    Thread.Sleep(20);
                }
            }
            catch { }
        }) { IsBackground = true }.Start();
    }

    /// <summary>The bot's map room follows the server's map.</summary>
    public string LastMap() { lock (MapReplies) return MapReplies.LastOrDefault(); }

    public void Dispose()
    {
        closed = true;
        chat.Close();
        game?.Close();
        map?.Close();
    }
}
