// Stand-in for the game's server: listens on localhost, keeps players in memory and answers the client's form
// posts by their field m. Names are kept and sent back as the client sent them (Base64).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public sealed class GameServer : IDisposable
{
    public const int DefaultPort = 8377;

    class Player
    {
        public int Sid;
        public int Token;
        public int Score;
        public int Attempts;
        public readonly Dictionary<string, object> Fields = new();
    }

    readonly HttpListener _listener = new();
    readonly List<Player> _players = new();
    readonly Random _random = new();

    public GameServer(int port)
    {
        _listener.Prefixes.Add("http://localhost:" + port + "/");
        _listener.Start();
        Task.Run(Listen);
    }

    public static void Main(string[] args)
    {
        var port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        using var server = new GameServer(port);
        Console.WriteLine("Game server stand-in on http://localhost:" + port + "/ (Ctrl+C stops it)");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Dispose() => _listener.Close();

    async Task Listen()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
            {
                return;
            }
            using var reader = new StreamReader(context.Request.InputStream);
            var form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Answer(form.AllKeys.ToDictionary(k => k, k => form[k]))));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    Dictionary<string, object> Answer(Dictionary<string, string> form)
    {
        form.TryGetValue("m", out var method);
        if (method == "M_GET_NEWS") return News();

        var player = Find(form);
        if (player == null) return new() { ["error"] = "unknown user" };
        switch (method)
        {
            case "M_GET_BASE_USER":
            case "M_GET_EXTENDED_USER_DATA":
                var answer = new Dictionary<string, object>(player.Fields) { ["sid"] = player.Sid, ["token"] = player.Token };
                answer["top_league1"] = Ranking().Take(10).Select(User).ToArray();
                if (player.Attempts > 0) answer["tournament"] = Tournament(player);
                return answer;
            case "M_SET_BASE_USER":
            case "M_SET_EXTENDED_USER_DATA":
                foreach (var field in form.Where(f => f.Key != "m" && f.Key != "sid" && f.Key != "token"))
                {
                    player.Fields[field.Key] = field.Value;
                }
                return new() { ["sid"] = player.Sid, ["token"] = player.Token };
            case "M_SUBMIT_SCORE":
                player.Attempts++;
                player.Score = Math.Max(player.Score, int.Parse(form["score"]));
                return Tournament(player);
            default:
                return new() { ["error"] = "unknown method " + method };
        }
    }

    /// <summary>
    /// The player of sid; without a sid, the player of uid, new where the uid is unknown.
    /// </summary>
    Player Find(Dictionary<string, string> form)
    {
        int.TryParse(form.GetValueOrDefault("sid"), out var sid);
        var uid = form.GetValueOrDefault("uid") ?? string.Empty;
        if (sid != 0) return _players.Find(p => p.Sid == sid);
        if (uid.Length == 0) return null;
        var player = _players.Find(p => (string)p.Fields["uid"] == uid);
        if (player == null)
        {
            player = new Player { Sid = _players.Count + 1, Token = _random.Next(1, int.MaxValue) };
            player.Fields["uid"] = uid;
            _players.Add(player);
        }
        return player;
    }

    IEnumerable<Player> Ranking() => _players.Where(p => p.Attempts > 0).OrderByDescending(p => p.Score);

    static Dictionary<string, object> User(Player player) => new()
    {
        ["sid"] = player.Sid,
        ["name"] = player.Fields.GetValueOrDefault("name") ?? string.Empty,
        ["score"] = player.Score,
        ["ava_head"] = player.Fields.GetValueOrDefault("ava_head"),
        ["ava_tors"] = player.Fields.GetValueOrDefault("ava_tors"),
        ["ava_sex"] = player.Fields.GetValueOrDefault("ava_sex"),
    };

    Dictionary<string, object> Tournament(Player player)
    {
        var ranking = Ranking().ToList();
        return new()
        {
            ["winner"] = User(ranking[0]),
            ["top_tournament"] = ranking.Take(10).Select(User).ToArray(),
            ["score"] = player.Score,
            ["total_users"] = ranking.Count,
            ["user_place"] = ranking.IndexOf(player) + 1,
            ["attempts"] = player.Attempts,
        };
    }

    /// <summary>
    /// The items of news.json beside the program, their texts in Base64 as the client expects.
    /// </summary>
    static Dictionary<string, object> News()
    {
        static string Encode(JsonElement text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text.GetString()));
        using var news = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "news.json")));
        return new()
        {
            ["news"] = news.RootElement.EnumerateArray().Select(item => new Dictionary<string, object>
            {
                ["id"] = item.GetProperty("id").GetInt32(),
                ["caption"] = Encode(item.GetProperty("caption")),
                ["text"] = Encode(item.GetProperty("text")),
                ["event"] = item.GetProperty("event").GetInt32(),
                ["param"] = item.GetProperty("param").GetString(),
            }).ToArray(),
        };
    }
}
