/*
 * Editor mode that chooses between adding and replacing.
 */
namespace Garralia.MazeGame.Editor
{
	public enum MZAddType
	{
		Add,
		Replace
	}
}
