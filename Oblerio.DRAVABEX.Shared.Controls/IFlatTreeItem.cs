/*
 * Disposable tree node with a parent link, read-only observable children and a settable expanded
 * state.
 */
using System;
using System.ComponentModel;
using Oblerio.DRAVABEX.Shared.Controls.Collections;

namespace Oblerio.DRAVABEX.Shared.Controls
{
	public interface IFlatTreeItem : INotifyPropertyChanged, IDisposable
	{
		IFlatTreeItem Parent { get; }
		BaseReadOnlyObservableCollection<IFlatTreeItem> Children { get; }
		bool IsExpanded { get; set; }
	}
}
