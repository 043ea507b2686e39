// Stand-in for the game's web API (the .php addresses the client calls): each reply computed from the
// request and the data, in the format the client parses.
using System.Globalization;
using System.Net;
using System.Text;

namespace GameServer;

public class Web
{
    readonly Data data;
    readonly Matches matches;

    /// <summary>Item prices by item number, as g_store lists them.</summary>
    static readonly Dictionary<string, int> prices = new()
    {
        ["1"] = 1000, ["0"] = 3000, ["3"] = 5000, ["4"] = 10000,
        ["5"] = 1000, ["6"] = 3000, ["7"] = 5000, ["8"] = 10000,
        ["9"] = 1000, ["10"] = 3000, ["11"] = 5000, ["12"] = 7000,
    };

    public Web(Data data, Matches matches) { this.data = data; this.matches = matches; }

    public void Listen(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Reply(ctx));
            }
        }) { IsBackground = true }.Start();
    }

    void Reply(HttpListenerContext ctx)
    {
        string body;
        try
        {
            var form = ReadForm(ctx.Request);
            string page = ctx.Request.Url.AbsolutePath.Trim('/');
            lock (data) body = Answer(page, form);
        }
        catch (Exception e) { body = "fail"; Console.WriteLine(e); }
        byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
        ctx.Response.StatusCode = body == null ? 404 : 200;
        ctx.Response.ContentType = "text/plain; charset=utf-8";
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }

    static Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        var form = new Dictionary<string, string>();
        string text = request.HasEntityBody ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd() : "";
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
        }
        return form;
    }

    public string Answer(string page, Dictionary<string, string> f)
    {
        string F(string key) => f.TryGetValue(key, out string v) ? v : "";
        switch (page)
        {
            case "sign_up.php":
                if (data.ByNick(F("nick")) != null) return "overlap";
                if (data.ById(F("id")) != null || F("id") == "") return "fail";
                data.accounts.Add(new Account { nick = F("nick"), id = F("id"), pw = F("pw") });
                return Saved(F("id") + "/1000");

            case "login.php":
            {
                Account a = data.ById(F("id"));
                if (a == null || a.pw != F("pw")) return "no_data";
                return string.Join("/", a.nick, a.gold, a.exp, a.lv, a.hat, a.glasses, a.shoes, a.all_item, a.rating,
                    (int)a.playtime, a.win, a.lose, InGame(a.nick), FriendList(a.nick));
            }

            case "guest_to_google.php":
            {
                Account a = data.ByNick(F("nick"));
                if (a == null || a.id != "") return "no_data";
                if (data.ById(F("id")) != null || F("id") == "") return "fail";
                a.id = F("id");
                a.pw = F("pw");
                a.gold = Int(F("gold"), a.gold);
                a.exp = Int(F("exp"), a.exp);
                a.lv = Int(F("lv"), a.lv);
                a.hat = F("now_hat");
                a.glasses = F("now_glasses");
                a.shoes = F("now_shoes");
                a.all_item = F("all_item");
                a.rating = Int(F("rating"), a.rating);
                a.playtime = Double(F("playtime"), a.playtime);
                a.win = Int(F("win"), a.win);
                a.lose = Int(F("lose"), a.lose);
                return Saved("sucess");
            }

            case "guest_overlap.php":
                if (data.ByNick(F("nick")) != null) return "overlap";
                data.accounts.Add(new Account { nick = F("nick") });
                return Saved("good");

            case "guest_ingame.php":
                return data.ByNick(F("nick")) == null ? "no_data" : InGame(F("nick")) + "/" + FriendList(F("nick"));

            case "log_out.php":
            {
                Account a = data.ByNick(F("nick"));
                if (a == null) return "fail";
                data.accounts.Remove(a);
                data.friends.RemoveAll(x => x.Contains(a.nick));
                data.requests.RemoveAll(x => x.Contains(a.nick));
                return Saved("ok");
            }

            case "friend_list.php":
                return FriendList(F("id"));

            case "friend_find.php":
                return data.ByNick(F("id")) != null ? "ok" : "no";

            case "friend_request.php":
            {
                string from = F("request_id"), to = F("be_request_id");
                if (data.requests.Any(r => r[0] == from && r[1] == to)) return "duple";
                if (from == to || data.ByNick(from) == null || data.ByNick(to) == null || data.Friends(from, to)) return "fail";
                data.requests.Add(new[] { from, to });
                return Saved("ok");
            }

            case "friend_request_ck.php":
                return string.Concat(data.requests.Where(r => r[0] == F("id")).Select(r => r[1] + "@"));

            case "friend_be_request.php":
                return string.Concat(data.requests.Where(r => r[1] == F("id")).Select(r => r[0] + "@"));

            case "friend_request_delete.php":
                return data.requests.RemoveAll(r => r[0] == F("id") && r[1] == F("friend")) > 0 ? Saved("ok") : "fail";

            case "frined_request_ok.php":
                if (data.requests.RemoveAll(r => r[0] == F("friend") && r[1] == F("id")) == 0) return "fail";
                data.requests.RemoveAll(r => r[0] == F("id") && r[1] == F("friend"));
                if (!data.Friends(F("id"), F("friend"))) data.friends.Add(new[] { F("friend"), F("id") });
                return Saved("ok");

            case "friend_request_no.php":
                return data.requests.RemoveAll(r => r[0] == F("friend") && r[1] == F("id")) > 0 ? Saved("ok") : "fail";

            case "friend_delete.php":
                return data.friends.RemoveAll(x => (x[0] == F("id") && x[1] == F("friend")) || (x[1] == F("id") && x[0] == F("friend"))) > 0
                    ? Saved("ok") : "fail";

            case "service_ask_us.php":
                data.inquiries.Add(new Inquiry
                {
                    number = data.inquiries.Select(i => i.number).DefaultIfEmpty(0).Max() + 1,
                    nick = F("id"), type = F("type"), content = F("content"),
                });
                return Saved("ok");

            case "service_ex.php":
            {
                var mine = data.inquiries.Where(i => i.nick == F("id")).ToList();
                if (mine.Count == 0) return "0";
                return string.Concat(mine.Select(i => $"{i.number}_{i.nick}_{i.type}_{i.content}_{(i.answered ? 1 : 0)}_{i.answer}@"));
            }

            case "notice.php":
                return "0_서버 상태_" + (data.status == "off" ? "off." + data.off_time : "on.") + "@"
                    + string.Concat(data.notices.Select(n => $"{n.number}_{n.title}_{n.content}@"));

            case "rank.php":
                return "{" + string.Join(",", data.accounts.OrderByDescending(a => a.rating).Select(a => $"\"{a.nick}\":{a.rating}")) + "}";

            case "rank_detail.php":
            {
                Account a = data.ByNick(F("nick"));
                if (a == null) return "no_data";
                string reply = $"{a.lv}/{(int)a.playtime}/{a.win}/{a.lose}";
                if (F("myid") == "true")
                    reply += "/[" + string.Join(",", data.results.Where(r => r.nick == a.nick)
                        .Select(r => $"\"{r.date}#{r.playtime}#{r.nick}#{r.win}#{r.rating}#{r.map_vs_winner}\"")) + "]";
                return reply;
            }

            case "game_result.php":
            {
                Account a = data.ByNick(F("nick"));
                if (a == null) return "fail";
                a.rating = Int(F("rating"), a.rating);
                a.gold = Int(F("gold"), a.gold);
                a.exp = Int(F("exp"), a.exp);
                a.lv = Int(F("lv"), a.lv);
                a.playtime += Double(F("playtime"), 0);
                if (F("win") == "0") a.win++;
                else if (F("win") == "1") a.lose++;
                data.results.Add(new Result
                {
                    nick = a.nick, date = F("now_time"), playtime = F("playtime"), win = F("win"),
                    rating = F("rating"), map_vs_winner = F("map_vs_winner"),
                });
                return Saved("ok");
            }

            case "store_buy_one.php":
            {
                Account a = data.ByNick(F("nick"));
                string item = F("item_name");
                if (a == null || !prices.TryGetValue(item, out int price) || a.all_item.Split(',').Contains(item)) return "fail";
                if (a.gold < price) return "impossible";
                a.gold -= price;
                a.all_item += "," + item;
                return Saved($"ok/{a.gold}/{a.all_item}");
            }
        }
        return null;
    }

    string Saved(string reply) { data.Save(); return reply; }

    string InGame(string nick) => matches.InUnfinishedMatch(nick) ? "1" : "0";

    string FriendList(string nick)
    {
        var list = data.FriendsOf(nick).Select(data.ByNick).Where(a => a != null).ToList();
        return list.Count == 0 ? "0" : string.Concat(list.Select(a => $"{a.nick}_{a.win}_{a.lose}@"));
    }

    static int Int(string s, int fallback) => int.TryParse(s, out int v) ? v : (int)Double(s, fallback);
    static double Double(string s, double fallback) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : fallback;
}
