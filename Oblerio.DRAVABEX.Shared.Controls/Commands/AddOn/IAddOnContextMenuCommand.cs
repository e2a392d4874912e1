/*
 * Context-menu command that also exposes its add-on command description and a checked state.
 */
using Oblerio.DRAVABEX.Shared.Controls.ContextMenu;

namespace Oblerio.DRAVABEX.Shared.Controls.Commands.AddOn
{
	public interface IAddOnContextMenuCommand : IContextMenuCommand
	{
		IAddOnCommandInfo AddOnCommandInfo { get; }
		bool IsChecked { get; }
	}
}
