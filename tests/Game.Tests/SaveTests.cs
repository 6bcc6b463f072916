/*
 * Ghost laps recorded into a CarDataCollector are encoded and then read back by
 * GhostDecoderBehaviour in three shapes: a smooth lap that LZ4 can shrink, a random lap it cannot,
 * and a plain serialized collection with no ghost file around it. Recorded builds every lap, and
 * the analytics object from AnalyticsInitializer is passed into each encode.
 */
using System;
using NordaVel;
using NordaVel.Saves;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// Smooth samples step raceTime by 1/30 s and x by 0.5, so sample 30 sits at 1 s and x 15.
    /// Rough samples draw every number from a fixed-seed Random in [0, 1000), so they are the same
    /// on every run.
    /// </summary>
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
        var decoded = decoder.Decode(encoded);
        Assert.Equal(300, decoded.GetLength());
        // Race times are compared in whole milliseconds, not as raw floats.
        Assert.Equal(lap.Collection.GetRaceTime().ToMilliseconds(), decoded.GetRaceTime().ToMilliseconds());
        decoded.ResetIndex();
        // 0.5 is the x of the second recorded sample (i = 1); the first has x 0.
        Assert.Equal(0.5f, decoded.GetNextData().GetPosition().x);

        // A lap LZ4 cannot shrink is sent uncompressed, and the failure is logged.
        var rough = Recorded(4, smooth: false).EncodeCollection(analytics);
        Assert.Equal(4, decoder.Decode(rough).GetLength());
        Assert.Contains(Debug.Lines, line => line.Contains("Failed to compress ghost with LZ4"));

        // A bare collection (no ghost file around it) is still read.
        var bare = new CarDataCollectionSerializer().serialize(Recorded(3).Collection);
        // Decode takes a string, so the raw serializer bytes are Base64-encoded first.
        Assert.Equal(3, decoder.Decode(Convert.ToBase64String(bare)).GetLength());
    }
}
