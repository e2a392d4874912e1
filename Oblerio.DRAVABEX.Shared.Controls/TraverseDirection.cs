/*
 * Two traversal orders, Pre and Post, fixed at 0 and 1.
 */
namespace Oblerio.DRAVABEX.Shared.Controls
{
	public enum TraverseDirection
	{
		Pre = 0,
		Post = 1
	}
}
