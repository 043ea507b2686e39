// Stand-in for the game's socket servers: chat (lobby lines, presence, friend rooms, the ranked queue),
// game (player states, 4748) and map (the match's maps and timing, 4749).
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GameServer;

/// <summary>One connection: reads as the client writes, and writes one message at a time with a gap,
/// because the client reads one message a receive (the gap is shorter than the client's frames of 20 ms on the
/// game and map servers, so their replies never queue up).</summary>
public class Peer
{
    readonly Socket socket;
    readonly Queue<string> outbox = new();
    readonly Decoder decoder = Encoding.UTF8.GetDecoder();
    readonly int gap;
    public string Nick;
    public bool Closed;

    public Peer(Socket socket, int gap)
    {
        this.socket = socket;
        this.gap = gap;
        new Thread(Writer) { IsBackground = true }.Start();
    }

    public void Send(string message) { lock (outbox) { outbox.Enqueue(message); Monitor.Pulse(outbox); } }

    void Writer()
    {
        while (!Closed)
        {
            string message;
            lock (outbox)
            {
                while (outbox.Count == 0 && !Closed) Monitor.Wait(outbox, 500);
                if (Closed) return;
                message = outbox.Dequeue();
            }
            try { socket.Send(Encoding.UTF8.GetBytes(message)); }
            catch { Close(); return; }
            Thread.Sleep(gap);
        }
    }

    /// <summary>The next text read, or null when the connection ends.</summary>
    public string Read()
    {
        var buffer = new byte[2048];
        try
        {
            int n = socket.Receive(buffer);
            if (n <= 0) { Close(); return null; }
            var chars = new char[n];
            int count = decoder.GetChars(buffer, 0, n, chars, 0);
            return new string(chars, 0, count);
        }
        catch { Close(); return null; }
    }

    string frames = "";

    /// <summary>The next whole frames "!LEN@BODY" (LEN counts characters), or null when the connection ends.</summary>
    public List<string> ReadFrames()
    {
        while (true)
        {
            string text = Read();
            if (text == null) return null;
            frames += text;
            List<string> bodies = Frames.Split(ref frames);
            if (bodies.Count > 0) return bodies;
        }
    }

    public void Close()
    {
        Closed = true;
        lock (outbox) Monitor.PulseAll(outbox);
        try { socket.Close(); } catch { }
    }

    public static void Listen(int port, int gap, Action<Peer> serve)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                Socket s = listener.AcceptSocket();
                s.NoDelay = true;
                new Thread(() => serve(new Peer(s, gap))) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }
}

/// <summary>A match: its players in order of arrival, their game and map states, and the maps' progress.</summary>
public class Match
{
    public readonly List<string> Players = new();
    public int Size;
    public bool Started, Finished;
    public readonly Dictionary<string, string> State = new();
    public readonly HashSet<string> Left = new();
    public readonly Dictionary<string, HashSet<string>> LeftSeenBy = new();
    public readonly HashSet<string> OnMap = new();
    public readonly Dictionary<string, (string room, int hp)> Hp = new();
    public int Map, Distance = -1, Counter;
    public bool Running;
    public string Extra = "", Winner = "0", Vs = "0";
    public readonly List<string> MapWinners = new();
    public readonly SortedSet<int> Broken = new();
    public string Areas = "";
    public float RifleX;
}

public class Matches
{
    readonly List<Match> list = new();
    readonly int roomSize;
    public Matches(int roomSize) { this.roomSize = roomSize; }

    /// <summary>The players of a started room or a full queue are the next match.</summary>
    public void Pending(IEnumerable<string> nicks)
    {
        lock (list)
        {
            var names = nicks.ToList();
            foreach (Match m in list.Where(m => !m.Started)) m.Players.RemoveAll(names.Contains);
            list.RemoveAll(m => !m.Started && m.Players.Count == 0 && m.Size > 0);
            var match = new Match { Size = names.Count };
            match.Players.AddRange(names);
            list.Add(match);
        }
    }

    /// <summary>The match of this nick; with none pending, the first players to connect (the room's size) make one.</summary>
    public Match For(string nick)
    {
        lock (list)
        {
            Match m = list.FirstOrDefault(x => !x.Finished && x.Players.Contains(nick));
            if (m != null) return m;
            m = list.FirstOrDefault(x => !x.Started && !x.Finished && x.Players.Count < x.Size);
            if (m == null) list.Add(m = new Match { Size = roomSize });
            m.Players.Add(nick);
            return m;
        }
    }

    public bool InUnfinishedMatch(string nick)
    {
        lock (list) return list.Any(m => m.Started && !m.Finished && m.Players.Contains(nick));
    }

    public bool Waiting(string nick)
    {
        lock (list) return list.Any(m => !m.Finished && m.Players.Contains(nick));
    }
}

public class Chat
{
    class Room { public int Number; public string Owner; public List<string> Members = new(); }

    readonly List<Peer> peers = new();
    /// <summary>When each nick was last announced ("!nick").</summary>
    public readonly Dictionary<string, DateTime> Seen = new();
    readonly List<Room> rooms = new();
    readonly List<string> queue = new();
    readonly Matches matches;
    readonly int roomSize;
    int nextRoom = 1;

    public Chat(Matches matches, int roomSize) { this.matches = matches; this.roomSize = roomSize; }

    public void Serve(Peer peer)
    {
        lock (peers) peers.Add(peer);
        string text;
        while ((text = peer.Read()) != null)
            lock (peers)
                foreach (string message in Split(text)) Handle(peer, message);
        lock (peers) peers.Remove(peer);
    }

    const string NickChars = "[0-9a-zA-Z가-힣]+";
    static readonly System.Text.RegularExpressions.Regex Whole = new(
        $@"^(!{NickChars}|#{NickChars}(_{NickChars})*|&{NickChars}|\^{NickChars}/{NickChars}/\d*|\*(ok|no|out)/{NickChars}/\d*|\({NickChars}|\)/(in|out)/{NickChars})");

    /// <summary>The client writes one message at a time, but two close writes can arrive in one read: a message
    /// of a fixed form (nicks hold only 0-9 a-z A-Z 가-힣) ends where its form ends; free text runs to the end.</summary>
    static IEnumerable<string> Split(string text)
    {
        while (text.Length > 0)
        {
            var m = Whole.Match(text);
            string message = m.Success ? m.Value : text;
            yield return message;
            text = text.Substring(message.Length);
        }
    }

    void To(string nick, string message)
    {
        foreach (Peer p in peers.Where(p => p.Nick == nick && !p.Closed)) p.Send(message);
    }

    void Handle(Peer peer, string text)
    {
        if (text.Length == 0) return;
        string[] part = text.Substring(1).Split('/');
        switch (text[0])
        {
            case '!':
                peer.Nick = text.Substring(1);
                Seen[peer.Nick] = DateTime.UtcNow;
                return;
            case '#':
                peer.Send("#" + string.Concat(text.Substring(1).Split('_').Select(n => n + "_" + Presence(n) + "@")));
                return;
            case '&':
            {
                var room = new Room { Number = nextRoom++, Owner = part[0], Members = { part[0] } };
                rooms.RemoveAll(r => r.Owner == part[0]);
                rooms.Add(room);
                peer.Send("&" + room.Number);
                return;
            }
            case '^':
                To(part[1], $"^be_invite/{part[0]}/{part[2]}");
                To(part[0], $"^invite/{part[1]}/{part[2]}");
                return;
            case '*':
            {
                Room room = rooms.FirstOrDefault(r => r.Number.ToString() == part[2]);
                if (room == null) return;
                if (part[0] == "ok")
                {
                    foreach (string m in room.Members) To(m, "*ok/" + part[1]);
                    To(part[1], "*id/" + string.Concat(room.Members.Select(m => m + "_")));
                    room.Members.Add(part[1]);
                }
                else if (part[0] == "no") To(room.Owner, "*no/" + part[1]);
                else if (part[0] == "out")
                {
                    room.Members.Remove(part[1]);
                    if (room.Members.Count == 0) rooms.Remove(room);
                }
                return;
            }
            case '$':
            {
                Room room = rooms.FirstOrDefault(r => r.Members.Contains(part[0]));
                if (room != null)
                    foreach (string m in room.Members.Where(m => m != part[0])) To(m, text);
                return;
            }
            case '(':
            {
                Room room = rooms.FirstOrDefault(r => r.Members.Contains(text.Substring(1)));
                if (room == null) return;
                matches.Pending(room.Members);
                foreach (string m in room.Members) To(m, "(");
                rooms.Remove(room);
                return;
            }
            case ')':
                if (part[1] == "in")
                {
                    if (matches.Waiting(part[2])) return;
                    if (!queue.Contains(part[2])) queue.Add(part[2]);
                    if (queue.Count >= roomSize)
                    {
                        var full = queue.Take(roomSize).ToList();
                        queue.RemoveRange(0, roomSize);
                        matches.Pending(full);
                        foreach (string m in full) To(m, ")0");
                    }
                    else foreach (string m in queue) To(m, ")" + (roomSize - queue.Count));
                }
                else if (part[1] == "out") queue.Remove(part[2]);
                return;
            default:
                foreach (Peer p in peers.Where(p => p != peer && p.Nick != null && !p.Closed)) p.Send(text);
                return;
        }
    }

    /// <summary>0 never seen, 1 seen N ms ago, 2 in a match.</summary>
    string Presence(string nick)
    {
        if (matches.InUnfinishedMatch(nick)) return "2";
        return Seen.TryGetValue(nick, out DateTime t) ? "1_" + (long)(DateTime.UtcNow - t).TotalMilliseconds : "0";
    }
}

/// <summary>Frames "!LEN@BODY": LEN counts characters.</summary>
public static class Frames
{
    public static List<string> Split(ref string buffer)
    {
        var bodies = new List<string>();
        while (true)
        {
            int start = buffer.IndexOf('!');
            if (start < 0) { buffer = ""; break; }
            int at = buffer.IndexOf('@', start);
            if (at < 0 || !int.TryParse(buffer.AsSpan(start + 1, at - start - 1), out int len)) break;
            if (buffer.Length < at + 1 + len) break;
            bodies.Add(buffer.Substring(at + 1, len));
            buffer = buffer.Substring(at + 1 + len);
        }
        return bodies;
    }
}

public class Game
{
    static readonly string[] colours = { "R", "G", "B", "Y" };
    readonly Matches matches;
    public Game(Matches matches) { this.matches = matches; }

    public void Serve(Peer peer)
    {
        Match match = null;
        List<string> bodies;
        while ((bodies = peer.ReadFrames()) != null)
        {
            string body = bodies[^1];
            string nick = body.Split('/')[0];
            if (match == null) { peer.Nick = nick; match = matches.For(nick); }
            string reply;
            lock (match)
            {
                match.Left.Remove(nick);
                match.State[nick] = body.Substring(0, body.LastIndexOf('/'));
                var sb = new StringBuilder();
                foreach (string p in match.Players)
                {
                    if (match.Left.Contains(p))
                    {
                        var seenBy = match.LeftSeenBy[p];
                        if (!seenBy.Add(nick)) continue;
                        sb.Append(p).Append("/100/f/f/0/999,999,999/").Append(Colour(match, p)).Append("@@");
                    }
                    else if (match.State.TryGetValue(p, out string s)) sb.Append(s).Append('/').Append(Colour(match, p)).Append("@@");
                }
                reply = "&" + sb.Length + "*" + sb;
            }
            peer.Send(reply);
        }
        if (match != null)
            lock (match)
            {
                match.Left.Add(peer.Nick);
                match.LeftSeenBy[peer.Nick] = new HashSet<string>();
                match.State.Remove(peer.Nick);
            }
    }

    /// <summary>R, G, B, Y by arrival.</summary>
    static string Colour(Match m, string nick) => colours[Math.Max(0, m.Players.IndexOf(nick)) % 4];
}

public class Map
{
    readonly Matches matches;
    readonly double tick;
    readonly int mapTicks;
    public Map(Matches matches, double tick, int mapTicks) { this.matches = matches; this.tick = tick; this.mapTicks = mapTicks; }

    public void Serve(Peer peer)
    {
        Match match = null;
        List<string> bodies;
        while ((bodies = peer.ReadFrames()) != null)
        {
            foreach (string body in bodies)
            {
                string[] f = body.Split('/');
                if (match == null)
                {
                    peer.Nick = f[0];
                    match = matches.For(f[0]);
                    lock (match)
                    {
                        match.OnMap.Add(f[0]);
                        if (!match.Started && match.OnMap.Count >= match.Size) { match.Started = true; Start(match); }
                    }
                }
                lock (match)
                {
                    if (f.Length > 2 && f[1] != "99" && int.TryParse(f[2], out int hp)) match.Hp[f[0]] = (f[1], hp);
                    if (f.Length > 3 && f[1] == "3" && match.Map == 3 && match.Running)
                        foreach (string b in f[3].Split('_', StringSplitOptions.RemoveEmptyEntries))
                            if (int.TryParse(b, out int n)) match.Broken.Add(n);
                }
            }
            string reply;
            lock (match)
                reply = match.Started
                    ? $"{match.Map}/{match.Distance}/{(match.Distance == 0 ? "t" : "f")}/{match.Winner}/{match.Extra}/{match.Vs}/{(match.Finished ? match.Players.Count : 0)}"
                    : "0/-1/f/0//0/0";
            peer.Send("@" + reply.Length + "#" + reply);
        }
        if (match != null) lock (match) match.OnMap.Remove(peer.Nick);
    }

    void Start(Match m)
    {
        new Thread(() =>
        {
            var rng = new System.Random();
            for (int map = 1; map <= 5; map++)
            {
                lock (m) { m.Map = map; m.Running = false; m.Extra = ""; m.Broken.Clear(); m.Hp.Clear(); }
                for (int d = 6; d >= 0; d--) { lock (m) m.Distance = d; Sleep(); }
                lock (m)
                {
                    m.Distance = -1; m.Running = true; m.Counter = 0;
                    m.RifleX = (float)Math.Round(rng.NextDouble() * 12 - 6, 1);
                    m.Areas = string.Join("_", new[] { "1", "2", "3" }.Where(_ => rng.Next(3) > 0).DefaultIfEmpty("2"));
                }
                while (true)
                {
                    lock (m)
                    {
                        m.Extra = Extra(m, map);
                        var alive = m.Players.Where(p => !Dead(m, p, map)).ToList();
                        if ((m.Counter >= 3 && alive.Count <= 1) || m.Counter >= mapTicks)
                        {
                            var pool = alive.Count > 0 ? alive : m.Players;
                            m.MapWinners.Add(pool.OrderByDescending(p => Hp(m, p, map)).ThenBy(m.Players.IndexOf).First());
                            break;
                        }
                    }
                    Sleep();
                    lock (m) m.Counter++;
                }
            }
            lock (m)
            {
                m.Extra = "";
                m.Winner = m.Players.OrderByDescending(p => m.MapWinners.Count(w => w == p)).ThenBy(m.Players.IndexOf).First();
                m.Vs = string.Join("@", m.MapWinners.Select((w, i) => (i + 1) + ":" + w));
                m.Finished = true;
            }
        }) { IsBackground = true }.Start();
    }

    void Sleep() => Thread.Sleep(TimeSpan.FromSeconds(tick));

    static int Hp(Match m, string p, int map) =>
        m.Hp.TryGetValue(p, out var h) && h.room == map.ToString() ? h.hp : (m.OnMap.Contains(p) ? 10 : 0);

    static bool Dead(Match m, string p, int map) => Hp(m, p, map) <= 0;

    /// <summary>The map's extra field: rifle x; mace swings; grenade areas, count and broken boxes; counts.</summary>
    static string Extra(Match m, int map) => map switch
    {
        1 => m.RifleX.ToString(CultureInfo.InvariantCulture),
        2 => m.Counter % 3 == 0 ? "0%" + (m.Counter % 6 == 0 ? "true" : "false") : "1%",
        3 => m.Areas + "%" + m.Counter + "%" + string.Concat(m.Broken.Select(b => b + "_")),
        _ => m.Counter.ToString(),
    };
}
