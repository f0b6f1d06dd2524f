/*
 * Loads the maze scene, either from the saved maze JSON or as a generated maze, and checks how its
 * parts behave. The ball is rolled by setting input axes and stepping engine frames. The tests
 * then check tile building, the timer, pickups, score ratings, checkpoints, goals, lives, the
 * pause state and signal senders. They also check the PlayerPrefs keys written at the end of a
 * game and that each saved module's Serialize gives back what Parse loaded. Start sets
 * Scenes.generated only for the scene start, and Started waits until the ball has spawned so that
 * most tests begin with the timer running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Garralia.MazeGame.Game;
using Garralia.MazeGame.Game.Modules;
using Garralia.MazeGame.Maze;
using Garralia.MazeGame.Maze.Algorithms;
using UnityEngine;
using Xunit;
using PickupRating = Garralia.MazeGame.Game.MZPickupController.SetRatingData.Type;
using TimerRating = Garralia.MazeGame.Game.MZTimeController.Score.SetRatingData.Type;
using Send = Garralia.MazeGame.Game.MZSignalSender.SendType;

public class MazeTests
{
    // Saved maze, world positions after MZRotateMaze (0, 90, 0) and MZPositionMaze (-2, 0, 3):
    // spawn Tile_0_2; Vertical -1 rolls over coins Tile_1_2..Tile_3_2, checkpoint Tile_5_2 and the
    // wrong goal Tile_6_2; Horizontal 1 over the coin Tile_0_1 onto the goal Tile_0_0.
    static MZPlayer Start(bool generatedMaze = false)
    {
        // The flag is reset in finally, even if starting fails, so a generated maze never carries
        // over into the next test.
        Scenes.generated = generatedMaze;
        try { Game.Start("maze"); }
        finally { Scenes.generated = false; }
        return Game.Get<MZPlayer>("Ball");
    }

    /// <summary>
    /// 1.1 s is past the spawn delay: the ball is still waiting at 0.8 s and on the spawn tile at
    /// 1.1 s.
    /// </summary>
    static MZPlayer Started() { MZPlayer player = Start(); Game.Wait(1.1f); return player; }

    static Vector3 At(string name) { return Game.Find(name).transform.position; }

    /// <summary>Holds an axis until the condition holds (at most ten seconds).</summary>
    static void Roll(string axis, float value, Func<bool> until)
    {
        Input.SetAxis(axis, value);
        // 300 frames of 1/30 s is ten seconds. The condition is tested before each frame, and the
        // axis stays set after returning.
        for (int i = 0; i < 300 && !until(); i++) Engine.Frame();
        Assert.True(until(), "rolled " + axis + " without reaching the condition");
    }

    static bool Active(string name) { return Host.Find(name).activeSelf; }
    static MZTimeController.Timer Clock() { return Game.Get<MZTimeController>("Timer").timer; }
    static Dictionary<string, object> D(object o) { return (Dictionary<string, object>)o; }

    [Fact]
    public void SavedMazeIsBuiltTurnedPlacedWithItsDataInForce()
    {
        Start();
        Transform maze = Game.Find("Maze").transform;
        Assert.Equal(90f, maze.eulerAngles.y, 2);
        Assert.Equal(new Vector3(-2, 0, 3), maze.position);
        Assert.Equal(new Vector3(0, 0, 3), At("Tile_0_2"));
        Assert.NotNull(Game.Get<MZSpawnPoint>("Tile_0_2"));
        // The saved size (7 by 5, 25 tiles) replaces the scene's 7 by 7; kind n builds tilePrefabs[n - 1].
        Assert.Equal(new[] { 7, 5 }, new[] { 0, 1 }.Select(Game.Get<MZMazeGenerator>("Maze").tiles.GetLength));
        Assert.Equal(25, maze.childCount);
        Assert.Equal("CoinTile SpawnTile CheckpointTile GoalTile FlowerTile", string.Join(" ", new[] { "1_2", "0_2", "5_2", "0_0", "6_0" }.Select(t => Game.Get<MZTile>("Tile_" + t).tileName)));
        Assert.True(Clock().timeInSeconds == 30 && Clock().update.type == MZTimeController.Timer.UpdateType.EveryNSeconds);
        MZPickupController.SetRatingData rating = Game.Get<MZPickupController>("Pickups").setRatingData;
        Assert.True(rating.type == PickupRating.SetEvenly && rating.ratingRank == 1);
        MZGoal wrong = Game.Get<MZGoal>("Tile_6_2");
        Assert.False(wrong.correctGoal || wrong.endGameOnTrigger);
        Assert.True(Game.Get<MZGoal>("Tile_0_0").correctGoal);
        // The flower's child offset comes from the saved data.
        Assert.Equal(new Vector3(0.3f, 0.5f, -0.2f), Game.Find("Tile_6_0").transform.GetChild(0).localPosition);
        Vector2[] uv = Game.Get<MeshFilter>("Tile_4_0").sharedMesh.uv;
        // The mesh's UVs span half the texture's width.
        Assert.Equal(0.5f, uv.Max(u => u.x) - uv.Min(u => u.x), 3);

        // A generated maze has no loader: it builds one spawn tile per cell equal to 1 in
        // MZAlgLine.maze and keeps the scene's 60 s timer.
        Start(true);
        Assert.Null(Game.Get<MZMazeLoader>("Maze"));
        MZTile[] tiles = Game.Find("Maze").GetComponentsInChildren<MZTile>();
        Assert.Equal(Game.Get<MZAlgLine>("Maze").maze.Cast<int>().Count(c => c == 1), tiles.Length);
        Assert.All(tiles, t => Assert.Equal("SpawnTile", t.tileName));
        Assert.Equal(60f, Clock().timeInSeconds);
    }

    [Fact]
    public void AfterTheStartDelayThePlayerAppearsAtTheSpawnPointAndTheTimerRuns()
    {
        MZPlayer player = Start();
        Game.Wait(0.8f);
        // Before spawning, the ball waits at (0, 2, 0) with the timer at 0 and the trophy shown.
        Assert.Equal(new Vector3(0, 2, 0), player.transform.position);
        Assert.True(Clock().timeLeftInSeconds == 0 && Active("Trophy"));
        Game.Wait(0.3f);
        Assert.Equal(At("Tile_0_2"), player.transform.position);
        Assert.True(Clock().timeLeftInSeconds == 30 && !Active("Trophy"));
        Game.Wait(2);
        // Two seconds take 2 off the 30 s timer.
        Assert.Equal(28f, Clock().timeLeftInSeconds);
    }

    [Fact]
    public void KeysPushTheBallItsSoundFollowsSpeedAndBrakingSendsTheSignal()
    {
        MZPlayer player = Started();
        Rigidbody body = player.GetComponent<Rigidbody>();
        AudioSource audio = player.GetComponent<AudioSource>();
        // A sound on another object follows the body named in its field.
        GameObject other = new GameObject("OtherSound");
        MZChangeVolumeOnVelocity follow = other.AddComponent<MZChangeVolumeOnVelocity>();
        follow.audioSource = other.AddComponent<AudioSource>();
        follow.rigidBody = body;
        follow.maximumVelocity = 8;
        follow.maximumVolume = 1;
        Input.SetAxis("Horizontal", -1);
        Game.Wait(0.5f);
        Assert.True(body.velocity.x < -4 && player.transform.position.x < -1);
        // The factor is speed over maximumVelocity 8. At speed 4 it is 0.5, giving volume 0.55 and
        // pitch 1.15; the other sound, with maximumVolume 1, is just the factor.
        float factor = body.velocity.magnitude / 8;
        Assert.Equal(0.1f + 0.9f * factor, audio.volume, 2);
        Assert.Equal(0.8f + 0.7f * factor, audio.pitch, 2);
        Assert.Equal(factor, follow.audioSource.volume, 2);
        // No dust appears while accelerating; reversing the axis brakes and the dust appears
        // within 0.1 s.
        Assert.Null(Host.Find("Dust(Clone)"));
        Input.SetAxis("Horizontal", 1);
        Game.Wait(0.1f);
        Assert.NotNull(Host.Find("Dust(Clone)"));

        // Held on both axes, neither speed passes maxSpeed (10), though force and drag would give 14.
        Input.SetAxis("Horizontal", -1);
        Input.SetAxis("Vertical", 1);
        Game.Wait(4);
        // Only z is required to be above 9, showing it reached the 10 limit.
        Assert.True(body.velocity.x >= -10 && body.velocity.z <= 10 && body.velocity.z > 9, body.velocity.ToString("R"));
        // With no control for this platform the keys add no force.
        player.GetComponent<MZPlayerMovementMotor>().controls[0].targets[0] = MZPlayerMovementMotor.Controls.BuildTargets.Other;
        Game.Wait(0.1f);
        // Once the force stops, 0.1 s of drag leaves x only slightly short of -10.
        Assert.True(body.velocity.x > -10 && body.velocity.x < -9, body.velocity.ToString("R"));
    }

    [Fact]
    public void RollingOverACoinScoresRatesSparklesAndRemovesIt()
    {
        Started();
        MZScoreManager score = MZScoreManager.instance;
        GameObject coin = Game.Find("Tile_1_2").transform.GetChild(0).gameObject;
        // Rolls down the column until the first coin on Tile_1_2 is counted.
        Roll("Vertical", -1, () => score.currentScore > 0);
        // The share rating (rank 1) stands: the score thresholds no longer apply.
        Assert.True(score.currentScore == 10 && score.currentRating == 1 && score.currentRatingRank == 1);
        MZPickupController pickups = Game.Get<MZPickupController>("Pickups");
        // One of the maze's four coins has been taken.
        Assert.True(pickups.totalPickedUp == 1 && pickups.totalPickups == 4);
        // The sparkle spawns at the coin, and the coin is destroyed between 0.9 and 1.1 s later.
        Assert.Equal(coin.transform.position, At("Sparkle(Clone)"));
        Game.Wait(0.9f);
        Assert.True(coin != null);
        Game.Wait(0.2f);
        Assert.True(coin == null);
    }

    [Fact]
    public void DyingAfterTheCheckpointRespawnsThereUntilNoLivesAreLeft()
    {
        MZPlayer player = Started();
        // Reaching the wrong goal Tile_6_2 costs no life, since it neither is correct nor ends the
        // game.
        Roll("Vertical", -1, () => player.transform.position.z <= At("Tile_6_2").z + 0.4f);
        Assert.Equal(2, player.lives);
        // Rolling on loses a life, and the ball respawns at checkpoint Tile_5_2 with zero
        // velocity.
        Roll("Vertical", -1, () => player.lives == 1);
        Assert.Equal(At("Tile_5_2"), player.transform.position);
        Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);
        Assert.False(Active("LosePanel"));
        // Losing the last life shows the lose panel and not the win panel.
        Roll("Vertical", -1, () => player.lives == 0);
        Assert.True(Active("LosePanel") && !Active("WinPanel"));
    }

    [Fact]
    public void ReachingTheGoalWinsStopsThePlayerAndSavesTheLevelData()
    {
        MZPlayer player = Started();
        Roll("Horizontal", 1, () => Active("WinPanel"));
        Assert.True(Active("Trophy"));
        Vector3 at = player.transform.position;
        Game.Wait(0.5f);
        Assert.Equal(at, player.transform.position);
        int[] expected = { 1, 1, 10, 10, 1, 1 };
        string[] keys = { "played", "completed", "score", "highscore", "rating", "highscorerating" };
        // The default 99 tells a missing key apart from a saved value; each key carries the maze_
        // prefix.
        Assert.Equal(expected, keys.Select(k => PlayerPrefs.GetInt("maze_" + k, 99)));
    }

    [Fact]
    public void LettingTheTimerRunOutLosesTheGame()
    {
        Started();
        // With 2 s left, the game is still running at 1.5 s and lost by 2.5 s.
        Clock().timeLeftInSeconds = 2;
        Game.Wait(1.5f);
        Assert.False(Active("LosePanel"));
        Game.Wait(1);
        Assert.True(Active("LosePanel"));
    }

    [Fact]
    public void WhilePausedTheTimerStopsAndTheBallCannotMove()
    {
        MZPlayer player = Started();
        Input.SetAxis("Horizontal", -1);
        Host.Send("GameManager", "PauseGame");
        Assert.True(Active("PausePanel"));
        float left = Clock().timeLeftInSeconds;
        Vector3 at = player.transform.position;
        Game.Wait(2);
        Assert.True(left == Clock().timeLeftInSeconds && at == player.transform.position);
        Host.Send("GameManager", "ResumeGame");
        Assert.False(Active("PausePanel"));
        Game.Wait(1);
        // The axis is still held, so after resuming the ball moves left and the timer loses one
        // second per second again.
        Assert.True(player.transform.position.x < at.x);
        Assert.Equal(left - 1, Clock().timeLeftInSeconds);
    }

    /// <summary>Numbers as doubles, lists for arrays, keys sorted: JSON text to compare.</summary>
    static string Normal(object value) { return JsonSerializer.Serialize(Plain(value)); }

    /// <summary>
    /// Dictionaries are checked first, and strings before IEnumerable, because a string is also
    /// enumerable. Other numbers become doubles, so an int 30 and a float 30 serialize alike.
    /// </summary>
    static object Plain(object value)
    {
        if (value is IDictionary<string, object>) return new SortedDictionary<string, object>(((IDictionary<string, object>)value).ToDictionary(p => p.Key, p => Plain(p.Value)));
        if (value is string || value is bool || value == null) return value;
        if (value is IEnumerable) return ((IEnumerable)value).Cast<object>().Select(Plain).ToList();
        return Convert.ToDouble(value);
    }

    [Fact]
    public void SerializeGivesBackWhatWasLoaded()
    {
        Start();
        // The parsed file gives the expected dictionaries for each module.
        var saved = MZMazeLoader.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "mazes", "maze.json")));
        var outDict = new Dictionary<string, object>();
        MZTimeController timer = Game.Get<MZTimeController>("Timer");
        Assert.Equal("timecontroller", timer.Serialize(out outDict));
        Assert.Equal(Normal(saved["timecontroller"]), Normal(outDict));
        // addScoreData is written without an amount key.
        Assert.False(D(D(outDict["score"])["addScoreData"]).ContainsKey("amount"));
        // The saved evenly rating (its save flag on) replaces the scene's maximum 4 and is written back.
        MZPickupController pickups = Game.Get<MZPickupController>("Pickups");
        Assert.Equal(3, pickups.setRatingData.setEvenlyData.maximumRating);
        Assert.Equal("pickupctrl", pickups.Serialize(out outDict));
        Assert.Equal(Normal(saved["pickupctrl"]), Normal(outDict));
        foreach (Dictionary<string, object> entry in ((List<object>)saved["objects"]).Select(D))
        {
            // Finds the module on the tile at the entry's x and y whose type name equals the
            // entry's type. x and y are removed because the module's own Serialize does not
            // include them.
            var part = Game.Find("Tile_" + entry["x"] + "_" + entry["y"]).GetComponentsInChildren<MZSerializableObject>().Single(o => o.GetType().Name == (string)entry["type"]);
            entry.Remove("x");
            entry.Remove("y");
            Assert.Equal(Normal(entry), Normal(part.Serialize()));
        }

        // Turning a save flag off drops the matching field from the output.
        timer.timer.saveTimeInSeconds = false;
        timer.Serialize(out outDict);
        Assert.False(D(outDict["timer"]).ContainsKey("timeInSeconds"));
        pickups.setRatingData.setEvenlyData.save = false;
        pickups.Serialize(out outDict);
        Assert.False(D(D(outDict["setRatingData"])["setEvenlyData"]).ContainsKey("maximumRating"));

        // A child position with more than one decimal comes back whole.
        MZSaveTileChildPosition flower = Game.Find("Tile_6_0").GetComponentsInChildren<MZSaveTileChildPosition>().Single();
        Vector3 at = new Vector3(0.37f, 0.125f, -0.2f);
        flower.transform.localPosition = at;
        Dictionary<string, object> data = flower.Serialize();
        flower.transform.localPosition = Vector3.zero;
        flower.Parse(data);
        // 0.37 and 0.125 come back exact after the round trip.
        Assert.Equal(at, flower.transform.localPosition);
    }

    [Fact]
    public void ScoreThresholdsRaiseAndLowerTheRatingAndSetRatingFollowsRank()
    {
        Started();
        MZScoreManager score = MZScoreManager.instance;
        // SaveOnUpdated saves the rating whenever it rises.
        Game.Get<MZSaveLevelData>("LevelData").levelRating.saveType = MZSaveLevelData.ScoreSaveData.ScoreSaveType.SaveOnUpdated;
        // Thresholds 10, 20, 30, 40 give ratings 1 to 4.
        foreach (int[] step in new[] { new[] { 25, 2 }, new[] { -16, -1 }, new[] { 41, 4 }, new[] { -35, 1 } })
        {
            // The expected ratings match a score running 25, 9, 50 and 15 against thresholds 10 to
            // 40; 9 is below every threshold and gives -1.
            if (step[0] > 0) score.IncreaseScore(step[0]); else score.DecreaseScore(step[0]);
            Assert.Equal(step[1], score.currentRating);
        }
        // A raise or a lower rank number is taken; a higher rank number stops the thresholds.
        foreach (int[] step in new[] { new[] { 3, 1, 3 }, new[] { 2, 1, 3 }, new[] { 1, 0, 1 } })
        {
            score.SetRating(step[0], step[1]);
            Assert.Equal(step[2], score.currentRating);
            // IncreaseScore(0) reruns the threshold check without changing the score, showing that
            // the rating just set holds.
            score.IncreaseScore(0);
        }
        // Saved on each rise, a ranked one too: the 3 set above, not the 4 the thresholds reached.
        Assert.Equal(3, PlayerPrefs.GetInt("maze_rating", 99));
        score.SetRating(4, 1);
        score.IncreaseScore(30);
        Assert.Equal(4, score.currentRating);
    }

    [Fact]
    public void PickupAndTimerRatingTypesRateAHalf()
    {
        Started();
        // Two coins give 20 points, so the share is 2 of 4.
        Roll("Vertical", -1, () => MZScoreManager.instance.currentScore == 20);
        var pickups = Game.Get<MZPickupController>("Pickups");
        var timer = Game.Get<MZTimeController>("Timer");
        timer.timer.timeLeftInSeconds = 15;
        timer.score.enabled = true;
        timer.score.type = MZTimeController.Score.ScoreType.SetRating;
        var p = pickups.setRatingData;
        var t = timer.score.setRatingData;
        p.setEvenlyData.minimumRating = t.setEvenlyData.minimumRating = 1;
        p.setEvenlyData.maximumRating = t.setEvenlyData.maximumRating = 4;
        p.setFixedData.everyPercentage = t.setFixedData.everyPercentage = 20;
        p.setCustomData.percentages = t.setCustomData.percentages = new[] { 25f, 50f, 75f };
        // Share 2 of 4 and time 15 of 30 are both 50 percent; each case starts from no rating.
        foreach (int c in new[] { 0, 1, 2, 3 })
        {
            // Cases 0 and 1 both use rating type 0, with rounding up only in case 1. Evenly over 1
            // to 4 at 50 percent gives 2 rounded down and 3 rounded up; cases 2 and 3 use types 1
            // and 2.
            p.type = (PickupRating)Math.Max(0, c - 1);
            t.type = (TimerRating)Math.Max(0, c - 1);
            p.setEvenlyData.roundUp = t.setEvenlyData.roundUp = c == 1;
            foreach (Action rate in new Action[] { () => pickups.SendMessage("SaveRating"), timer.CheckScoreUpdate })
            {
                // OnGameStart on the score object resets the rating before each rate call.
                Game.Find("Score").SendMessage("OnGameStart");
                rate();
                Assert.Equal(c == 1 ? 3 : 2, MZScoreManager.instance.currentRating);
            }
        }
    }

    [Fact]
    public void EveryNSecondsKeepsTheRemainderAndEveryNFramesTakesAllItsFrames()
    {
        Started();
        MZTimeController.Timer timer = Clock();
        // elapsedTime is cleared so that time left over from earlier frames does not add a tick.
        timer.update.intervalSeconds = 0.05f;
        timer.update.elapsedTime = 0;
        float left = timer.timeLeftInSeconds;
        Game.Wait(1);
        // Frames of 1/30 s: a 0.05 s tick every frame and a half, 20 a second, not 15.
        Assert.InRange(left - timer.timeLeftInSeconds, 0.949f, 1.001f);

        timer.update.type = MZTimeController.Timer.UpdateType.EveryNFrames;
        timer.update.intervalFrames = 3;
        timer.update.elapsedTime = 0;
        left = timer.timeLeftInSeconds;
        Game.Wait(1);
        // A tick every fourth frame takes off four frames: 7 ticks in 30 frames, 28 frames' time.
        Assert.Equal(28 / 30f, left - timer.timeLeftInSeconds, 3);
    }

    [Fact]
    public void ARevisitedCheckpointMovesToTheEnd()
    {
        MZPlayer player = Started();
        MZCheckPoint a = Game.Get<MZCheckPoint>("Tile_5_2"), b = Game.Get<MZCheckPoint>("Tile_0_4");
        // Entering a, b, a, a leaves b then a: a revisited checkpoint is moved to the end, not
        // listed twice.
        foreach (MZCheckPoint c in new[] { a, b, a, a }) c.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(new[] { b, a }, MZCheckPoint.GetCheckPointsOf(player));
    }

    /// <summary>A sender whose receivers each switch on their own target after their delay.</summary>
    static MZSignalSender Sender(Send type, params float[] delays)
    {
        // DestroySenderGameObject destroys the owner's object when sending finishes, which is why
        // owner becomes null.
        var finished = new MZSignalSender.OnFinished { action = MZSignalSender.OnFinished.FinishedActionType.DestroySenderGameObject };
        return new MZSignalSender { sendType = type, onFinished = finished, receivers = delays.Select(d =>
        {
            GameObject target = new GameObject("Target");
            // Targets start inactive, so an active target shows its receiver fired.
            target.SetActive(false);
            GameObject receiver = new GameObject("Receiver");
            receiver.AddComponent<MZModule_EnableGameObjects>().gameObjects = new[] { target };
            return new MZSignalSender.ReceiverItem { receiver = receiver, delay = d };
        }).ToArray() };
    }

    static GameObject Target(MZSignalSender.ReceiverItem item) { return item.receiver.GetComponent<MZModule_EnableGameObjects>().gameObjects[0]; }

    [Fact]
    public void SignalSenderWaitsImmediatelyOrInSequenceAndFiresOnlyOnce()
    {
        Started();
        foreach (Send type in new[] { Send.Immediately, Send.Sequential })
        {
            MonoBehaviour owner = new GameObject("Sender").AddComponent<MZGameObjectReference>();
            MZSignalSender sender = Sender(type, 0.5f, 1);
            Assert.True(sender.SendSignals(owner));
            Game.Wait(0.6f);
            Assert.True(Target(sender.receivers[0]).activeSelf && !Target(sender.receivers[1]).activeSelf);
            Game.Wait(0.5f);
            // Immediately: both delays run at once, done after the longest; Sequential: one after the other.
            Assert.Equal(type == Send.Immediately, Target(sender.receivers[1]).activeSelf);
            Assert.Equal(type == Send.Immediately, owner == null);
            Game.Wait(0.5f);
            Assert.True(Target(sender.receivers[1]).activeSelf && owner == null);
        }

        MonoBehaviour manager = Game.Get<MZGameManager>("GameManager");
        MZSignalSender once = Sender(Send.Immediately, 0);
        once.onlyOnce = true;
        once.onFinished.action = MZSignalSender.OnFinished.FinishedActionType.None;
        GameObject target = Target(once.receivers[0]);
        // A zero delay fires at once. With onlyOnce, a second send still returns true but does not
        // switch the target on again.
        Assert.True(once.SendSignals(manager) && target.activeSelf);
        target.SetActive(false);
        Assert.True(once.SendSignals(manager));
        Game.Wait(0.1f);
        Assert.False(target.activeSelf);
        // A sender with no receivers returns false.
        Assert.False(Sender(Send.Immediately).SendSignals(manager));
    }

    [Fact]
    public void LevelDataKeysFollowEachPrefixType()
    {
        Started();
        MZSaveLevelData data = Game.Get<MZSaveLevelData>("LevelData");
        // The None prefix gives keys such as _score, and SavedMaze takes the value stored under
        // savedMazeKey as its prefix. Keys left unchanged keep maze_, and score 20 gives rating 2.
        data.levelScore.playerPrefsPrefixType = MZSaveLevelData.PlayerPrefsPrefixType.None;
        data.levelHighscore.playerPrefsPrefixType = MZSaveLevelData.PlayerPrefsPrefixType.SavedMaze;
        PlayerPrefs.SetString(data.savedMazeKey, "maze7");
        MZScoreManager.instance.IncreaseScore(20);
        Host.Send("GameManager", "EndGame", true);
        Assert.Equal(20, PlayerPrefs.GetInt("_score", 99));
        Assert.Equal(20, PlayerPrefs.GetInt("maze7_highscore", 99));
        Assert.Equal(2, PlayerPrefs.GetInt("maze_rating", 99));
        Assert.Equal(1, PlayerPrefs.GetInt("maze_completed", 99));
    }
}
