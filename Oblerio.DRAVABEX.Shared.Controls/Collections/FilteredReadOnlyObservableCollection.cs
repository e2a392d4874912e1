/*
 * Non-generic entry point forwarding to FilteredReadOnlyObservableCollection<TItem>.Create for any
 * source that enumerates TItem and raises collection-change notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Oblerio.DRAVABEX.Shared.Controls.Collections
{
	public static class FilteredReadOnlyObservableCollection
	{
		public static FilteredReadOnlyObservableCollection<TItem> Create<TList, TItem>(TList list, Func<TItem, bool> filter) where TList : IEnumerable<TItem>, INotifyCollectionChanged
		{
			return FilteredReadOnlyObservableCollection<TItem>.Create<TList>(list, filter);
		}
	}
}
