/*
 * Context-menu entry: ordering priority, label, tooltip, normal and pressed icons, automation id,
 * and a visibility check per object GUID.
 */
using System;
using System.Windows.Media;

namespace Oblerio.DRAVABEX.Shared.Controls.ContextMenu
{
	public interface IContextMenuItem
	{
		int ContextMenuPriority { get; }
		string ContextMenuLabel { get; }
		string ContextMenuToolTip { get; }
		ImageSource ContextMenuIcon { get; }
		ImageSource ContextMenuIconPressed { get; }
		string AutomationId { get; }
		bool IsShownInContextMenu(Guid objectGuid);
	}
}
