using UnityEngine;

public static partial class Scenes
{
    static bool runnerListening;

    /// <summary>
    /// The runner: level and player buttons, the controller with its road bend and UI, the horizon,
    /// two bush sides facing each other, the UI camera with its corners and a bouncing ball.
    /// </summary>
    public static void Runner()
    {
        Camera main = MainCamera();
        // The player's mover is not among the scripts; this listener stands in for it and logs
        // what GameController passes, in the order it passes it (right, left, jump, roll).
        if (!runnerListening)
        {
            runnerListening = true;
            GameController.OnButtonPressed += (right, left, jump, roll) =>
            {
                if (right || left || jump || roll)
                    Debug.Log("pressed" + (right ? " right" : "") + (left ? " left" : "") + (jump ? " jump" : "") + (roll ? " roll" : ""));
            };
        }

        MegaBend bend = SpriteObj("Road", null, 0, -3).gameObject.AddComponent<MegaBend>();
        GameObject playerRoot = Obj("PlayerRoot", null, 0, -3);
        SpriteObj("Player", playerRoot.transform);

        GameObject ui = Obj("UI Root", null, 0, 0, 0);
        GameObject levelSelect = Obj("LevelSelect", ui.transform);
        for (int i = 0; i < 3; i++) Button("Level" + i + "Button", levelSelect.transform, -3 + 3 * i, 1).AddComponent<UISelectLevel>().level = i;
        for (int i = 0; i < 2; i++) Button("Player" + i + "Button", levelSelect.transform, -1.5f + 3 * i, -1).AddComponent<UISelectPlayer>().player = i;
        GameObject bones = SpriteObj("BoneCounter", ui.transform, -7, 4).gameObject;
        UILabel score = Obj("ScoreLabel", bones.transform, 1).AddComponent<UILabel>();
        bones.SetActive(false);
        GameObject win = SpriteObj("WinScreen", ui.transform).gameObject;
        win.SetActive(false);

        GameObject controller = Obj("GameController");
        Add<AudioSource>(controller).clip = Clip("runnerMusic", 60);
        GameController gc = controller.AddComponent<GameController>();
        gc.controlReEnableTime = 0.5f;
        gc.oscillateDegrees = 10;
        gc.bendScript = bend;
        gc.UILevelSelect = levelSelect;
        gc.scoreCounter = score;
        gc.BotjesCounter = bones;
        gc.PlayerRoot = playerRoot.transform;
        gc.winScreen = win;

        HorizonScript horizon = SpriteObj("Horizon", null, 0, 1, Blank("horizon", 256, 64)).gameObject.AddComponent<HorizonScript>();
        horizon.waypoints = new[] { Obj("HorizonStart", null, 0, 1).transform, Obj("HorizonEnd", null, 0, -0.5f).transform };

        BushMover left = BushSide("BushesLeft", -1, false), right = BushSide("BushesRight", 1, true);
        left.otherSide = right;
        right.otherSide = left;

        // The UI camera shows the part of the main camera's view between its two corners.
        GameObject uiCam = Obj("UICamera", null, 0, 0, -10);
        UIViewport viewport = uiCam.AddComponent<UIViewport>();
        viewport.sourceCamera = main;
        viewport.topLeft = Obj("ViewTopLeft", null, -40 / 9f, 2.5f).transform;
        viewport.bottomRight = Obj("ViewBottomRight", null, 40 / 9f, -2.5f).transform;

        GameObject ball = SpriteObj("Ball", null, 6, 0).gameObject;
        BallBounce bounce = ball.AddComponent<BallBounce>();
        bounce.ground = -2;
        bounce.py = 0;
        bounce.timescale = 2;
        ball.AddComponent<MegaStretch>();
        ball.AddComponent<MegaModifyObject>();
    }

    /// <summary>An NGUI-style button: sprite, collider and UIClick, which flags the press.</summary>
    static GameObject Button(string name, Transform parent, float x, float y)
    {
        GameObject go = SpriteObj(name, parent, x, y).gameObject;
        Add<BoxCollider>(go).size = new Vector3(1.2f, 0.8f, 1);
        go.AddComponent<UIClick>();
        return go;
    }

    /// <summary>
    /// A row of bushes from the horizon (far, z 34) out past the screen's edge (side -1 left, 1
    /// right). At gameSpeed 0.75 PreSpawnForest runs the waypoint-1 bush 500 frames (about 23
    /// units) and the waypoint-0 bush 150 frames (about 7 units), so the line is 35 units long.
    /// </summary>
    static BushMover BushSide(string name, int side, bool flip)
    {
        GameObject go = Obj(name);
        BushMover mover = go.AddComponent<BushMover>();
        mover.bushSprites = Blanks(name + "Bush", 8);
        mover.waypoints = new Transform[6];
        for (int i = 0; i < 6; i++)
            mover.waypoints[i] = Obj(name + "Waypoint" + i, go.transform, side * (1 + 1.6f * i), -i, 34 - 6.8f * i).transform;
        mover.flip = flip;
        mover.spriteOrderLayer = 10;
        mover.maxOffset = new Vector3(0.3f, 0.1f, 0);
        mover.minDistance = 2;
        mover.maxDistance = 4;
        return mover;
    }
}
