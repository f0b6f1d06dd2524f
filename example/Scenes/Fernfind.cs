/*
 * Builds the fern find scene entirely as data on one fernfindGameController. The builder makes the
 * camera, object and chalk sprites, seven spawn points, board, chalk, two figures, score labels, a
 * hidden win layer and a particle prefab, and hands each to the controller's fields. Three level
 * buttons and a level menu item finish the scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static readonly string[] fernfindNames = { "apple", "ball", "boot", "duck", "fern", "hat", "kite", "pear", "snail", "teapot" };

    /// <summary>
    /// Fern find: seven spawn points under a chalk board; a level button starts the rounds, a tap on
    /// the object the board shows counts. Drawings are named "NAME_chalk" after their object.
    /// </summary>
    public static void Fernfind()
    {
        MainCamera();
        GameObject game = Obj("FernfindGame");
        fernfindGameController controller = game.AddComponent<fernfindGameController>();
        // Both arrays are built from fernfindNames in the same order, so objects[i] and
        // objectsChalk[i] pair up; index 4, for example, is fern with fern_chalk.
        controller.objects = fernfindNames.Select(n => Blank(n)).ToArray();
        controller.objectsChalk = fernfindNames.Select(n => Blank(n + "_chalk")).ToArray();
        // Three entries, one for each of level buttons 0, 1 and 2 below.
        controller.objectsPerLevel = new[] { 5, 3, 4 };

        GameObject points = Obj("SpawnPoints");
        // Seven x, y pairs alternating between heights -1 and -2.5, one row per spawn point; the
        // loop reads row i.
        float[,] at = { { -6, -1 }, { -4, -2.5f }, { -2, -1 }, { 0, -2.5f }, { 2, -1 }, { 4, -2.5f }, { 6, -1 } };
        controller.spawnPoints = new SpriteRenderer[7];
        for (int i = 0; i < 7; i++)
        {
            SpriteRenderer sr = SpriteObj("Spawn" + i, points.transform, at[i, 0], at[i, 1]);
            // Each spawn point gets a 0.64 box, the size of its 64-pixel sprite at 100 pixels per
            // unit, so a tap has a collider to hit.
            Add<BoxCollider>(sr.gameObject).size = new Vector3(0.64f, 0.64f, 0.2f);
            sr.gameObject.AddComponent<fernfindObject>();
            controller.spawnPoints[i] = sr;
        }

        controller.schoolBoard = SpriteObj("Board", null, 0, 3, Blank("board_empty"));
        controller.chalk = SpriteObj("Chalk", null, 2, 2.5f).gameObject;
        // The chalk starts hidden.
        controller.chalk.SetActive(false);
        controller.Woezel = Figure("Woezel", -6, 3);
        controller.Pip = Figure("Pip", 6, 3);
        controller.scoreLabel = Obj("ScoreLabel", null, 7, 4.2f).AddComponent<UILabel>();

        GameObject win = Obj("WinLayer");
        SpriteObj("WinBackground", win.transform, 0, 0, Blank("win_background", 128, 72));
        for (int i = 0; i < 2; i++) SpriteObj("WinFigure" + i, win.transform, i == 0 ? -3 : 3, -1).gameObject.AddComponent<fernfindWinLaugh>();
        controller.winScoreLabel = Obj("WinScoreLabel", win.transform, 0, 1).AddComponent<UILabel>();
        // The win layer is built with its children and then hidden before the controller gets it.
        win.SetActive(false);
        controller.winLayer = win;

        controller.winParticle = Engine.Prefab("WinParticle", go =>
        {
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticleColour>().particleColour = new Color32(255, 220, 40, 255);
        });

        for (int i = 0; i < 3; i++)
        {
            // The buttons sit at x -2, 0 and 2 for i 0 to 2, each with the same 0.64 box as the
            // spawn points.
            GameObject button = SpriteObj("Level" + i, null, (i - 1) * 2, -4.2f).gameObject;
            Add<BoxCollider>(button).size = new Vector3(0.64f, 0.64f, 0.2f);
            button.AddComponent<UISelectLevel>().level = i;
        }
        GameObject menu = SpriteObj("LevelMenu", null, -7.5f, 4.2f).gameObject;
        Add<BoxCollider>(menu).size = new Vector3(0.64f, 0.64f, 0.2f);
        menu.AddComponent<UIMenuItem>().item = "level";
    }

    /// <summary>A figure with a SpriteAnimation holding its "woef" clip.</summary>
    static SpriteAnimation Figure(string name, float x, float y)
    {
        SpriteRenderer sr = SpriteObj(name, null, x, y);
        SpriteAnimation anim = sr.gameObject.AddComponent<SpriteAnimation>();
        anim.spriteRenderer = sr;
        // The frames are NAME_woef0 to NAME_woef3, played at 12 fps.
        anim.animations = new List<SpriteAnimationClip> { new SpriteAnimationClip { key = "woef", frames = Blanks(name + "_woef", 4), fps = 12 } };
        return anim;
    }
}
