/*
 * Context-menu entry holding nested menu items and an enabled state.
 */
using System.Collections;
using System.Collections.Generic;

namespace Oblerio.DRAVABEX.Shared.Controls.ContextMenu
{
	public interface IContextMenuGroup : IContextMenuItem
	{
		IEnumerable<IContextMenuItem> MenuItems { get; }

		bool IsEnabled { get; }
	}
}
