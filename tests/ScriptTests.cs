/*
 * Each test rebuilds the example scene and runs one frame. Dispose clears the two static Main
 * flags afterwards, so one test's playback state does not reach the next. The animation tests hang
 * a behaviour on a child object, let its first frame run, set its t back to 0 and check one frame
 * against straight-line curves. The GumiCore tests pull commands with Next until it returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Playback state, the animations and the command interpreter.
public class ScriptTests : IDisposable
{
    public ScriptTests()
    {
        Example.Load();
        Engine.Step(Example.Frame);
    }

    public void Dispose() => Main.playingSecuence = Main.loadNewLevel = false;

    [Fact]
    public void BlockKeepsLoopNumberEqualToNumberOnlyWhileNotPlaying()
    {
        // loopNumber takes number on frames while playingSecuence is false. Here 5 is copied, 7 is
        // ignored during playback, and 7 is copied once playback ends.
        var block = GameObject.Find("BaseBlock").GetComponent<Block>();
        block.number = 5;
        Engine.Step(Example.Frame);
        Main.playingSecuence = true;
        block.number = 7;
        Engine.Step(Example.Frame);
        Assert.Equal(5, block.loopNumber);
        Main.playingSecuence = false;
        Engine.Step(Example.Frame);
        Assert.Equal(7, block.loopNumber);
    }

    [Theory]
    [InlineData(false, false, false)]
    [InlineData(true, false, true)]
    [InlineData(false, true, true)]
    public void HideControlsShieldIsOnDuringPlaybackOrLevelLoading(bool playing, bool loading, bool on)
    {
        (Main.playingSecuence, Main.loadNewLevel) = (playing, loading);
        Engine.Step(Example.Frame);
        Assert.Equal(on, GameObject.Find("Shield").GetComponent<Collider>().enabled);
    }

    /// <summary>
    /// The child stays at the world origin when parented, because the stub's parent setter keeps
    /// world position.
    /// </summary>
    static T Animated<T>(GameObject parent) where T : Component, new()
    {
        var child = new GameObject("Animated");
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    /// <summary>
    /// Rises from 0 at time 0 to end at time 1 and holds after that; for example, Line(1) at 0.25
    /// is 0.25.
    /// </summary>
    static AnimationCurve Line(float end) => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, end));

    [Fact]
    public void BounceMovesUpAndGrowsFollowingItsParent()
    {
        var parent = new GameObject("Parent");
        parent.transform.position = new Vector3(1, 2, 3);
        var bounce = Animated<Bounce>(parent);
        (bounce.bounceCurve, bounce.squishCurve, bounce.speed) = (Line(1), Line(0.5f), 1);
        Engine.Step(0.25f);
        bounce.t = 0;
        Engine.Step(0.25f);
        // At 0.25 into the curves, Line(1) gives 0.25, lifting the parent's y of 2 to 2.25.
        // Line(0.5) gives 0.125, growing the scale from 1 to 1.125.
        Assert.Equal(new Vector3(1, 2.25f, 3), bounce.transform.position);
        Assert.Equal(new Vector3(1.125f, 1.125f, 1.125f), bounce.transform.localScale);
        parent.transform.position = new Vector3(4, 2, 3);
        bounce.suma = true;
        Engine.Step(0.25f);
        // Half a second in, Line(1) gives 0.5 over the parent's y of 2, and x follows the parent
        // to 4.
        Assert.Equal(new Vector3(4, 2.5f, 3.1f), bounce.transform.position);
    }

    [Fact]
    public void DieFallsTenTimesTheCurveStretchingZAndNarrowingX()
    {
        var parent = new GameObject("Parent");
        var die = Animated<Die>(parent);
        (die.fallPosCurve, die.fallScaleCurve, die.speed) = (Line(1), Line(2), 1);
        Engine.Step(0.25f);
        die.t = 0;
        Engine.Step(0.25f);
        // Line(1) at 0.25 is 0.25, and ten times that is the fall of 2.5.
        Assert.Equal(new Vector3(0, -2.5f, 0), die.transform.position);
        // Line(2) at 0.25 is 0.5, stretching z to 1.5.
        Assert.Equal(new Vector3(0.9f, 1, 1.5f), die.transform.localScale);
    }

    [Fact]
    public void ExplodeWidensAndSwitchesTheExplosionOnPastThreeTenths()
    {
        var explode = Animated<Explode>(new GameObject("Parent"));
        (explode.ScaleCurve, explode.speed, explode.explosion) = (Line(1), 1, new GameObject("Explosion"));
        Engine.Step(0.2f);
        explode.explosion.SetActive(false);
        explode.t = 0;
        Engine.Step(0.2f);
        // At 0.2 the explosion is still off; the next frame reaches 0.4, past 0.3.
        Assert.False(explode.explosion.activeSelf);
        Assert.Equal(new Vector3(1.02f, 1, 1.01f), explode.transform.localScale);
        Engine.Step(0.2f);
        Assert.True(explode.explosion.activeSelf);
    }

    static string Run(GumiCore core)
    {
        var steps = new List<string>();
        // The 50-step cap makes an endless sequence fail the assertion instead of hanging the
        // test.
        for (var c = core.Next(); c != null && steps.Count < 50; c = core.Next()) steps.Add(c.type.ToString());
        return string.Join(" ", steps);
    }

    static ForLoop Loop(int times, params Command[] body)
    {
        var loop = new ForLoop(times);
        loop.listCommands.AddRange(body);
        return loop;
    }

    static Command Forward => new Command(Command.Type.Forward);
    static Command TurnLeft => new Command(Command.Type.TurnLeft);

    [Fact]
    public void GumiCoreStepsNestedLoopsAndTheCommandAfterThem()
    {
        var core = new GumiCore();
        // Two times two Forwards, then the command after the outer loop.
        core.coreLoop.listCommands.AddRange(new[] { Loop(2, Loop(2, Forward)), TurnLeft });
        Assert.Equal("Forward Forward Forward Forward TurnLeft", Run(core));
    }

    [Fact]
    public void GumiCoreSkipsAnEmptyLoopAndEndsAnEmptyProgramAtOnce()
    {
        var core = new GumiCore();
        Assert.Null(core.Next());
        core.coreLoop.listCommands.AddRange(new[] { Forward, Loop(3), TurnLeft });
        Assert.Equal("Forward TurnLeft", Run(core));
    }

    [Fact]
    public void GumiCoreResetRewindsMidProgram()
    {
        var core = new GumiCore();
        core.coreLoop.listCommands.AddRange(new[] { Forward, Loop(2, TurnLeft) });
        core.Next();
        // These two calls take Forward and the first TurnLeft; Reset then starts the whole program
        // again.
        core.Next();
        core.Reset();
        Assert.Equal("Forward TurnLeft TurnLeft", Run(core));
    }

    [Fact]
    public void MainSplashLogsForwardThenNineTurns()
    {
        var output = new StringWriter();
        var console = Console.Out;
        // The stub's Debug.Log writes to Console, so swapping its output captures what MainSplash
        // logs during the reloaded scene's first frame. The finally block restores it.
        Console.SetOut(output);
        try
        {
            Example.Load();
            Engine.Step(Example.Frame);
        }
        finally
        {
            Console.SetOut(console);
        }
        // Forward, then TurnRight TurnLeft TurnLeft three times, nine turns in all. Newlines
        // become spaces so the output compares as one line.
        var turns = string.Concat(System.Linq.Enumerable.Repeat("TurnRight TurnLeft TurnLeft ", 3));
        Assert.Equal("Forward " + turns.Trim(), output.ToString().Replace(Environment.NewLine, " ").Trim());
    }
}
