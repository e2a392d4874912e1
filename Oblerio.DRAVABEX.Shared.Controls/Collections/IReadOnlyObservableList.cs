/*
 * Read-only indexed list that raises collection-change notifications and can report an item's
 * position.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Oblerio.DRAVABEX.Shared.Controls.Collections
{
	public interface IReadOnlyObservableList<TItem> : IReadOnlyList<TItem>, INotifyCollectionChanged
	{
		int IndexOf(TItem item);
	}
}
