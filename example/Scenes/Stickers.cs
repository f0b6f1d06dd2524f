/*
 * Builds the sticker screen in one pass, with each object wired to the ones it needs. A single
 * sticker prefab is placed at the board's position and gets one hit sprite per entry of
 * stickerNames. Each list item holds that prefab and the board as the parent for new stickers. The
 * save button is given the hidden flash and frame, the list and trash can, and the preview
 * texture.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Sets both the list items, top to bottom, and the order of each sticker's hitsprites, so both
    /// follow the same order.
    /// </summary>
    static readonly string[] stickerNames = { "Star", "Heart", "Flower", "Car" };

    /// <summary>
    /// The sticker screen in screen pixels (the UI camera shows 1280x720 world units): a board the
    /// stickers land on, a list of stickers on the right, a trash can, a save button with its flash,
    /// frame and preview, and a ScaleToFit preview of the last picture.
    /// </summary>
    public static void Stickers()
    {
        // With orthographic size 360 and the camera at y 360, the view runs from y 0 to 720, so
        // the positions below act as screen pixels.
        GameObject camera = Obj("UI Camera", null, 640, 360, -10);
        camera.tag = "uicamera";
        camera.AddComponent<Camera>().orthographicSize = 360;

        SpriteRenderer board = SpriteObj("Board", null, 480, 360, Blank("Board", 800, 600, 1, 1));

        GameObject sticker = Engine.Prefab("Sticker", go =>
        {
            go.transform.position = board.transform.position;
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Blank("Sticker");
            go.AddComponent<BoxCollider>().size = new Vector3(0.64f, 0.64f, 1);
            go.AddComponent<GestureRotateScaleDrag>();
            ScaleCollider sc = go.AddComponent<ScaleCollider>();
            sc.spriteRenderer = sr;
            // One 48x48 hit sprite per sticker name, in the same order as the list items.
            sc.hitsprites = System.Array.ConvertAll(stickerNames, n => Blank(n, 48, 48));
        });

        GameObject list = Obj("List", null, 1180, 360);
        list.AddComponent<UIPanel>();
        for (int i = 0; i < stickerNames.Length; i++)
        {
            // Local y is 240 - 160i, so items sit at world y 600, 440, 280 and 120 under the list
            // at 360.
            SpriteRenderer sr = SpriteObj(stickerNames[i] + "Item", list.transform, 0, 240 - i * 160, Blank(stickerNames[i]));
            sr.transform.localScale = Vector3.one * 100;
            // The collider is scaled by the item's 100, so it spans 120x120 world units, the same
            // as the save button's.
            sr.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 1);
            sr.gameObject.AddComponent<UIDragScrollView>();
            SelectFromList select = sr.gameObject.AddComponent<SelectFromList>();
            select.itemPrefab = sticker;
            select.breakDistance = 100;
            select.parent = board.transform;
        }

        SpriteRenderer trash = SpriteObj("TrashCan", null, 80, 80);
        TrashCanSwap swap = trash.gameObject.AddComponent<TrashCanSwap>();
        swap.sprites = new[] { Blank("TrashClosed"), Blank("TrashOpen") };
        swap.sprite = trash;
        // Starts with the first sprite, TrashClosed.
        trash.sprite = swap.sprites[0];

        GameObject flash = SpriteObj("Flash", null, 640, 360, Blank("Flash", 1280, 720, 1, 1)).gameObject;
        // The flash and frame start hidden; only SaveToGallery is given them.
        flash.SetActive(false);
        GameObject frame = SpriteObj("PictureFrame", null, 480, 360, Blank("PictureFrame", 540, 720, 1, 1)).gameObject;
        frame.SetActive(false);
        GameObject preview = Obj("Preview", null, 1000, 600);
        preview.AddComponent<UITexture>();
        SpriteRenderer save = SpriteObj("SaveButton", null, 80, 640);
        save.gameObject.AddComponent<BoxCollider>().size = new Vector3(120, 120, 1);
        SaveToGallery gallery = save.gameObject.AddComponent<SaveToGallery>();
        gallery.flash = flash;
        gallery.extraItems = frame;
        gallery.disableAll = new[] { list, trash.gameObject };
        // The UITexture was added at Preview's creation, so this lookup finds it.
        gallery.previewUI = preview.GetComponent<UITexture>();

        SpriteRenderer photo = SpriteObj("Photo", null, 1000, 160, Blank("Photo", 512, 128));
        SpriteRenderer fit = SpriteObj("PhotoPreview", photo.transform);
        ScaleToFit scale = fit.gameObject.AddComponent<ScaleToFit>();
        scale.parentSprite = photo;
        scale.thisSprite = fit;
    }
}
