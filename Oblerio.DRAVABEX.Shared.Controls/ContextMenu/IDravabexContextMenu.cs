/*
 * Context menu contract with two opening methods, the standard item collection and a separate
 * custom-item collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls.ContextMenu
{
	public interface IDravabexContextMenu
	{
		ItemCollection Items { get; }

		ObservableCollection<object> CustomMenuItems { get; }

		void OpenAt(Point location);

		void OpenFor(UIElement targetElement);
	}
}
