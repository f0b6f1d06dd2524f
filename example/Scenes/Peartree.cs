/*
 * Builds the pear tree scene around one PeartreeGameController on the tree object. The builder
 * fills the controller with three levels, sounds, a falling-item prefab and particles. It adds a
 * tilt-driven catcher with a basket of four hidden pears and an extra-pear prefab, two faces, the
 * score and juice UI, a hidden cake win screen and banner, and level buttons with a menu item. The
 * catcher's PeartreeMove and the faces get their own data; the controller holds everything else.
 */
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The pear tree: items drop from the tree every two seconds, the catcher walks under them by
    /// tilt, spiders steal caught pears, and a cake rates the score at the end.
    /// </summary>
    public static void Peartree()
    {
        MainCamera();
        GameObject tree = Obj("PearTree");
        tree.AddComponent<AudioSource>();
        PeartreeGameController game = tree.AddComponent<PeartreeGameController>();
        // Easy, middle and hard levels, with pears, gifts and spiders rising from 6/1/1 to 10/2/3.
        game.levelData = new[] { TreeLevel("easy", 6, 1, 1), TreeLevel("middle", 8, 2, 2), TreeLevel("hard", 10, 2, 3) };
        game.positiveSFX = new[] { Clip("yes0"), Clip("yes1") };
        game.pearJuiceSFX = Clip("juice");
        game.twinkel = Obj("Twinkel", null, 0, 3).AddComponent<ParticleSystem>();

        GameObject positive = Engine.Prefab("PositiveParticle", go => go.AddComponent<ParticleSystem>());
        GameObject negative = Engine.Prefab("NegativeParticle", go => go.AddComponent<ParticleSystem>());
        game.itemPrefab = Engine.Prefab("Item", go =>
        {
            // Every falling item carries the "ptItem" tag.
            go.tag = "ptItem";
            SpriteRenderer sr = SpriteObj("ItemSprite", go.transform, 0, 0, Blank("pear0"));
            SpriteAnimation anim = sr.gameObject.AddComponent<SpriteAnimation>();
            anim.spriteRenderer = sr;
            foreach (string key in new[] { "spider", "gift", "pear", "spider_bounce", "spider_pear" })
                anim.animations.Add(new SpriteAnimationClip { key = key, frames = Blanks(key, 3), fps = 12 });
            PeartreeItem item = go.AddComponent<PeartreeItem>();
            item.sprite = sr;
            item.spriteAnimation = anim;
            item.animations = new[] { "spider", "gift", "pear" };
            item.boxCollider = go.AddComponent<BoxCollider>();
            // A kinematic body lets the item's collider meet the catcher's without physics moving
            // either.
            go.AddComponent<Rigidbody>().isKinematic = true;
            item.spiderLine = go.AddComponent<LineRenderer>();
            // The spider line starts switched off.
            item.spiderLine.enabled = false;
            go.AddComponent<AudioSource>();
            item.negativeSFX = new[] { Clip("miss0"), Clip("miss1") };
            item.positiveParticle = positive;
            item.negativeParticle = negative;
        });

        // The catcher stands on the ground line (y 0); it catches with the basket below it.
        GameObject catcher = Obj("Catcher", null, 0, 0, 1);
        catcher.tag = "player";
        BoxCollider basketBox = catcher.AddComponent<BoxCollider>();
        // The box centre at y -1.2 matches the Basket child's height below, and the box is 2 wide
        // and 4 deep.
        basketBox.center = new Vector3(0, -1.2f, 0);
        basketBox.size = new Vector3(2, 1, 4);
        catcher.AddComponent<Rigidbody>().isKinematic = true;
        catcher.AddComponent<AudioSource>();
        PeartreeMove move = catcher.AddComponent<PeartreeMove>();
        move.maxspeed = 2;
        move.speedAdd = 0.5f;
        move.speedDivision = 2;
        move.walkSlowSFX = Clip("walkSlow", 0.5f);
        move.walkFastSFX = Clip("walkFast", 0.5f);
        // The two walkers stand 0.5 either side of the catcher's centre and move with it as its
        // children.
        move.velnetiaAnimator = Walker("Velnetia", catcher.transform, -0.5f);
        move.pipAnimator = Walker("Pip", catcher.transform, 0.5f);
        game.playerTrans = catcher.transform;

        GameObject basket = Obj("Basket", catcher.transform, 0, -1.2f);
        game.pears = Enumerable.Range(0, 4).Select(i =>
        {
            // Pears sit at x -0.6, -0.2, 0.2 and 0.6, centred in the basket, and all four start
            // hidden.
            GameObject pear = SpriteObj("BasketPear" + i, basket.transform, -0.6f + i * 0.4f, 0, Blank("basketPear")).gameObject;
            pear.AddComponent<pearTreeCollapsePears>();
            pear.SetActive(false);
            return pear;
        }).ToArray();

        game.extraPear = Engine.Prefab("ExtraPear", go =>
        {
            go.AddComponent<SpriteRenderer>().sprite = Blank("extraPear", 30, 30);
            // The 30-pixel sprite is 0.3 units at 100 pixels per unit, so the box matches it.
            go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 1);
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<pearTreeExtraPear>();
        });

        foreach (string face in new[] { "FaceVelnetia", "FacePip" })
        {
            // The faces sit at x 7 and -7.
            SpriteRenderer sr = SpriteObj(face, null, face == "FacePip" ? 7 : -7, 3.5f);
            pearTreeSwapFace swap = sr.gameObject.AddComponent<pearTreeSwapFace>();
            // Face order is neutral, happy, scared, then happy again; the renderer starts on
            // faces[0].
            swap.faces = new[] { Blank(face + "Neutral"), Blank(face + "Happy"), Blank(face + "Scared"), Blank(face + "Happy2") };
            swap.soundFXHappy = new[] { Clip(face + "Laugh") };
            swap.soundFXScared = new[] { Clip(face + "Scream") };
            sr.sprite = swap.faces[0];
        }

        GameObject ui = Obj("UI");
        game.scoreText = Obj("ScoreLabel", ui.transform, 0, 4.5f).AddComponent<UILabel>();
        game.pearJuice = Obj("JuicePanel", ui.transform, 7, -4).AddComponent<UIPanel>();
        game.flesje = SpriteObj("JuiceBottle", game.pearJuice.transform).gameObject;

        game.winScreen = Obj("WinScreen", ui.transform);
        // The cake starts as noCake, and winTaartSprites lists small, middle and big.
        game.winTaart = SpriteObj("Cake", game.winScreen.transform, 0, 0, Blank("noCake"));
        game.winTaartSprites = new[] { Blank("cakeSmall"), Blank("cakeMiddle"), Blank("cakeBig") };
        game.winScreen.SetActive(false);
        // The banner starts at x -950 and stays hidden with the win screen.
        game.winBanner = SpriteObj("WinBanner", ui.transform, -950, 2, Blank("banner", 400, 100)).gameObject;
        game.winBanner.AddComponent<pearTreeBanner>().speed = 800;
        game.winBanner.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            SpriteRenderer button = SpriteObj("Level" + i, ui.transform, -2 + i * 2, -4);
            // Unlike the fern find buttons, these keep the default BoxCollider size.
            button.gameObject.AddComponent<BoxCollider>();
            button.gameObject.AddComponent<UISelectLevel>().level = i;
        }
        SpriteRenderer menu = SpriteObj("LevelMenu", ui.transform, -8, 4.5f);
        menu.gameObject.AddComponent<BoxCollider>();
        menu.gameObject.AddComponent<UIMenuItem>().item = "level";
    }

    /// <summary>
    /// Packs one level's key and item counts.
    /// </summary>
    static PeartreeGameController.LevelData TreeLevel(string key, int pears, int gifts, int spiders)
    {
        return new PeartreeGameController.LevelData { key = key, pears = pears, gifts = gifts, spiders = spiders };
    }

    /// <summary>One of the two walking figures: a sprite with its "walk" clip.</summary>
    static SpriteAnimation Walker(string name, Transform parent, float x)
    {
        // The first sprite is NAMEWalk0, the same name as the first of the NAMEWalk0 to NAMEWalk3
        // frames.
        SpriteRenderer sr = SpriteObj(name, parent, x, 0, Blank(name + "Walk0"));
        SpriteAnimation anim = sr.gameObject.AddComponent<SpriteAnimation>();
        anim.spriteRenderer = sr;
        // Add assumes the new SpriteAnimation already holds a list, whereas the fern find figures
        // assign a new one.
        anim.animations.Add(new SpriteAnimationClip { key = "walk", frames = Blanks(name + "Walk", 4), fps = 12 });
        return anim;
    }
}
