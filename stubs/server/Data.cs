// Stand-in for the game's server data: accounts, friends, requests, inquiries, notices, results and the
// server status, kept in one JSON file (read at start, written after each change).
using System.Text.Json;

namespace GameServer;

public class Account
{
    public string nick { get; set; }
    /// <summary>The Google account's id; empty for a guest.</summary>
    public string id { get; set; } = "";
    public string pw { get; set; } = "";
    public int gold { get; set; }
    public int exp { get; set; }
    public int lv { get; set; } = 1;
    public string hat { get; set; } = "999";
    public string glasses { get; set; } = "999";
    public string shoes { get; set; } = "999";
    public string all_item { get; set; } = "999";
    public int rating { get; set; } = 1000;
    public double playtime { get; set; }
    public int win { get; set; }
    public int lose { get; set; }
}

public class Inquiry
{
    public int number { get; set; }
    public string nick { get; set; }
    public string type { get; set; }
    public string content { get; set; }
    public bool answered { get; set; }
    public string answer { get; set; } = "";
}

public class Notice
{
    public int number { get; set; }
    public string title { get; set; }
    public string content { get; set; }
}

public class Result
{
    public string nick { get; set; }
    public string date { get; set; }
    public string playtime { get; set; }
    public string win { get; set; }
    public string rating { get; set; }
    public string map_vs_winner { get; set; }
}

public class Data
{
    /// <summary>"on", or "off" with off_time shown on the login screen.</summary>
    public string status { get; set; } = "on";
    public string off_time { get; set; } = "";
    public List<Account> accounts { get; set; } = new();
    /// <summary>Each friendship once, as [a, b].</summary>
    public List<string[]> friends { get; set; } = new();
    /// <summary>Requests as [from, to].</summary>
    public List<string[]> requests { get; set; } = new();
    public List<Inquiry> inquiries { get; set; } = new();
    public List<Notice> notices { get; set; } = new();
    public List<Result> results { get; set; } = new();

    string path;

    public static Data Load(string path)
    {
        Data d = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) : new Data();
        d.path = path;
        return d;
    }

    public void Save()
    {
        if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
    }

    public Account ByNick(string nick) => accounts.FirstOrDefault(a => a.nick == nick);
    public Account ById(string id) => string.IsNullOrEmpty(id) ? null : accounts.FirstOrDefault(a => a.id == id);
    public bool Friends(string a, string b) => friends.Any(f => (f[0] == a && f[1] == b) || (f[0] == b && f[1] == a));
    public IEnumerable<string> FriendsOf(string nick) => friends.Where(f => f[0] == nick || f[1] == nick).Select(f => f[0] == nick ? f[1] : f[0]);
}
