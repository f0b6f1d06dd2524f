/// <summary>
/// The sorting order the next placed sticker takes, so newer stickers draw on top.
/// </summary>
public class MirrorDepthSorting {
	public static int CurrentDepth;
}
