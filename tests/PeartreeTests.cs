/*
 * Exercises the peartree scene: starting a level, dropping items, the catcher, the score and face
 * display, the win screen, the drop order, and the SpriteAnimation the catcher walks with.
 * StartLevel starts the scene with a seed and taps a level. Items gathers every object tagged
 * ptItem. Next steps frames until an item of the asked type appears that was not there before.
 * Catch parks the catcher under that item and steps frames until a caller-given condition holds.
 * Every frame-stepping loop is bounded, so a stalled scene fails an assertion instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ItemType = PeartreeItem.ItemType;

public class PeartreeTests
{
    /// <summary>
    /// The seed goes to Game.Start, so the same seed repeats the same run. The level number is
    /// appended to the button name, giving Level0 to Level2 here.
    /// </summary>
    static PeartreeGameController StartLevel(int level, int seed = 1)
    {
        Game.Start("peartree", seed);
        Host.Tap("Level" + level);
        return Game.Get<PeartreeGameController>("PearTree");
    }

    static PeartreeItem[] Items()
    {
        return GameObject.FindGameObjectsWithTag("ptItem").Select(g => g.GetComponent<PeartreeItem>()).ToArray();
    }

    /// <summary>Runs until a new item of the type has dropped from the tree.</summary>
    static PeartreeItem Next(ItemType type)
    {
        // The snapshot is taken before stepping, so an item already present when Next is called is
        // never returned, even if it has the asked type.
        HashSet<PeartreeItem> before = new HashSet<PeartreeItem>(Items());
        // Within 900 frames a new item of the type must show; otherwise the test fails with the
        // type named.
        for (int i = 0; i < 900; i++)
        {
            PeartreeItem item = Items().FirstOrDefault(it => it.type == type && !before.Contains(it));
            if (item != null) return item;
            Engine.Frame();
        }
        throw new Xunit.Sdk.XunitException("no " + type + " dropped");
    }

    /// <summary>Stands the catcher under the item and runs until the item has met it.</summary>
    static void Catch(PeartreeItem item, System.Func<bool> caught)
    {
        // Only x is taken from the item; y is fixed at 0 and z at 1.
        Game.Find("Catcher").transform.position = new Vector3(item.transform.position.x, 0, 1);
        // Runs at most 300 frames. The caller decides what counts as met, such as the item being
        // destroyed or the score dropping, and the condition is asked once more after the loop so
        // a timeout fails with the item type named.
        for (int i = 0; i < 300 && !caught(); i++) Engine.Frame();
        Assert.True(caught(), "the catcher did not meet the " + item.type);
    }

    static string Face() { return Game.Get<SpriteRenderer>("FacePip").sprite.name; }

    [Fact]
    public void ALevelDropsAnItemEveryTwoSecondsThatHangsThenFalls()
    {
        // Level 0 leaves pearJuice off and level 1 turns it on. Before level 1, the scene is
        // restarted and FacePip is given a blank sprite, so FacePipNeutral afterwards shows that
        // starting the level set the face.
        Assert.False(StartLevel(0).pearJuice.enabled);
        Game.Start("peartree");
        Game.Get<SpriteRenderer>("FacePip").sprite = Blank();
        Host.Tap("Level1");
        PeartreeGameController game = Game.Get<PeartreeGameController>("PearTree");
        Assert.Equal("0/8", game.scoreText.text);
        Assert.True(game.pearJuice.enabled);
        Assert.Equal("FacePipNeutral", Face());
        Assert.Single(Items());

        PeartreeItem first = Items()[0];
        // The expected hang height rises with x: x = -6 gives 2.5, x = 0 gives 3, and x = 6 gives
        // 3.5. After 2 s the first item must sit there to one decimal, and a second item must have
        // dropped.
        float hang = (first.transform.position.x + 6) / 12 + 2.5f;
        Game.Wait(2);
        Assert.Equal(hang, first.transform.position.y, 1);
        Assert.Equal(2, Items().Length);
        Game.Wait(3f);
        // By 5 s the first item is either destroyed or more than a unit below where it hung.
        Assert.True(!first || first.transform.position.y < hang - 1);

        PeartreeItem spider = Next(ItemType.Spider);
        // With this level's default seed, four items exist when the first new spider is found.
        Assert.Equal(4, Items().Length);
        Game.Wait(2.3f);
        // 2.3 s after it appears, the spider shows its line and has come down to between -0.6 and
        // 0.5 in y.
        Assert.True(spider.spiderLine.enabled);
        Assert.InRange(spider.transform.position.y, -0.6f, 0.5f);
    }

    /// <summary>
    /// A 2 by 2 texture with a centred pivot, named so that it matches no FacePip name asserted in
    /// these tests.
    /// </summary>
    static Sprite Blank() { return Sprite.Create(new Texture2D(2, 2) { name = "other" }, new Rect(0, 0, 2, 2), Vector2.one / 2); }

    [Fact]
    public void TiltWalksTheCatcherWithItsWalkAnimation()
    {
        Game.Start("peartree");
        Transform catcher = Game.Find("Catcher").transform;
        SpriteAnimation walk = Game.Get<SpriteAnimation>("Velnetia");
        // A tilt of -0.3 walks the catcher left. After 0.5 s it stands at -3.2, with the walk
        // animation playing reversed at a sprite speed of 18.
        Host.Execute("tilt -0.3 0");
        Game.Wait(0.5f);
        Assert.Equal(-3.2f, catcher.position.x, 2);
        Assert.True(walk.playing && walk.reverse);
        Assert.Equal(18f, walk.spriteSpeed, 2);

        // A tilt of 0.03 leaves the catcher at -3.2 and sets spriteSpeed to 0.
        Host.Execute("tilt 0.03 0");
        Game.Wait(0.5f);
        Assert.Equal(-3.2f, catcher.position.x, 2);
        Assert.Equal(0f, walk.spriteSpeed);

        Host.Execute("tilt 0.3 0");
        Assert.False(walk.reverse);
        Game.Wait(4);
        // After 4 s at a tilt of 0.3, the catcher is at x 8 or more but not past the right screen
        // edge, as the main camera maps it into world space.
        Assert.InRange(catcher.position.x, 8, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x);
    }

    [Fact]
    public void CaughtPearsCountAndShowAndASpiderStealsOne()
    {
        PeartreeGameController game = StartLevel(1);
        PeartreeItem pear = Next(ItemType.Pear);
        // A caught pear is destroyed, so the condition is the destroyed-object check. The score of
        // 1, the 1/8 text, the first pear icon and a face name containing Happy must all follow.
        Catch(pear, () => !pear);
        Assert.Equal(1, game.score);
        Assert.Equal("1/8", game.scoreText.text);
        Assert.True(game.pears[0].activeSelf);
        Assert.Contains("Happy", Face());

        PeartreeItem spider = Next(ItemType.Spider);
        Assert.Equal("FacePipScared", Face());
        // A spider catch is detected by the score falling back to 0, not by destruction.
        Catch(spider, () => game.score == 0);
        Assert.False(game.pears[0].activeSelf);
        // The theft keeps the scared face.
        Assert.Equal("FacePipScared", Face());
        // Within 1.1 s of the theft the face returns to FacePipNeutral.
        Game.Wait(1.1f);
        Assert.Equal("FacePipNeutral", Face());
    }

    [Fact]
    public void ACaughtGiftSendsExtraPearsThatCountWhenTheyArrive()
    {
        PeartreeGameController game = StartLevel(1);
        PeartreeItem gift = Next(ItemType.Gift);
        int score = game.score;
        Catch(gift, () => !gift);
        // A gift counts one point at the catch. The ExtraPear clone is looked up at once and must
        // be gone 2 s later. By then it has added a second point and pearCounter stands at 1.
        Assert.Equal(score + 1, game.score);
        GameObject extra = Game.Find("ExtraPear(Clone)");
        Game.Wait(2);
        Assert.False(extra);
        Assert.Equal(score + 2, game.score);
        Assert.Equal(1, game.pearCounter);
    }

    [Fact]
    public void FivePearsCollapseTheFourShown()
    {
        PeartreeGameController game = StartLevel(2);
        // Four AddScore(2) calls light all four pear icons. The fifth resets pearCounter to 0 at
        // once, while the icons go dark only within 1.2 s.
        for (int i = 0; i < 4; i++) game.AddScore(2);
        Assert.All(game.pears, p => Assert.True(p.activeSelf));
        game.AddScore(2);
        Assert.Equal(0, game.pearCounter);
        Game.Wait(1.2f);
        Assert.All(game.pears, p => Assert.False(p.activeSelf));
    }

    [Fact]
    public void AMissedItemSoundsAndIsRemoved()
    {
        StartLevel(0);
        PeartreeItem first = Items()[0];
        // Steps at most 300 frames until the first item is below -1.5 in y. By then its last
        // one-shot must be one of its negativeSFX clips, and the item itself lives up to 1.6 s
        // longer.
        for (int i = 0; i < 300 && first.transform.position.y >= -1.5f; i++) Engine.Frame();
        Assert.Contains(first.GetComponent<AudioSource>().lastOneShot, first.negativeSFX);
        Assert.True(first);
        Game.Wait(1.6f);
        Assert.False(first);
    }

    [Fact]
    public void WhenAllItemsAreGoneTheWinScreenShowsAndTheBannerReloads()
    {
        PeartreeGameController game = StartLevel(0);
        // After 22 s of level 0, no items remain, the win screen and banner show, the cake is off
        // and the player object is hidden. Three seconds later the controller is destroyed,
        // ScoreLabel holds a single space, and WinScreen is inactive.
        Game.Wait(22);
        Assert.Empty(Items());
        Assert.True(game.winScreen.activeSelf && game.winBanner.activeSelf);
        Assert.False(game.winTaart.enabled);
        Assert.False(game.playerTrans.gameObject.activeSelf);
        Game.Wait(3);
        Assert.False(game);
        Assert.Equal(" ", Game.Get<UILabel>("ScoreLabel").text);
        Assert.False(Game.Find("WinScreen").activeSelf);
    }

    [Fact]
    public void TheLevelMenuItemStopsTheLevel()
    {
        PeartreeGameController game = StartLevel(2);
        Game.Wait(3);
        Assert.NotEmpty(Items());
        // LevelMenu removes the items at once and blanks the score text to a space, and no item
        // drops over the next 5 s.
        Host.Tap("LevelMenu");
        Assert.Empty(Items());
        Assert.Equal(" ", game.scoreText.text);
        Game.Wait(5);
        Assert.Empty(Items());
    }

    [Fact]
    public void TheDropOrderHoldsTheLevelsCountsWithNoSpidersSideBySide()
    {
        Game.Start("peartree");
        PeartreeGameController game = Game.Get<PeartreeGameController>("PearTree");
        for (int seed = 1; seed <= 20; seed++)
            for (int level = 0; level < 3; level++)
            {
                // Random is reseeded before each build, so every seed and level pair is
                // repeatable. The 20 seeds over 3 levels give 60 orders, each checked for the
                // level's pear, gift and spider counts and for no two spiders in a row.
                Random.InitState(seed);
                game.level = level;
                Host.Send("PearTree", "buildDropOrder");
                ItemType[] order = game.dropOrder;
                PeartreeGameController.LevelData data = game.levelData[level];
                Assert.Equal(data.pears, order.Count(t => t == ItemType.Pear));
                Assert.Equal(data.gifts, order.Count(t => t == ItemType.Gift));
                Assert.Equal(data.spiders, order.Count(t => t == ItemType.Spider));
                for (int i = 1; i < order.Length; i++)
                    Assert.False(order[i] == ItemType.Spider && order[i - 1] == ItemType.Spider, "spiders side by side at " + i);
            }
    }

    [Fact]
    public void TheCakeFollowsScoreOverPears()
    {
        PeartreeGameController game = StartLevel(0);
        // Each score maps to a cake sprite name, with an empty name meaning the cake is disabled
        // after endscore is sent.
        foreach (var c in new[] { new { score = 0, cake = "" }, new { score = 1, cake = "cakeSmall" }, new { score = 2, cake = "cakeMiddle" }, new { score = 4, cake = "cakeBig" } })
        {
            game.score = c.score;
            Host.Send("PearTree", "endscore");
            Assert.Equal(c.cake, game.winTaart.enabled ? game.winTaart.sprite.name : "");
        }

        // A fresh level 0 at score 5 plus AddScore(2) ends the level within 1.1 s and shows the
        // big cake.
        game = StartLevel(0);
        game.score = 5;
        game.AddScore(2);
        Game.Wait(1.1f);
        Assert.Empty(Items());
        Assert.True(game.winScreen.activeSelf);
        Assert.Equal("cakeBig", game.winTaart.sprite.name);
    }

    [Fact]
    public void EachGiftGivesOneMorePearThanTheLast()
    {
        PeartreeGameController game = StartLevel(2);
        // Three AddScore(1) calls give scores of 1, 3 and 6. The six extra pear objects then carry
        // orders 0.3; 0.3, 0.5; and 0.3, 0.5, 0.7, rounded to two places and in scene order.
        int[] scores = { 1, 3, 6 };
        for (int i = 0; i < 3; i++)
        {
            game.AddScore(1);
            Assert.Equal(scores[i], game.score);
        }
        pearTreeExtraPear[] extra = Engine.SceneObjects().Select(g => g.GetComponent<pearTreeExtraPear>()).Where(e => e).ToArray();
        Assert.Equal(new[] { 0.3f, 0.3f, 0.5f, 0.3f, 0.5f, 0.7f }, extra.Select(e => (float)System.Math.Round(e.order, 2)));
    }

    static SpriteAnimation Animation()
    {
        Game.Start("peartree");
        GameObject go = new GameObject("Animated");
        SpriteAnimation anim = go.AddComponent<SpriteAnimation>();
        anim.spriteRenderer = go.AddComponent<SpriteRenderer>();
        // Four one-pixel frames named f0 to f3 at 15 fps, so the sprite name alone shows which
        // frame is on screen.
        anim.animations.Add(new SpriteAnimationClip { key = "run", frames = Enumerable.Range(0, 4).Select(i => Sprite.Create(new Texture2D(1, 1) { name = "f" + i }, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray(), fps = 15 });
        return anim;
    }

    /// <summary>The frames shown over the next frames of the game (15 fps clips step every other frame).</summary>
    static string Frames(SpriteAnimation anim, int count)
    {
        // One game frame is stepped before each read, so the first name is the sprite after a
        // frame, not the one shown at the call.
        return string.Join(" ", Enumerable.Range(0, count).Select(i => { Engine.Frame(); return anim.spriteRenderer.sprite.name; }));
    }

    [Fact]
    public void SpriteAnimationLoopsPlaysOnceWaitsAndReverses()
    {
        SpriteAnimation anim = Animation();
        anim.playWithKey("run", true);
        Assert.Equal("f0", anim.spriteRenderer.sprite.name);
        // Looping at 15 fps, each frame holds for two game frames, and f3 wraps to f0.
        Assert.Equal("f0 f1 f1 f2 f2 f3 f3 f0 f0 f1", Frames(anim, 10));
        Assert.True(anim.playing);

        anim.playWithKey("run", false);
        // Played once, the clip ends held on f3 and playing turns false.
        Assert.Equal("f0 f1 f1 f2 f2 f3 f3 f3 f3", Frames(anim, 9));
        Assert.False(anim.playing);

        anim.playWithKey("run", false, false, 0.15f);
        // With a 0.15 s delay, f3 holds for four game frames before the clip restarts at f0.
        Assert.Equal("f3 f3 f3 f3 f0 f0 f1", Frames(anim, 7));

        // Played in reverse, the clip shows f3 at once, steps down, and ends held on f0.
        anim.playWithKey("run", false, true, 0);
        Assert.Equal("f3", anim.spriteRenderer.sprite.name);
        Assert.Equal("f3 f2 f2 f1 f1 f0 f0 f0", Frames(anim, 8));
        Assert.False(anim.playing);

        anim.playWithKey("run", true, false, 0, true);
        // At spriteSpeed 30 the clip advances one frame per game frame. After playReverse(true) it
        // steps back from f2 to f1 and f0, then wraps to f3.
        anim.spriteSpeed = 30;
        Assert.Equal("f1 f2", Frames(anim, 2));
        anim.playReverse(true);
        Assert.Equal("f1 f0 f3", Frames(anim, 3));
        Assert.True(anim.reverse);
    }
}
