/*
 * Checks paging in the parents scene. After each tap on RightButton or LeftButton and a 1.5 s wait
 * for the slide, the test checks the x offset of Pages, which moves in steps of 1280, and which
 * buttons are shown.
 */
using UnityEngine;
using Xunit;

public class ParentsTests
{
    [Fact]
    public void RightAndLeftButtonsPageThroughThePages()
    {
        Game.Start("parents");
        Transform pages = Game.Find("Pages").transform;
        GameObject left = Game.Find("LeftButton"), right = Game.Find("RightButton");
        Assert.False(left.activeSelf);

        Host.Tap("RightButton");
        Game.Wait(1.5f);
        Assert.Equal(-1280f, pages.localPosition.x, 2);
        Assert.True(left.activeSelf && right.activeSelf);

        Host.Tap("RightButton");
        Game.Wait(1.5f);
        Assert.Equal(-2560f, pages.localPosition.x, 2);
        // At -2560 the last page is shown, so RightButton is hidden.
        Assert.False(right.activeSelf);

        Host.Tap("LeftButton");
        Game.Wait(1.5f);
        Assert.Equal(-1280f, pages.localPosition.x, 2);
        Assert.True(right.activeSelf);
    }
}
