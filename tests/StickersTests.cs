/*
 * Exercises the stickers scene, plus the alpha tween and alpha hit mask of images in the parents
 * scene. Stickers finds spawned stickers by their clone name. Finger sets the mouse position, a
 * single touch and the mouse button together, so a press, move and release look the same to code
 * reading either input. PressMoveRelease builds a whole gesture on an item from Finger.
 * QuarterImage makes an image whose opaque area is known, for checking the hit mask by position.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StickersTests
{
    static GameObject[] Stickers() { return Engine.SceneObjects().Where(g => g.name == "Sticker(Clone)").ToArray(); }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

    static void Finger(Vector2 at, TouchPhase phase)
    {
        Input.mousePosition = at;
        Input.SetTouches(new Touch { position = at, phase = phase });
        Input.SetMouseButton(true);
    }

    /// <summary>Presses the item, holds it the given frames while moving left by dx in all, and lets go.</summary>
    static void PressMoveRelease(GameObject item, int frames, float dx)
    {
        Vector2 from = item.transform.position;
        Finger(from, TouchPhase.Began);
        item.SendMessage("OnPress", true);
        // The finger moves in equal steps of dx/frames per frame and ends dx left of its start,
        // with y unchanged.
        for (int i = 1; i <= frames; i++) { Finger(from + new Vector2(-dx * i / frames, 0), TouchPhase.Moved); Engine.Frame(); }
        // OnPress false is sent before the touches and button are cleared, and then one frame runs
        // with nothing held.
        item.SendMessage("OnPress", false);
        Input.SetTouches();
        Input.SetMouseButton(false);
        Engine.Frame();
    }

    [Fact]
    public void ATapOnAnItemSpawnsItsStickerOnTheBoardWithTheNextSortingOrder()
    {
        Game.Start("stickers");
        // CurrentDepth is read before any tap. The two stickers take it and the next value,
        // leaving it two higher.
        int depth = MirrorDepthSorting.CurrentDepth;
        Host.Tap("StarItem");
        Host.Tap("HeartItem");
        Game.Wait(0.5f);

        GameObject[] s = Stickers();
        Assert.Equal(2, s.Length);
        Assert.All(s, g => Assert.Equal(Game.Find("Board").transform, g.transform.parent));
        // Each sticker sits under Board at scale 100 and carries the same sprite instance as the
        // item it came from.
        Assert.All(s, g => Assert.Equal(Vector3.one * 100, g.transform.localScale));
        Assert.Equal(new[] { "Star", "Heart" }, s.Select(g => g.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Same(Game.Get<SpriteRenderer>("StarItem").sprite, s[0].GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(new[] { depth, depth + 1 }, s.Select(g => g.GetComponent<SpriteRenderer>().sortingOrder));
        Assert.Equal(depth + 2, MirrorDepthSorting.CurrentDepth);
    }

    [Fact]
    public void DraggingAnItemLeftSpawnsAStickerThatFollowsTheFingerWhileTheListStopsScrolling()
    {
        Game.Start("stickers");
        GameObject item = Game.Find("FlowerItem");
        UIDragScrollView scroll = item.GetComponent<UIDragScrollView>();
        Vector2 from = item.transform.position;
        Finger(from, TouchPhase.Began);
        item.SendMessage("OnPress", true);
        // Ten frames each move the finger 40 left and 10 down, 400 by 100 in all, and the sticker
        // must then sit at that offset from the item.
        for (int i = 1; i <= 10; i++) { Finger(from + new Vector2(-40 * i, -10 * i), TouchPhase.Moved); Engine.Frame(); }

        GameObject sticker = Stickers().Single();
        Assert.False(scroll.enabled);
        Near(new Vector3(from.x - 400, from.y - 100, 0), sticker.transform.position);

        item.SendMessage("OnPress", false);
        Input.SetTouches();
        Input.SetMouseButton(false);
        Game.Wait(0.5f);
        // After release the list scrolls again, no second sticker appears, and the sticker keeps
        // its place.
        Assert.True(scroll.enabled);
        Assert.Single(Stickers());
        Near(new Vector3(from.x - 400, from.y - 100, 0), sticker.transform.position);

        // Through the example's drag: the sticker lands on the photo.
        Host.Drag("CarItem", "Photo");
        Near(Game.Find("Photo").transform.position, Stickers()[1].transform.position);
    }

    [Fact]
    public void APlacedStickerStaysAndIsDraggedTurnedAndScaledAgain()
    {
        Game.Start("stickers");
        Host.Tap("StarItem");
        GameObject sticker = Stickers().Single();
        Vector3 placed = sticker.transform.position;
        // A swipe away from the sticker leaves it where it was placed.
        Host.Swipe(new Vector2(200, 200), new Vector2(300, 100));
        Near(placed, sticker.transform.position);

        Host.Drag("Sticker(Clone)", "TrashCan");
        Near(Game.Find("TrashCan").transform.position, sticker.transform.position);
        Host.Swipe(new Vector2(200, 200), new Vector2(300, 100));
        Near(Game.Find("TrashCan").transform.position, sticker.transform.position);

        // A pinch of 90 with factor 2 turns the sticker to 90 degrees and scales it from 100 to
        // 200 without moving it.
        Host.Pinch("Sticker(Clone)", 90, 2);
        Assert.Equal(90f, sticker.transform.localEulerAngles.z, 2);
        Assert.Equal(200f, sticker.transform.localScale.x, 2);
        Near(Game.Find("TrashCan").transform.position, sticker.transform.position);
        // A second pinch turns and scales from where the first left it.
        Host.Pinch("Sticker(Clone)", -45, 0.5f);
        Assert.Equal(45f, sticker.transform.localEulerAngles.z, 2);
        Assert.Equal(100f, sticker.transform.localScale.x, 2);
    }

    [Fact]
    public void SwapTogglesTheTrashCanSprite()
    {
        Game.Start("stickers");
        SpriteRenderer can = Game.Get<SpriteRenderer>("TrashCan");
        Host.Send("TrashCan", "swap");
        Assert.Equal("TrashOpen", can.sprite.name);
        Host.Send("TrashCan", "swap");
        Assert.Equal("TrashClosed", can.sprite.name);
    }

    [Fact]
    public void SavingFlashesHidesTheUiWritesTheLoggedPngAndShowsItInThePreview()
    {
        Game.Start("stickers");
        GameObject flash = Game.Find("Flash"), frame = Game.Find("PictureFrame"), list = Game.Find("List"), can = Game.Find("TrashCan");
        bool flashed = false, hidden = false;
        Host.Tap("SaveButton");
        // Across 20 frames, the flash must show at some point. At some point the frame must also
        // show while the list, trash can and flash are all hidden. Afterwards flash and frame are
        // off, and the list and can are back.
        for (int i = 0; i < 20; i++)
        {
            flashed |= flash.activeSelf;
            hidden |= frame.activeSelf && !list.activeSelf && !can.activeSelf && !flash.activeSelf;
            Engine.Frame();
        }
        Assert.True(flashed && hidden);
        Assert.False(flash.activeSelf || frame.activeSelf);
        Assert.True(list.activeSelf && can.activeSelf);

        // Exactly one PNG must be in persistentDataPath, and some log line must end with its path.
        string file = Directory.GetFiles(Application.persistentDataPath, "*.png").Single();
        Assert.Contains(Engine.log, line => line.EndsWith(file));
        byte[] png = File.ReadAllBytes(file);
        // The first four bytes must match a fixed header. The big-endian integers at bytes 16 to
        // 19 and 20 to 23 must be 540 and 720, the same size the Preview texture reports.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal(540, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        Assert.Equal(720, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        Texture shown = Game.Get<UITexture>("Preview").mainTexture;
        Assert.True(shown != null && shown.width == 540 && shown.height == 720);
    }

    [Fact]
    public void PreviewFitsItsParentsSpriteAndAStickerTracesItsColliderFromItsHitSprite()
    {
        Game.Start("stickers");
        SpriteRenderer fit = Game.Get<SpriteRenderer>("PhotoPreview");
        Assert.Same(Game.Get<SpriteRenderer>("Photo").sprite, fit.sprite);
        // PhotoPreview takes Photo's sprite at half scale.
        Assert.Equal(Vector3.one * 0.5f, fit.transform.localScale);

        Host.Tap("HeartItem");
        GameObject sticker = Stickers().Single();
        SpriteRenderer sr = sticker.GetComponent<SpriteRenderer>();
        Sprite own = Game.Get<SpriteRenderer>("HeartItem").sprite;
        Sprite traced = null;
        // Up to 10 frames are stepped until the sticker has a PolygonCollider2D. The sprite at
        // that moment must be a Heart sprite other than the item's own, and within 0.3 s the
        // item's own sprite is back.
        for (int i = 0; i < 10 && traced == null; i++)
        {
            Engine.Frame();
            if (sticker.GetComponent<PolygonCollider2D>() != null) traced = sr.sprite;
        }
        Assert.Equal("Heart", traced.name);
        Assert.NotSame(own, traced);
        Game.Wait(0.3f);
        Assert.Same(own, sr.sprite);
    }

    [Fact]
    public void AShortPressSpawnsAndADragShorterThanBreakDistanceDoesNot()
    {
        Game.Start("stickers");
        GameObject item = Game.Find("StarItem");
        // A still press held 4 frames spawns a sticker, and one held 5 does not. A 90-unit
        // leftward drag over 10 frames spawns none, and a 110-unit one does.
        PressMoveRelease(item, 4, 0);
        Assert.Single(Stickers());
        PressMoveRelease(item, 5, 0);
        Assert.Single(Stickers());
        PressMoveRelease(item, 10, 90);
        Assert.Single(Stickers());
        PressMoveRelease(item, 10, 110);
        Assert.Equal(2, Stickers().Length);
    }

    [Fact]
    public void AlphaTweenFadesAndSlidesTheImage()
    {
        Game.Start("parents");
        // UpdateAlpha 0.5 leaves the colour white with alpha 0.5, and TweenY 40 puts the anchored
        // y at 40 with x at -300.
        Host.Send("OpaqueImage", "UpdateAlpha", 0.5f);
        Host.Send("OpaqueImage", "TweenY", 40);
        Assert.Equal(new Color(1, 1, 1, 0.5f), Game.Get<Image>("OpaqueImage").color);
        Assert.Equal(new Vector2(-300, 40), Game.Get<RectTransform>("OpaqueImage").anchoredPosition);
    }

    [Fact]
    public void AlphaMaskLetsTapsThroughOnlyWhereTheSpriteIsOpaqueAndDropsItselfOnAnUnreadableTexture()
    {
        Game.Start("parents");
        // An empty tap result means the opaque image took the tap, while the clear image refuses
        // it.
        Assert.Equal("", Host.Tap("OpaqueImage"));
        Assert.Contains("refused", Host.Tap("ClearImage"));

        // The unreadable image refuses its first tap, logs a single error, and loses its
        // AlphaMaskRayCast, after which its taps go through.
        Assert.Contains("refused", Host.Tap("UnreadableImage"));
        Assert.Single(Engine.log, line => line.Contains("ERROR: Mask texture not readable"));
        Assert.Null(Game.Get<AlphaMaskRayCast>("UnreadableImage"));
        Assert.Equal("", Host.Tap("UnreadableImage"));
    }

    /// <summary>A 100x100 UI image at (500, 300) whose texture is opaque only in its bottom-left quarter.</summary>
    static AlphaMaskRayCast QuarterImage(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                texture.SetPixel(x, y, new Color(1, 1, 1, x < width / 2 && y < height / 2 ? 1 : 0));
        GameObject go = new GameObject("Quarter" + width + "x" + height);
        AlphaMaskRayCast mask = go.AddComponent<AlphaMaskRayCast>();
        go.transform.position = new Vector3(500, 300, 0);
        go.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        // The sprite is set after the component is added, and a frame runs before the mask is
        // returned.
        Engine.Frame();
        return mask;
    }

    [Fact]
    public void AlphaMaskFitsAWideSpriteAcrossAndCentresItDownAndATallOneTheOtherWay()
    {
        Game.Start("parents");
        // 200x100 in 100x100: 2 texels a unit, 25 units empty above and below.
        AlphaMaskRayCast wide = QuarterImage(200, 100);
        // The 100 by 100 image centred at (500, 300) spans 450 to 550 and 250 to 350. For the wide
        // texture the opaque quarter covers x 450 to 500 and y 275 to 300, so (480, 280) hits,
        // while (505, 280) and (480, 305) miss.
        Assert.True(wide.IsRaycastLocationValid(new Vector2(480, 280), null));
        Assert.False(wide.IsRaycastLocationValid(new Vector2(505, 280), null));
        Assert.False(wide.IsRaycastLocationValid(new Vector2(480, 305), null));
        // 100x200: 25 units empty left and right.
        AlphaMaskRayCast tall = QuarterImage(100, 200);
        // The tall texture fills the height, so x 475 to 500 and y 250 to 300 are opaque, giving
        // the same three results.
        Assert.True(tall.IsRaycastLocationValid(new Vector2(480, 280), null));
        Assert.False(tall.IsRaycastLocationValid(new Vector2(505, 280), null));
        Assert.False(tall.IsRaycastLocationValid(new Vector2(480, 305), null));
    }
}
