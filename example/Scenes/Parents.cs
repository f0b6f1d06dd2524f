using UnityEngine;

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
    }
}
