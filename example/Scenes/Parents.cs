using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The parents' pages: a ParentManager paging 1280 wide, its left and right buttons.</summary>
    public static void Parents()
    {
        GameObject ui = Obj("UI Root", null, 640, 360);
        GameObject pages = Obj("Pages", ui.transform);
        for (int i = 0; i < 3; i++) SpriteObj("Page" + i, pages.transform, i * 1280);
        GameObject left = Obj("LeftButton", ui.transform, -560, -300);
        GameObject right = Obj("RightButton", ui.transform, 560, -300);
        ParentManager manager = pages.AddComponent<ParentManager>();
        manager.leftBTN = left;
        manager.rightBTN = right;
        foreach (GameObject button in new[] { left, right })
        {
            SpriteRenderer sr = Add<SpriteRenderer>(button);
            sr.sprite = Blank(button.name);
            Add<BoxCollider>(button).size = new Vector3(120, 120, 1);
            ParentButton pb = button.AddComponent<ParentButton>();
            pb.parentManager = manager;
            pb.myNumber = button == left ? 0 : 1;
        }
        UIImage("OpaqueImage", ui.transform, -300, 1);
        UIImage("ClearImage", ui.transform, 0, 0);
        UIImage("UnreadableImage", ui.transform, 300, 1).sprite.texture.isReadable = false;
    }

    /// <summary>A 200x200 UI image at the top of the screen that fades and slides (AlphaTween) and takes taps only where its sprite is opaque.</summary>
    static Image UIImage(string name, Transform parent, float x, float alpha)
    {
        GameObject go = Obj(name, parent, x, 200);
        Image image = go.AddComponent<AlphaMaskRayCast>().GetComponent<Image>();
        ((RectTransform)go.transform).sizeDelta = new Vector2(200, 200);
        image.sprite = Blank(name, 64, 64, alpha);
        go.AddComponent<AlphaTween>();
        return image;
    }
}
