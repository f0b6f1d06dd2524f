/*
 * Builds the maze scene from components wired together by signals. A game manager's start, win,
 * lose, pause and resume signals reach child receivers that show or hide the UI panels and the
 * trophy. A ball player, player controller, score, coin pickups, a 60-second timer and six saved
 * level values are set up alongside it. The maze object holds the generator with six tile prefabs,
 * the line algorithm, an optional loader for the saved maze, and a rotation and position for the
 * built maze.
 */
using System.Collections.Generic;
using System.Linq;
using Garralia.MazeGame.Game;
using Garralia.MazeGame.Game.Modules;
using Garralia.MazeGame.Game.Utils;
using Garralia.MazeGame.Maze;
using Garralia.MazeGame.Maze.Algorithms;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The maze game: a ball rolled by the axes through the saved maze Resources/mazes/maze.json
    /// (tile kinds 1 floor, 2 coin, 3 spawn point, 4 checkpoint, 5 goal, 6 floor with a flower
    /// moved by saved data), or with --generated a line maze from MZAlgLine.
    /// </summary>
    public static void Maze()
    {
        // The camera sits 10 units above the origin and is turned 90° about x, so it looks
        // straight down on the maze.
        Camera cam = MainCamera("MainCamera", 6);
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.eulerAngles = new Vector3(90, 0, 0);

        GameObject ui = Obj("UI");
        GameObject win = SpriteObj("WinPanel", ui.transform).gameObject;
        GameObject lose = SpriteObj("LosePanel", ui.transform).gameObject;
        GameObject pause = SpriteObj("PausePanel", ui.transform).gameObject;
        // All three panels start hidden, and only the receivers below turn them on.
        foreach (GameObject panel in new[] { win, lose, pause }) panel.SetActive(false);
        // Shown before the game, hidden at its start, found again by reference on a win.
        GameObject trophy = SpriteObj("Trophy", ui.transform, 0, 2).gameObject;
        // Setting name through the component renames the trophy object itself to "trophy", the
        // same key the ShowWin reference asks for.
        trophy.AddComponent<MZGameObjectReference>().name = "trophy";
        Obj("References").AddComponent<MZGameObjectReferenceManager>();

        MZGameManager game = Obj("GameManager").AddComponent<MZGameManager>();
        game.startGameDelay = 1;
        // Each Switch is a child of the game manager. The start signal hides the trophy; win and
        // lose show their panels; pause and resume show and hide the same pause panel.
        Wire(game.signalSenders.gameStart, Switch("HideTrophy", game.transform, false, trophy));
        GameObject showWin = Switch("ShowWin", game.transform, true, win);
        showWin.GetComponent<MZModule_EnableGameObjects>().gameObjectReferences = new[] { new MZGameObjectReferenceManager.FindReference { use = true, key = "trophy" } };
        Wire(game.signalSenders.gameEndedWin, showWin);
        Wire(game.signalSenders.gameEndedLose, Switch("ShowLose", game.transform, true, lose));
        Wire(game.signalSenders.gamePaused, Switch("ShowPause", game.transform, true, pause));
        Wire(game.signalSenders.gameResumed, Switch("HidePause", game.transform, false, pause));

        MZPlayer player = Ball();
        MZPlayerController controller = Obj("PlayerController").AddComponent<MZPlayerController>();
        controller.player = player;
        controller.endGameOnPlayerDeath = true;
        // The ball spawns after the same one-second delay as the game start.
        controller.spawnPlayerDelay = game.startGameDelay;

        MZScoreManager score = Obj("Score").AddComponent<MZScoreManager>();
        // Four rating thresholds. At 10 points per coin, they fall at one, two, three and four
        // coins.
        score.scoreRating.ratings = new[] { 10, 20, 30, 40 };

        MZPickupController pickups = Obj("Pickups").AddComponent<MZPickupController>();
        pickups.pickupType = "coin";
        // The custom type is selected, so the custom percentages are the ones set for it.
        pickups.setRatingData.type = MZPickupController.SetRatingData.Type.SetCustom;
        pickups.setRatingData.ratingRank = 1;
        pickups.setRatingData.setEvenlyData.maximumRating = 4;
        pickups.setRatingData.setCustomData.percentages = new[] { 50f, 100f };
        pickups.saveData.saveOnPickedUp = true;

        MZTimeController timer = Obj("Timer").AddComponent<MZTimeController>();
        timer.timer.timeInSeconds = 60;

        MZSaveLevelData levelData = Obj("LevelData").AddComponent<MZSaveLevelData>();
        // The suffixes pair with saves by index, so the two arrays must stay in the same order.
        string[] suffixes = { "_played", "_completed", "_score", "_rating", "_highscore", "_highscorerating" };
        MZSaveLevelData.SaveData[] saves = { levelData.levelPlayed, levelData.levelCompleted, levelData.levelScore, levelData.levelRating, levelData.levelHighscore, levelData.levelHighscoreRating };
        for (int i = 0; i < saves.Length; i++)
        {
            saves[i].playerPrefsSuffix = suffixes[i];
            saves[i].playerPrefsPrefixType = MZSaveLevelData.PlayerPrefsPrefixType.SceneName;
            // Only entries that are ScoreSaveData get the save-on-complete type.
            if (saves[i] is MZSaveLevelData.ScoreSaveData) ((MZSaveLevelData.ScoreSaveData)saves[i]).saveType = MZSaveLevelData.ScoreSaveData.ScoreSaveType.SaveOnLevelComplete;
        }

        GameObject maze = Obj("Maze");
        MZMazeGenerator generator = maze.AddComponent<MZMazeGenerator>();
        generator.tilePrefabs = TilePrefabs();
        // MZAlgLine carves kind 1 only: on a generated line every tile is a spawn point.
        if (generated) generator.tilePrefabs[0] = generator.tilePrefabs[2];
        generator.width = 7;
        generator.height = 7;
        // The line length is set whether or not the saved maze is loaded.
        maze.AddComponent<MZAlgLine>().linelengthEditor = 10;
        // Without --generated, the maze is loaded from the "mazes" Resources folder.
        if (!generated) maze.AddComponent<MZMazeLoader>().resourcesFolder = "mazes";
        // The maze is turned 90° about y and then moved to (-2, 0, 3).
        maze.AddComponent<MZRotateMaze>().eulerangle = new Vector3(0, 90, 0);
        maze.AddComponent<MZPositionMaze>().position = new Vector3(-2, 0, 3);
    }

    /// <summary>The ball: rolled by the joystick axes, its sound following its speed, dust when it slows sharply.</summary>
    static MZPlayer Ball()
    {
        GameObject ball = Obj("Ball", null, 0, 2, 0);
        Rigidbody body = ball.AddComponent<Rigidbody>();
        // The ball starts 2 units up with drag 0.5. Its collider and movement both start switched
        // off.
        body.drag = 0.5f;
        SphereCollider sphere = ball.AddComponent<SphereCollider>();
        sphere.radius = 0.25f;
        sphere.enabled = false;
        MZPlayer player = ball.AddComponent<MZPlayer>();
        // The motor is fetched, not added, so it must already be on the ball once MZPlayer is
        // added; otherwise the lines below throw on a null motor.
        MZPlayerMovementMotor motor = ball.GetComponent<MZPlayerMovementMotor>();
        player.movement.motor = motor;
        player.movement.enabledOnStart = false;
        player.startLives = 2;
        // One joystick control for all build targets; this is the input the "key" command's axes
        // feed.
        motor.controls = new[] { new MZPlayerMovementMotor.Controls { type = MZPlayerMovementMotor.Controls.Type.Joystick, targets = new List<MZPlayerMovementMotor.Controls.BuildTargets> { MZPlayerMovementMotor.Controls.BuildTargets.All } } };
        motor.movement.acceleration = 10;

        AudioSource audio = ball.AddComponent<AudioSource>();
        audio.clip = Clip("roll");
        audio.loop = true;
        // The roll clip loops from the start, and the volume module maps speeds up to 8 onto
        // volume 0.1 to 1 and pitch 0.8 to 1.5.
        audio.Play();
        MZChangeVolumeOnVelocity volume = ball.AddComponent<MZChangeVolumeOnVelocity>();
        volume.audioSource = audio;
        volume.rigidBody = body;
        volume.maximumVelocity = 8;
        volume.minimumVolume = 0.1f;
        volume.maximumVolume = 1;
        volume.minimumPitch = 0.8f;
        volume.maximumPitch = 1.5f;

        ball.AddComponent<MZModule_InstantiateGameObjects>().gameObjects = new[] { Engine.Prefab("Dust", go => go.AddComponent<ParticleSystem>()) };
        MZOnVelocityChange bump = ball.AddComponent<MZOnVelocityChange>();
        bump.rigidBody = body;
        // The sender's only receiver is the ball itself, so a velocity change of 0.25 reaches the
        // ball's instantiate module, which spawns the Dust prefab.
        bump.velocityChanges = new[] { new MZOnVelocityChange.VelocityChangeData { signalSender = Sender(ball), velocityChange = 0.25f } };
        return player;
    }

    /// <summary>Tile kinds 1 to 6; each a skinned floor with MZTile.</summary>
    static GameObject[] TilePrefabs()
    {
        // The mesh carries only four corner UVs.
        Mesh mesh = new Mesh { name = "Floor", uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) } };
        // One sparkle prefab is shared by every coin.
        GameObject sparkle = Engine.Prefab("Sparkle", go => go.AddComponent<ParticleSystem>());
        // Array index is tile kind minus one: floor, coin, spawn, checkpoint, goal, flower.
        return new[]
        {
            Tile("FloorTile", mesh, null),
            Tile("CoinTile", mesh, go =>
            {
                // The coin floats 0.25 above its tile inside a 0.4 box.
                GameObject coin = Obj("Coin", go.transform, 0, 0.25f);
                coin.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
                MZPickup pickup = coin.AddComponent<MZPickup>();
                pickup.scoreValue = 10;
                pickup.type = "coin";
                coin.AddComponent<MZModule_InstantiateGameObjects>().gameObjects = new[] { sparkle };
                // The pickedUp signal goes back to the coin itself, whose instantiate module
                // spawns the sparkle.
                Wire(pickup.signalSenders.pickedUp, coin);
            }),
            Tile("SpawnTile", mesh, go => go.AddComponent<MZSpawnPoint>()),
            Tile("CheckpointTile", mesh, go =>
            {
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.size = Vector3.one * 0.5f;
                // The checkpoint box is a trigger, while the goal box below is solid.
                box.isTrigger = true;
                go.AddComponent<MZCheckPoint>();
            }),
            Tile("GoalTile", mesh, go =>
            {
                go.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
                MZGoal goal = go.AddComponent<MZGoal>();
                goal.wrongGoalData.damage.enabled = true;
                goal.wrongGoalData.damage.absoluteDamage = 100;
                // A wrong goal deals 100 damage after half a second, set against the ball's 2
                // lives.
                goal.wrongGoalData.damage.delay = 0.5f;
            }),
            Tile("FlowerTile", mesh, go => SpriteObj("Flower", go.transform, 0, 0.5f).gameObject.AddComponent<MZSaveTileChildPosition>()),
        };
    }

    static GameObject Tile(string name, Mesh mesh, System.Action<GameObject> build)
    {
        return Engine.Prefab(name, go =>
        {
            go.AddComponent<MZTile>();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            // The four rects are the quarters of the texture's UV square.
            go.AddComponent<MZRandomModelSkinner>().rects = new[] { new Rect(0, 0, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.5f), new Rect(0, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f) };
            if (build != null) build(go);
        });
    }

    /// <summary>A receiver that switches objects on or off when signalled.</summary>
    static GameObject Switch(string name, Transform parent, bool enable, params GameObject[] targets)
    {
        GameObject go = Obj(name, parent);
        MZModule_EnableGameObjects module = go.AddComponent<MZModule_EnableGameObjects>();
        module.enable = enable;
        module.gameObjects = targets;
        return go;
    }

    static MZSignalSender Sender(params GameObject[] receivers)
    {
        // OnFinished is created here so a sender built in code never has it null.
        MZSignalSender sender = new MZSignalSender { onFinished = new MZSignalSender.OnFinished() };
        Wire(sender, receivers);
        return sender;
    }

    static void Wire(MZSignalSender sender, params GameObject[] receivers)
    {
        // The receivers array is replaced, not appended to, so wiring a sender twice keeps only
        // the last receivers.
        sender.receivers = receivers.Select(r => new MZSignalSender.ReceiverItem { receiver = r }).ToArray();
    }
}
