/*
 * Exercises the tunnelmole scene and the maze code beneath it: the music, building a level from
 * saved tunnels, the mole walking to gaps, dragging pieces into them, and the end sequence. The
 * rocks and decor are checked, and so are the maze generator, line algorithm and wall index table
 * on their own. Maze finds the spawned maze by its clone name. Pieces gathers the drag tiles that
 * have a gap to snap to. Until steps frames for a time given in seconds at 30 frames each, and
 * Angry reads the mole's sprite name, which the tests wait on before pieces are offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garralia.MazeGame.Maze;
using Garralia.MazeGame.Maze.Algorithms;
using Garralia.MazeGame.Maze.WindowedEditor;
using UnityEngine;
using Xunit;

public class TunnelmoleTests
{
    static TunnelmoleGenerateDragTiles Maze() { return Game.Get<TunnelmoleGenerateDragTiles>("Maze(Clone)"); }

    /// <summary>The pieces offered for the gap open now.</summary>
    static TunnelmoleDragTile[] Pieces()
    {
        // Only tiles with a destroysnap gap count as offered pieces.
        return Engine.SceneObjects().Select(g => g.GetComponent<TunnelmoleDragTile>()).Where(d => d && d.destroysnap).ToArray();
    }

    static bool Until(Func<bool> done, float seconds = 20)
    {
        // At most seconds * 30 frames are run. done is asked once more afterwards, so the caller
        // gets the final state.
        for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Frame();
        return done();
    }

    /// <summary>
    /// A missing mole counts as not angry.
    /// </summary>
    static bool Angry() { GameObject mole = Host.Find("Mole"); return mole && mole.GetComponent<SpriteRenderer>().sprite.name.StartsWith("Mole_angry"); }

    static void Drag(TunnelmoleDragTile piece) { Host.Drag(piece.name, piece.destroysnap.name); }

    [Fact]
    public void MusicPlaysTheIntroThenRandomSongs()
    {
        Game.Start("tunnelmole");
        AudioSource music = Game.Get<AudioSource>("Music");
        RandomAudio songs = Game.Get<RandomAudio>("Music");
        // The intro plays first. After 3.1 s a clip from songs plays, and after that clip's length
        // another from songs follows.
        Assert.True(music.isPlaying && music.clip == songs.intro);
        Game.Wait(3.1f);
        AudioClip first = music.clip;
        Assert.True(music.isPlaying && songs.songs.Contains(first));
        Game.Wait(first.length + 0.1f);
        Assert.True(music.isPlaying && songs.songs.Contains(music.clip));
    }

    [Fact]
    public void ALevelBuildsASavedTunnelAndTheMoleWalksToTheFirstGap()
    {
        Game.Start("tunnelmole");
        Host.Tap("Level1");
        Game.Wait(0.2f);
        Transform root = Game.Find("Maze(Clone)").transform;
        Assert.Equal(Game.Find("MazeParent").transform, root.parent);
        // The maze root sits under MazeParent and is turned so that its forward axis points up in
        // world space.
        Assert.Equal(Vector3.up, root.TransformDirection(Vector3.forward));

        MZTile[] tiles = root.GetComponentsInChildren<MZTile>();
        // Each tile becomes name:2 if tagged missing and name:1 otherwise, and the list is sorted
        // and joined. The result must equal the string Kinds builds for one of the saved level1
        // tunnels.
        string built = string.Join(",", tiles.Select(t => t.name + (t.CompareTag("missing") ? ":2" : ":1")).OrderBy(s => s));
        Assert.Contains(built, Resources.LoadAll<TextAsset>("tunnels/level1").Select(a => Kinds(MZMazeLoader.ToMaze(MZMazeLoader.Parse(a.text)))));
        // There are two more waypoints than tiles.
        Assert.Equal(tiles.Length + 2, Maze().WayPoints.Count);
        // TunnelStart sits 1.5 back in z from the start tile, and TunnelEnd sits 1 up and 1.1
        // forward from the end tile. The mole starts 1 back from the start tile.
        Assert.Equal(MZLineEnd.tunnelStart.localPosition - new Vector3(0, 0, 1.5f), Game.Find("TunnelStart").transform.localPosition);
        Assert.Equal(MZLineEnd.tunnelEnd.localPosition + new Vector3(0, 1, 1.1f), Game.Find("TunnelEnd").transform.localPosition);
        Transform mole = Game.Find("Mole").transform;
        Assert.Equal(MZLineEnd.tunnelStart.localPosition - new Vector3(0, 0, 1), mole.localPosition);

        // The atlas cell of each wall type, one mesh shared by the tiles of a name and type.
        foreach (var group in tiles.GroupBy(t => t.tileName + t.wallType))
        {
            // Tiles are grouped by name and wall type. Each group shares one mesh, whose first UV
            // is the wall type's cell in a 3 by 2 grid: cell 4 gives (1/3, 0) and cell 0 gives (0,
            // 0.5).
            int cell = (int)group.First().wallType;
            Assert.Single(group.Select(t => t.GetComponent<MeshFilter>().sharedMesh).Distinct());
            Assert.Equal(new Vector2((cell % 3) / 3f, (1 - cell / 3) / 2f), group.First().GetComponent<MeshFilter>().sharedMesh.uv[0]);
        }

        Assert.True(Until(Angry));
        // Once the mole is angry, it stands one unit from the first gap, the gap's highlight is
        // on, and the last sound played was the head hit.
        TunnemoleMissingTile gap = Maze().tileData[0].script;
        Assert.True(gap.highlight.activeSelf);
        Assert.Equal(1f, Vector3.Distance(mole.localPosition, gap.transform.localPosition), 3);
        Assert.Equal(Game.Find("Mole").GetComponent<TunnelmoleWalk>().hitHeadSFX, Game.Get<AudioSource>("Mole").lastOneShot);

        TunnelmoleDragTile[] pieces = Pieces();
        // Level 1 offers maxSpawnTilesLevels[1] pieces of distinct wall types. Exactly one is
        // correct and matches the gap. All are lined up half a unit left of MenuAnchor in the
        // maze's x.
        Assert.Equal(Maze().maxSpawnTilesLevels[1], pieces.Length);
        Assert.Equal(pieces.Length, pieces.Select(p => p.wallType).Distinct().Count());
        Assert.Equal(gap.wallType, pieces.Single(p => p.correct).wallType);
        float column = root.InverseTransformPoint(Game.Find("MenuAnchor").transform.position).x - 0.5f;
        Assert.All(pieces, p => Assert.Equal(column, p.transform.localPosition.x, 3));
    }

    static string Kinds(MZMaze m)
    {
        // Each index i splits into x = i % width and y = i / width, so i = 9 at width 4 is (1, 2).
        // Filled cells become Tile_x_y with their value and are sorted, giving the same form the
        // scene's tiles are turned into.
        return string.Join(",", Enumerable.Range(0, m.width * m.height).Select(i => new { x = i % m.width, y = i / m.width })
            .Where(c => m.cells[c.x, c.y] > 0).Select(c => "Tile_" + c.x + "_" + c.y + ":" + m.cells[c.x, c.y]).OrderBy(t => t));
    }

    [Fact]
    public void AWrongPieceGoesBackAndTheRightOneFillsTheGap()
    {
        Game.Start("tunnelmole");
        Host.Tap("Level2");
        Assert.True(Until(Angry));
        TunnelmoleDragTile wrong = Pieces().First(p => !p.correct), right = Pieces().Single(p => p.correct);
        Vector3 home = wrong.transform.localPosition;
        GameObject gap = right.destroysnap.gameObject;
        Vector3 hole = gap.transform.localPosition;
        // A wrong piece returns to its home position, the gap and all four pieces remain, and the
        // mole stays angry.
        Drag(wrong);
        Assert.Equal(home, wrong.transform.localPosition);
        Assert.True(gap && Pieces().Length == 4 && Angry());

        Vector3 mole = Game.Find("Mole").transform.localPosition;
        // The right piece lands on the gap's position, and both the gap and the wrong piece are
        // destroyed. Four new pieces point at the second gap, and within 1.2 s the mole calms and
        // moves on.
        Drag(right);
        Assert.Equal(hole, right.transform.localPosition);
        Assert.False(gap || wrong);
        Assert.True(Pieces().Length == 4 && Pieces().All(p => p.destroysnap == Maze().tileData[1].script));
        Game.Wait(1.2f);
        Assert.False(Angry());
        Assert.NotEqual(mole, Game.Find("Mole").transform.localPosition);
    }

    [Fact]
    public void FillingEveryGapTakesTheMoleToTheEndAndReloads()
    {
        Game.Start("tunnelmole");
        Host.Tap("Level0");
        Assert.True(Until(Angry));
        TunnelmoleGenerateDragTiles maze = Maze();
        AudioSource music = Game.Get<AudioSource>("Music"), song = maze.GetComponent<AudioSource>();
        float rest = maze.transform.localPosition.y;
        for (int gap = 0; gap < maze.tileData.Count; gap++)
        {
            // Level 0 offers a piece for every gap still open, only the current gap's marked right.
            TunnelmoleDragTile[] pieces = Pieces();
            Assert.Equal(maze.tileData.Count - gap, pieces.Length);
            Assert.Equal(maze.tileData[gap].wallType, pieces.Single(p => p.correct).wallType);
            Drag(pieces.Single(p => p.correct));
            // After the last gap there is no angry wait; the test waits for the maze's own song
            // instead.
            if (gap + 1 < maze.tileData.Count) Assert.True(Until(Angry));
        }
        // The maze's song plays and Music stops. 3.2 s later the mole is gone, the explosions and
        // birds show, the maze has dropped 3.2 in y, the hole shows MoleHole_out3 and the tulips
        // play. Within 4 s the maze is destroyed, and Level0 is back with the birds hidden.
        Assert.True(Until(() => song.isPlaying));
        Assert.False(music.isPlaying);
        Game.Wait(3.2f);
        Assert.Null(Host.Find("Mole"));
        Assert.True(Game.Find("Explosion").activeSelf && Game.Find("BigExplosion1").activeSelf && Game.Find("Birds").activeSelf);
        Assert.Equal(rest - 3.2f, maze.transform.localPosition.y, 3);
        Assert.Equal("MoleHole_out3", Game.Get<SpriteRenderer>("MoleHole").sprite.name);
        Assert.True(Game.Get<SpriteAnimation>("Tulips").playing);
        Assert.True(Until(() => !maze, 4));
        Assert.Null(Host.Find("Maze(Clone)"));
        Assert.True(Game.Find("Level0") && !Game.Find("Birds").activeSelf);
    }

    [Fact]
    public void TheLevelItemRemovesTheMaze()
    {
        Game.Start("tunnelmole");
        Host.Tap("Level0");
        Game.Wait(1);
        Host.Tap("LevelMenu");
        // LevelMenu empties MazeParent at once and removes the mole.
        Assert.Equal(0, Game.Find("MazeParent").transform.childCount);
        Assert.Null(Host.Find("Mole"));
    }

    [Fact]
    public void RocksLieInTheSafeZoneAndTheDecorSwings()
    {
        Game.Start("tunnelmole");
        Bounds zone = Game.Get<BoxCollider>("SafeZone").bounds;
        Transform[] rocks = Game.Find("Rocks").transform.Cast<Transform>().ToArray();
        Assert.Equal(Game.Get<TunnelmoleSpawnRocks>("Rocks").numberOfRocks, rocks.Length);
        // Each rock's absolute x and y must be within the zone's extents, which measures the zone
        // from the origin rather than from its own centre.
        Assert.All(rocks, r => Assert.True(Mathf.Abs(r.position.x) <= zone.extents.x && Mathf.Abs(r.position.y) <= zone.extents.y));
        Transform swing = Game.Find("Swing").transform;
        Vector3 before = swing.localPosition;
        Game.Wait(1);
        Assert.NotEqual(before, swing.localPosition);
    }

    [Fact]
    public void TheWallTypeNamesTheTwoOpenSidesAndTheLineEndsOpenDownAndUp()
    {
        Game.Start("tunnelmole");
        MZMazeGenerator generator = new GameObject("Generator").AddComponent<MZMazeGenerator>();
        generator.tilePrefabs = new[] { Engine.Prefab("T", go => go.AddComponent<MZTile>()) };
        // The five rows give y and their digits give x, so tiles exist exactly where a 1 is. The
        // start (3, 4) is on the last row and the end (2, 0) on the first. The end's local
        // position (2, 0, 4) shows that row 0 maps to z 4.
        generator.Build(MZMazeLoader.ToMaze(MZMazeLoader.Parse("{\"width\": 4, \"height\": 5, \"cells\": [\"0110\", \"1100\", \"1000\", \"1110\", \"0011\"]}")));
        Assert.True(generator.tiles[3, 4].transform == MZLineEnd.tunnelStart && generator.tiles[2, 0].transform == MZLineEnd.tunnelEnd);
        Assert.Equal(new Vector3(2, 0, 4), MZLineEnd.tunnelEnd.localPosition);
        // Row by row, the shapes as numbers (0 BottomLeft, 1 BottomRight, 2 TopLeft, 3 TopRight, 4
        // Horizontal, 5 Vertical): the start (3, 4) opens left and down, the end (2, 0) left and up.
        Assert.Equal(new[] { "12", "12", "5", "340", "30" }, Enumerable.Range(0, 5).Select(y => string.Concat(Enumerable.Range(0, 4)
            .Where(x => generator.tiles[x, y] != null).Select(x => (int)generator.tiles[x, y].GetComponent<MZTile>().wallType))));
    }

    /// <summary>From the bottom row's end cell, each step to the only unvisited neighbour.</summary>
    static List<int[]> Walk(MZMaze maze)
    {
        int bottom = maze.height - 1;
        // The start is the single bottom-row cell with exactly one filled neighbour, and Single
        // fails the test if there are none or several.
        int start = Enumerable.Range(0, maze.width).Single(x => maze.cells[x, bottom] > 0 && Next(maze, new[] { x, bottom }, new List<int[]>()).Length == 1);
        List<int[]> path = new List<int[]> { new[] { start, bottom } };
        while (true)
        {
            int[][] next = Next(maze, path.Last(), path);
            // Two unvisited neighbours would mean a branch, which fails the test.
            Assert.True(next.Length <= 1);
            if (next.Length == 0) return path;
            path.Add(next[0]);
        }
    }

    static int[][] Next(MZMaze maze, int[] at, List<int[]> seen)
    {
        // These steps are up, right, down and left in index terms. Neighbours that are off the
        // grid, empty or already on the path are dropped.
        int[][] steps = { new[] { 0, -1 }, new[] { 1, 0 }, new[] { 0, 1 }, new[] { -1, 0 } };
        return steps.Select(s => new[] { at[0] + s[0], at[1] + s[1] })
            .Where(c => c[0] >= 0 && c[1] >= 0 && c[0] < maze.width && c[1] < maze.height && maze.cells[c[0], c[1]] > 0 && !seen.Any(p => p[0] == c[0] && p[1] == c[1])).ToArray();
    }

    [Fact]
    public void TheLineAlgorithmCarvesOneSeededPathToTheTopRow()
    {
        Game.Start("tunnelmole");
        MZAlgLine line = new GameObject("Line").AddComponent<MZAlgLine>();
        line.linelengthEditor = 14;
        // Two runs under seed 8, with line length 14 on an 8 by 8 grid, must give identical cells.
        UnityEngine.Random.InitState(8);
        MZMaze maze = line.Run(8, 8, null);
        UnityEngine.Random.InitState(8);
        Assert.Equal(maze.cells, line.Run(8, 8, null).cells);
        List<int[]> path = Walk(maze);
        Assert.InRange(path[0][0], 1, 5);
        // The walk starts at (5, 7), since (4, 7) has two neighbours. It climbs column 4, runs
        // left along row 2, and ends at (0, 0), covering 13 cells, which is every 1 in the grid.
        Assert.Equal(new[] { "10000000", "11000000", "01111000", "00001000", "00001000", "00001000", "00001000", "00001100" },
            Enumerable.Range(0, 8).Select(y => string.Concat(Enumerable.Range(0, 8).Select(x => maze.cells[x, y]))));
        Assert.Equal(path.Count, maze.cells.Cast<int>().Count(k => k == 1));
        Assert.Equal(0, path.Last()[1]);
    }

    [Fact]
    public void TheIndexTableMapsEachWallTypeToItsAtlasCell()
    {
        List<MZWallModelAtlasVisual.IndexData> table = MZWallModelAtlasVisual.GetIndicesFromData(Resources.Load<TextAsset>("wallTypeIndices"));
        Assert.Equal(Enum.GetNames(typeof(MZTile.WallType)), table.Select(d => d.name));
        // The resource table lists the wall type names in enum order with indices 0 to 5.
        Assert.Equal(Enumerable.Range(0, 6), table.Select(d => d.index));
        // Lines of the form name = index parse with or without spaces, and a line without an
        // equals sign is skipped.
        List<MZWallModelAtlasVisual.IndexData> spaced = MZWallModelAtlasVisual.GetIndicesFromData(new TextAsset("VerticalLine = 3\nno pair here\nHorizontalLine=1"));
        Assert.Equal(new[] { "VerticalLine:3", "HorizontalLine:1" }, spaced.Select(d => d.name + ":" + d.index));
    }
}
