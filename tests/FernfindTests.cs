/*
 * Drives the fernfind scene through the engine host and checks the results. Each test starts the
 * scene with Game.Start, taps a level button and advances simulated seconds with Game.Wait. It
 * then reads the controller's spawnPoints, objects and objectsChalk arrays, its round field (read
 * by reflection), the board's chalk sprite, the score labels and lines in Engine.log. Correct taps
 * are recognised through TargetPoint, which finds the spawn point showing objects[round]. The
 * waits are tuned to the game's pop-up, clear and redraw timings, so changing those timings means
 * changing these numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FernfindTests
{
    static fernfindGameController Controller() { return Game.Get<fernfindGameController>("FernfindGame"); }

    /// <summary>
    /// A point counts as filled when its sprite is set, whether or not the renderer is enabled; the
    /// pop-up test checks enabled separately.
    /// </summary>
    static SpriteRenderer[] Filled(fernfindGameController c) { return c.spawnPoints.Where(p => p.sprite != null).ToArray(); }

    /// <summary>
    /// round indexes objects for the current target and rises straight after a correct tap, before
    /// any redraw.
    /// </summary>
    static int Round(fernfindGameController c) { return Game.Field<int>(c, "round"); }

    /// <summary>
    /// Counts log lines ending in GOEDZO; tests compare it against the number of correct taps made
    /// so far.
    /// </summary>
    static int Praised() { return Engine.log.Count(l => l.EndsWith("GOEDZO")); }

    /// <summary>The spawn point showing the object the board asks for.</summary>
    static string TargetPoint(fernfindGameController c)
    {
        // First throws when no point shows the target, so this is only valid once the objects have
        // popped up.
        return c.spawnPoints.First(p => p.sprite == c.objects[Round(c)]).name;
    }

    static fernfindGameController StartLevel(int level, int seed = 1)
    {
        Game.Start("fernfind", seed);
        Host.Tap("Level" + level);
        // 2.5 s is long enough for all five level 0 objects to pop up, as the first test shows.
        Game.Wait(2.5f);
        return Controller();
    }

    [Fact]
    public void ALevelButtonPopsUpItsObjectsOneAfterAnotherAndDrawsTheTarget()
    {
        Game.Start("fernfind");
        fernfindGameController c = Controller();
        Assert.Empty(Filled(c));

        Host.Tap("Level0");
        // After 0.3 s only some objects are visible, so with five objects the count must lie
        // between 1 and 4; this shows they appear one after another.
        Game.Wait(0.3f);
        int early = c.spawnPoints.Count(p => p.sprite != null && p.enabled);
        Assert.InRange(early, 1, 4);
        Game.Wait(2.2f);
        SpriteRenderer[] shown = Filled(c);
        Assert.Equal(5, shown.Length);
        Assert.True(shown.All(p => p.enabled));
        // Five distinct sprite names mean no object is shown twice.
        Assert.Equal(5, shown.Select(p => p.sprite.name).Distinct().Count());
        Assert.Equal(c.objects[0].name + "_chalk", Game.Get<SpriteRenderer>("Board").sprite.name);
        Assert.Equal("0/5", Game.Get<UILabel>("ScoreLabel").text);
    }

    [Fact]
    public void TappingTheDrawnObjectPraisesCountsAndShowsTheNextDrawing()
    {
        fernfindGameController c = StartLevel(0);
        GameObject point = Game.Find(TargetPoint(c));
        Host.Tap(point.name);

        Assert.Equal(1, Praised());
        Assert.True(Game.Get<SpriteAnimation>("Woezel").playing && Game.Get<SpriteAnimation>("Pip").playing);
        GameObject particle = Host.Find("WinParticle(Clone)");
        Assert.True(Vector3.Distance(point.transform.position, particle.transform.position) < 0.1f);
        // The particle's emission colour is set on its material under _EmisColor.
        Assert.Equal((Color)new Color32(255, 220, 40, 255), particle.GetComponent<Renderer>().material.GetColor("_EmisColor"));
        Assert.Equal(1, Round(c));
        // The emptied point's collider is off, so a tap on it hits nothing and is neither counted nor redrawn.
        int drawn = Engine.log.Count(l => l.EndsWith("] chalk"));
        Assert.Contains("switched off", Host.Tap(point.name));
        Assert.Equal(1, Round(c));
        Assert.Equal(drawn, Engine.log.Count(l => l.EndsWith("] chalk")));

        // 2.1 s covers the delay before the score, the emptied point and the next board drawing
        // are updated.
        Game.Wait(2.1f);
        Assert.Equal("1/5", Game.Get<UILabel>("ScoreLabel").text);
        Assert.Null(point.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(4, Filled(c).Length);
        Assert.Equal(c.objects[1].name + "_chalk", Game.Get<SpriteRenderer>("Board").sprite.name);
        Assert.Equal("Woezel_woef3", Game.Get<SpriteRenderer>("Woezel").sprite.name);
    }

    [Fact]
    public void OnAChangingLevelTheRightTapClearsAllAndRefillsAtNewPoints()
    {
        fernfindGameController c = StartLevel(1);
        // Point 0 shows the target, points 1 to 2 objects from the end of the array, the rest nothing.
        for (int i = 0; i < 7; i++)
            Assert.Equal(i == 0 ? c.objects[0] : i < 3 ? c.objects[c.objects.Length - i - 1] : null, c.spawnPoints[i].sprite);
        GameObject point = Game.Find(TargetPoint(c));
        // The point that held the target is remembered so the refill can be checked to use a
        // different point.
        Host.Tap(point.name);
        Assert.Equal(1, Praised());
        Assert.True(Vector3.Distance(point.transform.position, Host.Find("WinParticle(Clone)").transform.position) < 0.1f);

        // After 1.2 s a correct tap on this level has cleared every point; 2 s later three points
        // are filled again.
        Game.Wait(1.2f);
        Assert.Empty(Filled(c));
        Game.Wait(2f);
        Assert.Equal(3, Filled(c).Length);
        Assert.NotEqual(point.name, TargetPoint(c));
        Assert.Equal(c.objects[1].name + "_chalk", Game.Get<SpriteRenderer>("Board").sprite.name);
        Assert.Equal("1/3", Game.Get<UILabel>("ScoreLabel").text);
        // Once the pop-ups settle, each point is back at its place, a filled one 1/8 below it, every round.
        Game.Wait(0.6f);
        foreach (SpriteRenderer p in c.spawnPoints)
            Assert.Equal(((p.name[5] - '0') % 2 == 0 ? -1 : -2.5f) - (p.sprite != null ? 0.125f : 0), p.transform.localPosition.y, 3);
    }

    [Fact]
    public void AWrongTapCountsNothingAndRedrawsTheSameTarget()
    {
        fernfindGameController c = StartLevel(0);
        // Any filled point not showing objects[0], the round 0 target, is a wrong tap.
        string wrong = Filled(c).First(p => p.sprite != c.objects[0]).name;
        // Press down then release: UIClick.clicked is set and then cleared, and the release is
        // what acts as the tap.
        Game.Find(wrong).SendMessage("OnPress", true);
        Assert.True(UIClick.clicked);
        Game.Find(wrong).SendMessage("OnPress", false);
        Assert.False(UIClick.clicked);

        Assert.Equal(0, Praised());
        Assert.Equal(0, Round(c));
        // The board is blank at 1.1 s and shows the same target again by 2.1 s.
        Game.Wait(1.1f);
        Assert.Null(Game.Get<SpriteRenderer>("Board").sprite);
        Game.Wait(1f);
        Assert.Equal(c.objects[0].name + "_chalk", Game.Get<SpriteRenderer>("Board").sprite.name);
        Assert.Equal("0/5", Game.Get<UILabel>("ScoreLabel").text);
        Assert.Equal(5, Filled(c).Length);
    }

    [Fact]
    public void AfterTheLastRoundTheWinLayerShowsItsFiguresBobAndTheSceneReloads()
    {
        fernfindGameController c = StartLevel(0);
        // Taps can follow 0.1 s apart because TargetPoint uses round, which rises at once on each
        // correct tap.
        for (int i = 0; i < c.objectsPerLevel[0]; i++)
        {
            Host.Tap(TargetPoint(c));
            Game.Wait(0.1f);
        }
        Game.Wait(1);
        GameObject win = Game.Find("WinLayer");
        Assert.True(win.activeSelf);
        Assert.Equal("5", Game.Get<UILabel>("WinScoreLabel").text);

        Transform figure = Game.Find("WinFigure0").transform;
        // Steps 30 frames and records the figure's height. A spread of 0.05 to 0.076 with a
        // minimum near -1 means it bobs upward from a rest height of -1.
        float[] ys = Enumerable.Range(0, 30).Select(i => { Engine.Frame(); return figure.localPosition.y; }).ToArray();
        Assert.InRange(ys.Max() - ys.Min(), 0.05f, 0.076f);
        Assert.InRange(ys.Min(), -1.001f, -0.999f);
        Host.Tap("LevelMenu");
        Assert.Equal("", Game.Get<UILabel>("WinScoreLabel").text);

        // Unity's == treats a destroyed object as null, so win is still alive at 3.5 s and gone by
        // 4.5 s. The new WinLayer and controller belong to the reloaded scene.
        Game.Wait(3.5f);
        Assert.True(win != null);
        Game.Wait(1);
        Assert.True(win == null);
        Assert.False(Game.Find("WinLayer").activeSelf);
        Assert.Empty(Filled(Controller()));
    }

    [Fact]
    public void TheShufflesKeepEachObjectWithItsDrawing()
    {
        // Three seeds vary the shuffles on level 2, which has ten objects and seven points.
        for (int seed = 1; seed <= 3; seed++)
        {
            fernfindGameController c = StartLevel(2, seed);
            for (int round = 0; round < 4; round++)
            {
                Assert.Equal(10, c.objects.Select(o => o.name).Distinct().Count());
                Assert.Equal(7, c.spawnPoints.Distinct().Count());
                // Zip pairs each object with the chalk drawing at the same index; every pair must
                // still match by name after shuffling.
                Assert.True(c.objects.Zip(c.objectsChalk, (o, d) => o.name + "_chalk" == d.name).All(x => x));
                Assert.Equal(c.spawnPoints[0].sprite.name + "_chalk", Game.Get<SpriteRenderer>("Board").sprite.name);
                // Tapping point 0 each round works only because the line above shows the target is
                // always placed there.
                Host.Tap(c.spawnPoints[0].name);
                Assert.Equal(round + 1, Praised());
                // 3 s lets the level clear and refill before the next round.
                Game.Wait(3);
            }
        }
    }
}
