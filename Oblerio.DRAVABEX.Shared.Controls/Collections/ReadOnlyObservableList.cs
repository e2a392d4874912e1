/*
 * Permanently empty IReadOnlyObservableList shared through the Empty singleton. Count is zero,
 * enumeration yields nothing, IndexOf returns -1 and indexing throws. Subscriptions are discarded
 * because the list never changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Oblerio.DRAVABEX.Shared.Controls.Collections
{
	public sealed class ReadOnlyObservableList<TItem> : IReadOnlyObservableList<TItem>
	{
		/// <summary>
		/// Private, so Empty is the only instance for each item type.
		/// </summary>
		private ReadOnlyObservableList()
		{
		}

		public static ReadOnlyObservableList<TItem> Empty { get; }
			= new ReadOnlyObservableList<TItem>();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IEnumerator<TItem> GetEnumerator()
		{
			return Enumerable.Empty<TItem>().GetEnumerator();
		}

		public int IndexOf(TItem item)
		{
			return -1;
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged { add { } remove { }}

		public int Count
		{
			get { return 0; }
		}

		public TItem this[int index]
		{
			get { throw new ArgumentOutOfRangeException("index", index, "Unknown index."); }
		}
	}
}
