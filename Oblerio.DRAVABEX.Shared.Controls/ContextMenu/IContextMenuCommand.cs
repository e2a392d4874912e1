namespace Oblerio.DRAVABEX.Shared.Controls.ContextMenu
{
	/// <summary>
	/// Context menu entry that runs a command.
	/// </summary>
	public interface IContextMenuCommand : IContextMenuItem
	{
	}
}
