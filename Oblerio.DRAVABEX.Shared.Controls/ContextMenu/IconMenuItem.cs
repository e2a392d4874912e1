using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls.ContextMenu
{
	/// <summary>
	/// Menu item that DravabexContextMenu creates as the container of each entry.
	/// </summary>
	public class IconMenuItem : MenuItem
	{
	}
}
