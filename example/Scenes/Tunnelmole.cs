using Garralia.MazeGame.Game;
using Garralia.MazeGame.Game.Utils;
using Garralia.MazeGame.Maze;
using UnityEngine;

/// <summary>
/// The host's part for the offered pieces: each clone gets a name commands can use,
/// Piece{gap}_{row} (gap counts from 1, row 0 is the top of the column).
/// </summary>
public class TunnelmolePieceName : MonoBehaviour
{
    void Start()
    {
        int gap = transform.parent.GetComponent<TunnelmoleGenerateDragTiles>().round;
        name = "Piece" + gap + "_" + Mathf.RoundToInt(1.5f - transform.localPosition.z);
    }
}

public static partial class Scenes
{
    /// <summary>
    /// The tunnel mole: a level button builds a maze from a saved tunnel, the child drags the
    /// missing pieces into the gaps and the mole walks through to the end.
    /// </summary>
    public static void Tunnelmole()
    {
        MainCamera();
        GameObject music = Obj("Music");
        music.tag = "audioController";
        music.AddComponent<AudioSource>();
        RandomAudio random = music.AddComponent<RandomAudio>();
        random.intro = Clip("intro", 3);
        random.songs = new[] { Clip("song0", 4), Clip("song1", 5) };

        SpriteRenderer background = SpriteObj("Background", null, 0, 0, Blank("background", 1280, 720));
        background.transform.localPosition = new Vector3(0, 0, 3);
        GameObject birds = SpriteObj("Birds", null, 0, 3.5f).gameObject;
        birds.SetActive(false);
        background.gameObject.AddComponent<tunnelmoleTweenBackground>().birds = birds;

        GameObject explosions = Obj("Explosions", null, -1.5f, 1);
        TunnelmoleEndExplosion end = explosions.AddComponent<TunnelmoleEndExplosion>();
        end.explosion = Effect("Explosion", explosions.transform, 0);
        end.bigExplosions = new[] { Effect("BigExplosion0", explosions.transform, -2), Effect("BigExplosion1", explosions.transform, 2) };

        GameObject rocks = Obj("Rocks");
        TunnelmoleSpawnRocks spawnRocks = rocks.AddComponent<TunnelmoleSpawnRocks>();
        // Behind the maze, so the tile probes never meet it.
        BoxCollider safezone = Obj("SafeZone", null, 0, 0, 5).AddComponent<BoxCollider>();
        safezone.size = new Vector3(12, 8, 1);
        spawnRocks.safezone = safezone;
        spawnRocks.rockPrefab = Engine.Prefab("Rock", go => go.AddComponent<SpriteRenderer>().sprite = Blank("rock"));
        spawnRocks.numberOfRocks = 5;
        // The swing moves within 0.2 of local 0, so it hangs under a parent at its place.
        SpriteObj("Swing", Obj("SwingAnchor", null, 6, 3.5f).transform).gameObject.AddComponent<TunnelMoleSwing>();
        SpriteObj("Bugs", null, -7, -3.5f).gameObject.AddComponent<TunnelmoleSpawnBugs>();

        GameObject mazeParent = Obj("MazeParent");
        Transform anchor = Obj("MenuAnchor", null, 5, 0).transform;
        TunnelmoleGameController controller = Obj("GameController").AddComponent<TunnelmoleGameController>();
        controller.TMMazeInstanceParent = mazeParent;
        controller.anchorMenu = anchor;
        controller.TMMazePrefab = MazePrefab();

        for (int i = 0; i < 3; i++)
        {
            SpriteRenderer button = SpriteObj("Level" + i, null, -8 + i, 4.5f);
            button.transform.localPosition += new Vector3(0, 0, -1);
            button.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
            button.gameObject.AddComponent<UISelectLevel>().level = i;
        }
        SpriteRenderer item = SpriteObj("LevelMenu", null, 8, 4.5f);
        item.transform.localPosition += new Vector3(0, 0, -1);
        item.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
        item.gameObject.AddComponent<UIMenuItem>().item = "level";
    }

    static GameObject Effect(string name, Transform parent, float x)
    {
        GameObject go = SpriteObj(name, parent, x).gameObject;
        go.AddComponent<ParticleSystem>();
        go.SetActive(false);
        return go;
    }

    static SpriteAnimation Animated(GameObject go, params string[] keys)
    {
        SpriteAnimation animation = go.AddComponent<SpriteAnimation>();
        animation.spriteRenderer = Add<SpriteRenderer>(go);
        foreach (string key in keys)
            animation.animations.Add(new SpriteAnimationClip { key = key, frames = Blanks(go.name + "_" + key, 4), fps = 8 });
        return animation;
    }

    /// <summary>
    /// The maze prefab: generator, loader, drag-tile spawner and rotation on its root; the walker
    /// that traces the tunnel, the mole, the start and end markers, mole hole and tulips below it.
    /// Components are in the order their Starts must run: the spawner resets before the loader builds.
    /// </summary>
    static GameObject MazePrefab()
    {
        Mesh quad = new Mesh { name = "tile" };
        quad.vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(-0.5f, 0, 0.5f), new Vector3(0.5f, 0, 0.5f) };
        quad.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
        quad.triangles = new[] { 0, 2, 1, 2, 3, 1 };
        TextAsset indices = Resources.Load<TextAsset>("wallTypeIndices");

        GameObject tunnel = TilePrefab("TunnelTile", quad, indices);
        GameObject gap = TilePrefab("GapTile", quad, indices);
        gap.tag = "missing";
        GameObject highlight = SpriteObj("Highlight", gap.transform).gameObject;
        highlight.SetActive(false);
        gap.AddComponent<TunnemoleMissingTile>().highlight = highlight;
        GameObject piece = TilePrefab("DragTile", quad, indices);
        piece.GetComponent<MZTile>().wall = true;
        piece.GetComponent<MZTile>().tileName = "TunnelTile";
        // Parented under the maze keeping this world rotation, the maze's own, so it lies as the tiles do.
        piece.transform.rotation = Quaternion.Euler(-90, 0, 0);
        piece.AddComponent<TunnelmoleDragTile>();
        piece.AddComponent<TunnelmolePieceName>();

        return Engine.Prefab("Maze", root =>
        {
            root.transform.position = new Vector3(-4, -2, 0);
            root.AddComponent<MZMazeGenerator>().tilePrefabs = new[] { tunnel, gap };
            root.AddComponent<MZRotateMaze>().eulerangle = new Vector3(-90, 0, 0);
            TunnelmoleGenerateDragTiles tiles = root.AddComponent<TunnelmoleGenerateDragTiles>();
            root.AddComponent<MZMazeLoader>();
            TunnelmoleStartEnd marks = root.AddComponent<TunnelmoleStartEnd>();
            root.AddComponent<AudioSource>();

            Quaternion facing = Quaternion.Euler(90, 0, 0);
            GameObject walker = Obj("Walker", root.transform);
            tiles.walker = walker;
            tiles.walkerParticle = Obj("WalkerParticle", walker.transform);
            tiles.walkerParticle.AddComponent<ParticleSystem>();
            tiles.trail = Obj("Trail", walker.transform).AddComponent<TrailRenderer>();
            tiles.dragabletile = piece;
            tiles.maxSpawnTilesLevels = new[] { 3, 3, 4 };
            tiles.moleHole = Animated(Obj("MoleHole", root.transform, 2.5f, 0, 6.5f), "out");
            tiles.tulpjes = Animated(Obj("Tulips", root.transform, 4.5f, 0, 6.5f), "swing");
            tiles.moleHole.transform.localRotation = tiles.tulpjes.transform.localRotation = facing;
            tiles.tulpjesSongs = new[] { Clip("tulipsong0", 5), Clip("tulipsong1", 5) };

            GameObject mole = Obj("Mole", root.transform);
            TunnelmoleWalk walk = mole.AddComponent<TunnelmoleWalk>();
            walk.spriteAnimation = Animated(mole, "walk", "angry");
            AudioSource dig = mole.AddComponent<AudioSource>();
            dig.clip = Clip("dig");
            dig.loop = true;
            walk.hitHeadSFX = Clip("hithead");
            walk.endMoleSFX = Clip("endmole");
            walk.dirtParticle = Obj("Dirt", mole.transform).AddComponent<ParticleSystem>();
            tiles.walkerSwing = mole;

            marks.tunnelStartObj = SpriteObj("TunnelStart", root.transform).gameObject;
            marks.tunnelEndObj = SpriteObj("TunnelEnd", root.transform).gameObject;
        });
    }

    /// <summary>A tile: a quad skinned from the atlas cell of its wall type, a collider smaller than a cell.</summary>
    static GameObject TilePrefab(string name, Mesh quad, TextAsset indices)
    {
        return Engine.Prefab(name, go =>
        {
            go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
            go.AddComponent<MZTile>();
            go.AddComponent<MeshFilter>().sharedMesh = quad;
            go.AddComponent<MeshRenderer>();
            MZModelSkinner skinner = go.AddComponent<MZModelSkinner>();
            skinner.gridX = 3;
            skinner.gridY = 2;
            go.AddComponent<MZWallModelAtlasVisual>().indices = indices;
        });
    }
}
