// Stand-in for the game's server (CasualGamesAPI), which can't be had: the three requests the game
// sends, over player records kept in memory by fbId. Listens on 127.0.0.1:8000 unless given a URL.
using System.Text.Json;
using System.Text.Json.Nodes;

public static class GameServer
{
    record Player(string fb_id, string name, string emailId, string gameData, int score);

    public static void Main(string[] args) => Create(args.Length > 0 ? args[0] : "http://127.0.0.1:8000").Run();

    public static WebApplication Create(string url)
    {
        var app = WebApplication.Create();
        app.Urls.Add(url);
        var players = new Dictionary<string, Player>();
        app.MapGet("/CasualGamesAPI/GameApiServlet", (string jsonString) =>
        {
            var query = JsonNode.Parse(jsonString);
            string request = (string)query["request"], fbId = (string)query["fbId"] ?? string.Empty;
            lock (players)
            {
                players.TryGetValue(fbId, out var player);
                switch (request)
                {
                    case "getUserData":
                        return player == null
                            ? JsonSerializer.Serialize(new { request, result = "FAILED" })
                            : JsonSerializer.Serialize(new { request, player.score });
                    case "updateUserData":
                        // A lower score never replaces a higher one.
                        int score = Math.Max((int)query["score"], player?.score ?? int.MinValue);
                        players[fbId] = new Player(fbId, (string)query["name"], (string)query["emailId"], (string)query["gameData"], score);
                        return JsonSerializer.Serialize(new { request, result = "SUCCESS" });
                    case "getLeaderBoard":
                        var board = players.Values.OrderByDescending(p => p.score).ToList();
                        var myRank = (board.FindIndex(p => p.fb_id == fbId) + 1).ToString();
                        var leaderData = board.Select(p => new { p.fb_id, p.name, p.score });
                        return JsonSerializer.Serialize(new { request, myRank, leaderData });
                    default:
                        return JsonSerializer.Serialize(new { request, result = "FAILED" });
                }
            }
        });
        return app;
    }
}
