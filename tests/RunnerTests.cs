/*
 * Exercises the runner scene through GameController's static state: choosing a level and player,
 * steering by key, tilt and swipe, the horizon and run length, the roadside bushes, the UI camera,
 * the bouncing ball, and the reset message. The constructor starts a fresh scene for each test and
 * keeps the scene's GameController. LogDuring collects the engine log lines written during an
 * action. Pressed cuts those lines to the text from "pressed" onward and joins them with bars, so
 * each steering check compares a single string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The runner scene. GameController's statics outlive a scene and only OnDestroy puts them back;
/// Game.Start unloads the previous scene, so each test starts clean.
/// </summary>
public class RunnerTests
{
    GameController controller;

    public RunnerTests()
    {
        Game.Start("runner");
        controller = Game.Get<GameController>("GameController");
    }

    static void Choose(int level, int player)
    {
        Host.Tap("Level" + level + "Button");
        Host.Tap("Player" + player + "Button");
    }

    static List<string> LogDuring(Action act)
    {
        // The log length is taken first, so only lines that act adds are returned.
        int n = Engine.log.Count;
        act();
        return Engine.log.Skip(n).ToList();
    }

    static string Pressed(Action act) { return string.Join("|", LogDuring(act).Where(l => l.Contains("pressed")).Select(l => l.Substring(l.IndexOf("pressed")))); }

    /// <summary>
    /// Enumerating a Transform yields only its direct children, so only Flora objects placed
    /// straight under the side are counted.
    /// </summary>
    static Transform[] Bushes(string side) { return Game.Find(side).transform.Cast<Transform>().Where(t => t.name == "Flora").ToArray(); }

    [Fact]
    public void ChoosingLevelAndPlayerStartsTheRunAndSwaysTheRoad()
    {
        MegaBend bend = Game.Get<MegaBend>("Road");
        List<string> log = LogDuring(() => Choose(1, 0));
        Assert.Contains(log, l => l.EndsWith("] running"));
        // Level 1 with player 0 sets gameSpeed to 4.5, against 3.5 for the defaulted level 0 in
        // the last test.
        Assert.Equal(4.5f, GameController.gameSpeed);
        Assert.True(Game.Find("BoneCounter").activeSelf);
        Assert.Equal("0", Game.Get<UILabel>("ScoreLabel").text);

        Game.Wait(3);
        Assert.NotEqual(0f, bend.angle);
        // Six samples taken a second apart must give at least five distinct angles, so the road
        // keeps bending instead of settling.
        float[] later = Enumerable.Range(0, 6).Select(i => { Game.Wait(1); return bend.angle; }).ToArray();
        Assert.True(later.Distinct().Count() > 4, "the road stopped swaying: " + string.Join(", ", later));
    }

    [Fact]
    public void KeysTiltAndSwipeSteerAndTouchesOnButtonsAreIgnored()
    {
        Choose(0, 0);
        Assert.Equal("pressed right", Pressed(() => { Host.Execute("key Horizontal 1"); Host.Execute("key Horizontal 0"); }));
        Game.Wait(1);

        Host.Execute("tilt 0.5 0");
        // A tilt sets right for a single frame, and the next frame clears it. Over 0.6 s exactly
        // one right press is logged.
        Assert.True(controller.right);
        Engine.Frame();
        Assert.False(controller.right);
        Assert.Equal("pressed right", Pressed(() => Game.Wait(0.6f)));
        Host.Execute("tilt 0 0");
        Game.Wait(1);

        Assert.Equal("pressed right", Pressed(() => Host.Swipe(new Vector2(300, 300), new Vector2(700, 300))));
        // A tap on a level button starts no swipe, while a tap on the road does.
        Assert.DoesNotContain(LogDuring(() => Host.Tap("Level0Button")), l => l.Contains("start swipe"));
        Assert.Contains(LogDuring(() => Host.Tap("Road")), l => l.Contains("start swipe"));
    }

    [Fact]
    public void TheHorizonMovesWithTheRunAndTheRunStopsAfter45Seconds()
    {
        Vector3 start = Game.Find("HorizonStart").transform.position, end = Game.Find("HorizonEnd").transform.position;
        Transform horizon = Game.Find("Horizon").transform;
        Choose(0, 0);
        Game.Wait(22.5f);
        // Halfway through the 45 s run, the horizon's y is halfway between HorizonStart and
        // HorizonEnd. By 45.5 s the run has logged stopping and the horizon sits exactly at the
        // end.
        Assert.Equal(Vector3.Lerp(start, end, 0.5f).y, horizon.position.y, 1);
        Assert.DoesNotContain(Engine.log, l => l.EndsWith("] stopping"));
        Game.Wait(23);
        Assert.Contains(Engine.log, l => l.EndsWith("] stopping"));
        Assert.Equal(end, horizon.position);
    }

    [Fact]
    public void BushesFillBothSidesTravelAtGameSpeedAndAreReplaced()
    {
        Game.Wait(2);
        // No bushes exist before a level is chosen. Choosing one puts more than three on each
        // side.
        Assert.Empty(Bushes("BushesLeft"));
        Choose(2, 1);
        Assert.True(Bushes("BushesLeft").Length > 3 && Bushes("BushesRight").Length > 3);

        Transform first = Bushes("BushesLeft")[0], newest = Bushes("BushesLeft").Last();
        Vector3 before = first.position;
        Engine.Frame();
        // A bush moves 5.5 × 1.825 = 10.0375 units a second, times Engine.FrameTime for one frame,
        // checked to three places.
        Assert.Equal(5.5f * 1.825f * Engine.FrameTime, Vector3.Distance(before, first.position), 3);

        // Within 6 s both the first and the newest bush seen are destroyed, and new ones keep the
        // left side above three.
        Game.Wait(6);
        Assert.True(first == null, "the first bush was not removed");
        Assert.True(newest == null, "the newest bush was not removed");
        Assert.True(Bushes("BushesLeft").Length > 3, "no new bushes spawned");
    }

    [Fact]
    public void TheUICameraFollowsItsCorners()
    {
        Camera cam = Game.Get<Camera>("UICamera");
        // The rects are compared as strings, so they must match to the digits ToString prints.
        Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f).ToString(), cam.rect.ToString());
        // Moving the bottom-right corner to (80/9, -5) widens the viewport to 0.75 by 0.75 from x
        // 0.25 and y 0, and the orthographic size follows to 0.75.
        Game.Find("ViewBottomRight").transform.position = new Vector3(80 / 9f, -5, 0);
        Engine.Frame();
        Assert.Equal(0.25f, cam.rect.x, 3);
        Assert.Equal(0, cam.rect.y, 3);
        Assert.Equal(0.75f, cam.rect.width, 3);
        Assert.Equal(0.75f, cam.rect.height, 3);
        Assert.Equal(0.75f, cam.orthographicSize, 3);
    }

    [Fact]
    public void TheBallBouncesSquashesBelowGroundAndEnablesItsDeformerOnlyThen()
    {
        BallBounce ball = Game.Get<BallBounce>("Ball");
        MegaStretch stretch = Game.Get<MegaStretch>("Ball");
        MegaModifyObject modify = Game.Get<MegaModifyObject>("Ball");
        float previous = stretch.amount, highestAfter = float.MinValue;
        bool squashed = false;
        for (int i = 0; i < 150; i++)
        {
            Engine.Frame();
            float y = ball.transform.position.y;
            // The deformer must be enabled exactly when this frame's or the previous frame's
            // stretch amount is non-zero, so it stays on for one frame after the squash ends.
            Assert.Equal(stretch.amount != 0 || previous != 0, modify.enabled);
            // Falling 2 under 9.81 at timescale 2 takes about 0.32 s, so the ground is met by frame 12.
            if (stretch.amount < 0 && !squashed) Assert.InRange(i, 8, 12);
            // While squashed the ball sits exactly at ground. After the first squash, the highest
            // y seen must exceed ground by more than one.
            if (stretch.amount < 0) { squashed = true; Assert.Equal(ball.ground, y); }
            else if (squashed) highestAfter = Mathf.Max(highestAfter, y);
            previous = stretch.amount;
        }
        Assert.True(squashed);
        Assert.True(highestAfter > ball.ground + 1, "the ball did not rise again");
    }

    [Fact]
    public void ResetMessageClearsTheCountersAndShowsTheLevelSelect()
    {
        Choose(0, 0);
        Game.Wait(1);
        // The counters are statics, so they are set by hand and LevelSelect is hidden to show that
        // OnResetMethod zeroes them and brings the selector back.
        GameController.bonesCollected = 3;
        Game.Find("LevelSelect").SetActive(false);
        Host.Send("GameController", "OnResetMethod");
        Assert.Equal(0, GameController.bonesCollected);
        Assert.Equal(0, GameController.bonesCreated);
        Assert.Equal(0f, GameController.gameSpeed);
        Assert.False(Game.Find("BoneCounter").activeSelf);
        Assert.True(Game.Find("LevelSelect").activeSelf);
    }

    [Fact]
    public void EachKeyCountsOnItsFirstFrameOnly()
    {
        Choose(0, 0);
        // Each key is held for 0.2 s yet logs a single press. Horizontal is released before the
        // Vertical checks.
        Assert.Equal("pressed left", Pressed(() => { Host.Execute("key Horizontal -1"); Game.Wait(0.2f); }));
        Assert.Equal("pressed right", Pressed(() => { Host.Execute("key Horizontal 1"); Game.Wait(0.2f); }));
        Host.Execute("key Horizontal 0");
        Assert.Equal("pressed jump", Pressed(() => { Host.Execute("key Vertical 1"); Game.Wait(0.2f); }));
        Assert.Equal("pressed roll", Pressed(() => { Host.Execute("key Vertical -1"); Game.Wait(0.2f); }));
    }

    [Fact]
    public void SwipesSteerByTheirAngleSector()
    {
        Choose(0, 0);
        Vector2 at = new Vector2(600, 300);
        // From (600, 300), a 300-unit swipe up gives jump and one left gives left. Swipes down,
        // 200 each way on the diagonal, or 16 units to the right log no press.
        Assert.Equal("pressed jump", Pressed(() => Host.Swipe(at, at + new Vector2(0, 300))));
        Assert.Equal("pressed left", Pressed(() => Host.Swipe(at, at - new Vector2(300, 0))));
        Assert.Equal("", Pressed(() => Host.Swipe(at, at - new Vector2(0, 300))));
        Assert.Equal("", Pressed(() => Host.Swipe(at, at + new Vector2(200, 200))));
        Assert.Equal("", Pressed(() => Host.Swipe(at, at + new Vector2(16, 0))));
    }

    [Fact]
    public void AfterStartDefaultsAnUnsetLevelAndPlayerToZero()
    {
        // With the button's player set to -1 and no level tapped, the tap falls back to level 0
        // and player 0, logs both messages, and sets gameSpeed to 3.5.
        Game.Get<UISelectPlayer>("Player1Button").player = -1;
        List<string> log = LogDuring(() => Host.Tap("Player1Button"));
        Assert.Equal(0, GameController.level);
        Assert.Equal(0, GameController.player);
        Assert.Equal(3.5f, GameController.gameSpeed);
        Assert.Contains(log, l => l.Contains("Level wasn't set"));
        Assert.Contains(log, l => l.Contains("Player was not set"));
    }
}
