/*
 * Runs a GameServer on a free loopback port and checks the Server client calls against it: sign-in
 * and player data, extended data, tournament scores, how names are shown, news and failed
 * requests. The constructor finds a port, starts the server there and points HttpRequestMaster at
 * it, and Dispose stops the server after each test. Callback results are asserted right after each
 * call, so the tests rely on callbacks running before the call returns.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Game.Remote;
using UnityEngine;
using Xunit;

public class ServerTests : EngineTest, IDisposable
{
    readonly GameServer _server;

    public ServerTests()
    {
        // Port 0 lets the OS pick a free port; the probe is stopped so GameServer can bind that
        // port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = new GameServer(port);
        HttpRequestMaster.ServerAddress = "http://localhost:" + port + "/";
    }

    public void Dispose() => _server.Dispose();

    /// <summary>
    /// Names come back as Base64 of UTF-8 text, and this reverses that.
    /// </summary>
    static string Decode(string name) => Encoding.UTF8.GetString(Convert.FromBase64String(name));

    static int SignIn(string uid)
    {
        // The callback is ignored, because GetPlayerData also stores the issued SID in User.SID.
        Server.GetPlayerData(uid, data => { });
        return User.SID.value;
    }

    [Fact]
    public void PlayerData_GetByUidSetAndGetExtended()
    {
        PlayerData player = null;
        Server.GetPlayerData("device-1", data => player = data);
        // Fetching by uid issues a nonzero SID, which is both stored locally and returned in the
        // data.
        Assert.NotEqual(0, User.SID.value);
        Assert.Equal(User.SID.value, player.sid);

        Server.SetPlayerData(new PlayerData { sid = player.sid, name = "Ann", gold = 9 }, null);
        Server.GetPlayerData(player.sid, data => player = data);
        Assert.Equal(9, player.gold);
        Assert.Equal("Ann", Decode(player.name));

        TokenData token = null;
        Server.SetExtendedPlayerData(new ExtendedPlayerData { sid = player.sid, uid = "device-1", pq = "0.5", progress = "p1" }, t => token = t);
        ExtendedPlayerData extended = null;
        Server.GetExtendedPlayerData(player.sid, data => extended = data);
        Assert.Equal(player.sid, token.sid);
        Assert.Equal("0.5", extended.pq);
        Assert.Equal("p1", extended.progress);
        extended = null;
        // Extended data can be fetched by uid as well as by SID.
        Server.GetExtendedPlayerData("device-1", data => extended = data);
        Assert.Equal("0.5", extended.pq);
        // No name was given, so a new random one was sent.
        Assert.NotEqual("", Decode(extended.name));
        Assert.NotEqual("Player", Decode(extended.name));
    }

    [Fact]
    public void SubmitScore_FillsTheTournamentOfUserData()
    {
        Server.SubmitScore(0, 10);
        // With SID 0 no tournament is stored in User.data.
        Assert.Null(User.data.tournament);

        var sid = SignIn("device-1");
        Server.SubmitScore(sid, 30);
        Server.SubmitScore(sid, 20);

        var tournament = User.data.tournament;
        // The best score, 30, is kept while all submissions count as attempts; a single player is
        // place 1 of 1.
        Assert.Equal(30, tournament.score);
        Assert.Equal(2, tournament.attempts);
        Assert.Equal(1, tournament.user_place);
        Assert.Equal(1, tournament.total_users);

        Server.SubmitScore("device-1", 40, null);
        Assert.Equal(3, User.data.tournament.attempts);
    }

    [Fact]
    public void Names_OwnFromUserNameOthersDecoded()
    {
        var bob = SignIn("device-bob");
        Server.SetPlayerData(new PlayerData { sid = bob, name = "Bob" }, null);
        Server.SubmitScore(bob, 50);

        // Clearing PlayerPrefs before the second sign-in gives a separate local player, whose
        // User.Name is set to "Me".
        PlayerPrefs.DeleteAll();
        User.Name.value = "Me";
        var me = SignIn("device-me");
        Server.SetPlayerData(new PlayerData { sid = me, name = "Alice" }, null);
        TournamentInfo tournament = null;
        Server.SubmitScore(me, 10, t => tournament = t);

        // Other players' names are decoded, while the own entry shows User.Name rather than the
        // "Alice" stored on the server; Bob's 50 beats 10, so place 2.
        Assert.Equal("Bob", tournament.winner.name);
        Assert.Equal(new[] { "Bob", "Me" }, tournament.top_tournament.Select(u => u.name));
        Assert.Equal(2, tournament.user_place);

        PlayerData player = null;
        Server.GetPlayerData(me, data => player = data);
        Assert.Equal(new[] { "Bob", "Me" }, player.top_league1.Select(u => u.name));
        Assert.Equal("Bob", player.tournament.winner.name);
    }

    [Fact]
    public void News_DecodedAndReadOnesRemembered()
    {
        NewsList list = null;
        Server.GetNews(1, 1, NewsLanguage.English, l => list = l);
        Assert.Equal("Welcome", list.News[0].caption);
        Assert.False(list.News[0].IsComplete);

        // Completing the first item is remembered across a new fetch and leaves the second item
        // unread.
        list.News[0].Complete();
        Server.GetNews(1, 1, NewsLanguage.English, l => list = l);
        Assert.True(list.News[0].IsComplete);
        Assert.False(list.News[1].IsComplete);
    }

    [Fact]
    public void Errors_AreNotCalledBack()
    {
        var called = false;
        // SID 999 is unknown, and the error is not passed to the callback.
        Server.GetExtendedPlayerData(999, data => called = true);
        Assert.False(called);

        // Nothing listens on port 1, so the request fails and again no callback runs.
        HttpRequestMaster.ServerAddress = "http://localhost:1/";
        Server.GetNews(1, 1, NewsLanguage.English, l => called = true);
        Assert.False(called);
    }
}
