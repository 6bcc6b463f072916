using System;
using System.Linq;
using NordaVel;
using NordaVel.Engine;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
    Response Call(Action<Action<Response>> call)
    {
        Response answer = null;
        call(r => answer = r);
        Assert.True(RunUntil(() => answer != null));
        return answer;
    }

    GameSettings SignedIn(Api api, string device, string nickname)
    {
        api.SetExternalId(device);
        var created = Call(cb => api.CreateDeviceUser(device, nickname, 2, new uint[] { 1 }, cb));
        var user = JsonUtility.FromJson<CreateUserResponseData>(created.body);
        Assert.Equal(200, Call(cb => api.UserIntro(user.id, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz"), cb)).code);

        var gameSettings = NewSettings();
        gameSettings.Round = new Round("track-1");
        return gameSettings;
    }

    [Fact]
    public void UploadedTimeComesBackInTheTrackLeaderboard()
    {
        StartServer();
        var api = Singleton<Api>.GetInstance();
        var settings = SignedIn(api, "device-1", "Tester");
        var track = new TrackData { id = 1, scene = "track-1" };
        bool done = false;
        uint coins;
        lock (server.State.Lock) coins = (uint)server.State.Players.Single().Coins;

        settings.StartCoroutine(new ApiLeaderboard(api).UploadTime(track, 83456, new long[] { 20000, 50000 },
            new[] { new TrophyData(TrophyType.Bronze, 100) }, "", () => done = true, code => Assert.Fail("upload " + code)));
        Assert.True(RunUntil(() => done));
        var scores = new ApiLeaderboardProvider(api, 1).loadRange(1, 10);
        Assert.True(RunUntil(() => !scores.isLoading));

        var row = (TimeLeaderboardRow)scores.getRows().Single();
        Assert.Equal("Tester", row.nickname);
        Assert.Equal(83.456f, row.time.seconds, 3);
        Assert.Equal("Tester", scores.GetPlayerRow().nickname);
        var saved = settings.getTrackStatistic("track-1");
        Assert.Equal(83.456f, saved.RoundTime, 3);
        Assert.Equal(1u, saved.WorldRank);
        lock (server.State.Lock) Assert.Equal(coins + 100, (uint)server.State.Players.Single().Coins);
    }
}
