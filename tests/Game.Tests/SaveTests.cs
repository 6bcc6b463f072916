using System;
using System.Collections.Generic;
using System.Linq;
using NordaVel;
using NordaVel.Engine;
using NordaVel.Saves;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    static CarDataCollector Recorded(int samples, bool smooth = true)
    {
        var collector = new GameObject("RaceTimeManager").AddComponent<CarDataCollector>();
        var noise = new System.Random(7);
        Func<float> f = () => (float)noise.NextDouble() * 1000;
        for (int i = 0; i < samples; i++)
        {
            var data = new CarData();
            data.raceTime = smooth ? i / 30f : f();
            data.SetPosition(smooth ? new Vector3(i * 0.5f, 0, 2) : new Vector3(f(), f(), f()));
            data.SetRotation(smooth ? new Quaternion(0, 0, 0, 1) : new Quaternion(f(), f(), f(), f()));
            collector.Collection.AddData(data);
        }
        var start = new CarData();
        start.SetPosition(smooth ? Vector3.zero : new Vector3(f(), f(), f()));
        start.SetRotation(smooth ? new Quaternion(0, 0, 0, 1) : new Quaternion(f(), f(), f(), f()));
        collector.Collection.StartPosition = start;
        return collector;
    }

    [Fact]
    public void EncodedGhostsAreDecodedCompressedOrNot()
    {
        var decoder = new GameObject("Decoder").AddComponent<GhostDecoderBehaviour>();
        var analytics = new GameObject("Analytics").AddComponent<Tracking.AnalyticsInitializer>().analytics;

        var lap = Recorded(300);
        var encoded = lap.EncodeCollection(analytics);
        Assert.Equal((byte)GhostFileCompression.LZ4, Convert.FromBase64String(encoded)[5]);
        var decoded = decoder.Decode(encoded);
        Assert.Equal(300, decoded.GetLength());
        Assert.Equal(lap.Collection.GetRaceTime().ToMilliseconds(), decoded.GetRaceTime().ToMilliseconds());
        decoded.ResetIndex();
        Assert.Equal(0.5f, decoded.GetNextData().GetPostion().x);

        // A lap LZ4 cannot shrink is sent uncompressed, and the failure is logged.
        var rough = Recorded(4, smooth: false).EncodeCollection(analytics);
        Assert.Equal((byte)GhostFileCompression.NoCompression, Convert.FromBase64String(rough)[5]);
        Assert.Equal(4, decoder.Decode(rough).GetLength());
        Assert.Contains(Debug.Lines, line => line.Contains("Failed to compress ghost with LZ4"));

        // A bare collection (no ghost file around it) is still read.
        var bare = new CarDataCollectionSerializer().serialize(Recorded(3).Collection);
        Assert.Equal(3, decoder.Decode(Convert.ToBase64String(bare)).GetLength());
    }

    [Fact]
    public void SaveFileCarriesEveryTracksStatistics()
    {
        Singleton<Api>.GetInstance().SetExternalId("device-1");
        var tracks = new List<TrackData> { new TrackData { id = 1, scene = "track-1" }, new TrackData { id = 2, scene = "track-2" } };
        var settings = NewSettings(tracks.ToArray());
        var first = new Statistic("track-1");
        first.TopSpeed = 212;
        first.StartReaction = 0.25f;
        first.SetGapTime(1, 20.5f);
        first.SetGapTime(2, 41.25f);
        settings.save(first);
        var second = new Statistic("track-2");
        second.TopSpeed = 180;
        settings.save(second);

        var bytes = SaveFileSerializer.Default(tracks).serialize(SaveFile.FromLocalFiles(tracks));
        var read = SaveFileSerializer.Default(tracks).deserialize(bytes, 0);

        var one = read.GetStatistic("track-1");
        Assert.Equal(212f, one.TopSpeed);
        Assert.Equal(0.25f, one.StartReaction, 3);
        Assert.Equal(new long[] { 20500, 41250 }, one.GetGapTimes());
        Assert.Equal(180f, read.GetStatistic("track-2").TopSpeed);
        Assert.Null(read.GetStatistic("track-3"));
    }

    [Fact]
    public void OptionsAndProfileAreLoadedAfterARestart()
    {
        Singleton<Api>.GetInstance().SetExternalId("device-1");
        var settings = NewSettings(new TrackData { id = 1, scene = "track-1", enabled = true, unlocked = true });
        settings.Options.UpdateSpeedUnity(1);
        settings.Options.UpdateControlsScheme(ControlsScheme.Touch);
        settings.save(settings.Options);
        settings.Profile.Currency = 750;
        settings.Profile.Tutorial.FirstLapCompleted();
        settings.save(settings.Profile);

        UnityEngine.Object.DestroyImmediate(settings.gameObject);
        var restarted = NewSettings(new TrackData { id = 1, scene = "track-1", enabled = true, unlocked = true });

        Assert.Equal(DashBoard.Unit.Mph, restarted.SpeedUnit);
        Assert.Equal(ControlsScheme.Touch, restarted.Options.controlsScheme);
        Assert.Equal(750u, restarted.Profile.Currency);
        Assert.True(restarted.Profile.Tutorial.FirstLap());
        Assert.Equal(new[] { 1 }, restarted.Profile.UnlockedTracks);
    }
}
