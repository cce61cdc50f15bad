using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, empty PlayerPrefs and new player data.
/// </summary>
public abstract class EngineTest
{
    protected const float Frame = 1.0f / 30.0f;

    protected EngineTest()
    {
        PlayerPrefs.DeleteAll();
        User.data = new Game.Remote.PlayerData();
        Engine.Clear();
        UnityPurchasing.PaysForTests = false;
    }

    protected static void Frames(float seconds)
    {
        for (var t = 0.0f; t < seconds; t += Frame) Engine.Step(Frame);
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most two seconds.
    /// </summary>
    protected static void FramesUntil(Func<bool> condition)
    {
        for (var t = 0.0f; t < 2.0f && !condition(); t += Frame) Engine.Step(Frame);
        Assert.True(condition());
    }
}
