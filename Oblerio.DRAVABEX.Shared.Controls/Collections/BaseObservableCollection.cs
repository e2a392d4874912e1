/*
 * Observable list with bulk add, insert, move and remove operations. Each one edits the backing
 * List<TItem> directly while _suppressCollectionChanged silences per-item events. It then raises
 * its own Count and Item[] notifications and one multi-item event through
 * OnCollectionChangedMultiItem, which hands collection views a Reset instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Oblerio.DRAVABEX.Shared.Controls.Collections
{
	public class BaseObservableCollection<TItem> : ObservableCollection<TItem>, IReadOnlyObservableList<TItem>
	{
		/// <summary>
		/// True only during a bulk operation, when OnCollectionChanged drops every event; each bulk
		/// method clears it in a finally block, so an exception cannot leave events silenced.
		/// </summary>
		private bool _suppressCollectionChanged;

		/// <summary>
		/// Overrides the base event, so subscribers are stored here and are reached only through
		/// the two raising methods below.
		/// </summary>
		public override event NotifyCollectionChangedEventHandler CollectionChanged;

		public BaseObservableCollection(List<TItem> list) : base(list)
		{
		}

		public BaseObservableCollection(IEnumerable<TItem> collection) : base(collection)
		{
		}

		public BaseObservableCollection()
		{
		}

		public virtual void AddRange(IEnumerable<TItem> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			// Start of the appended block, read before the add; with 4 items, 2 added items are
			// reported at index 4.
			int index = Count;
			// Enumerates the input once into a fixed list that is both inserted and reported; an
			// empty input raises nothing.
			var enumerated = new List<TItem>(collection);

			_suppressCollectionChanged = true;
			try
			{
				((List<TItem>)Items).AddRange(enumerated);
			}
			finally
			{
				_suppressCollectionChanged = false;
			}

			if (enumerated.Any())
			{
				OnPropertyChanged(new PropertyChangedEventArgs("Count"));
				OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
				OnCollectionChangedMultiItem(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, enumerated, index));
			}
		}

		public BaseReadOnlyObservableCollection<TItem> AsReadOnly()
		{
			return new BaseReadOnlyObservableCollection<TItem>(this);
		}

		public void Insert(int index, IEnumerable<TItem> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			var enumerated = new List<TItem>(collection);

			_suppressCollectionChanged = true;
			try
			{
				((List<TItem>)Items).InsertRange(index, enumerated);
			}
			finally
			{
				_suppressCollectionChanged = false;
			}

			if (enumerated.Any())
			{
				OnPropertyChanged(new PropertyChangedEventArgs("Count"));
				OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
				OnCollectionChangedMultiItem(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, enumerated, index));
			}
		}

		public void Move(int fromIndex, int toIndex, int count)
		{
			// A target inside the moved block leaves the order unchanged, so nothing is raised.
			if (toIndex >= fromIndex && toIndex < fromIndex + count) // no-op
			{
				return;
			}

			var buffer = new List<TItem>(this.Skip(fromIndex).Take(count));

			if (toIndex > fromIndex)
			{
				// Moving forward, toIndex marks where the last moved item ends: [a,b,c,d,e] with
				// Move(0, 3, 2) inserts at 2, giving [c,d,a,b,e]; moving backward, Move(3, 0, 2)
				// gives [d,e,a,b,c].
				toIndex = toIndex - count + 1;
			}

			_suppressCollectionChanged = true;

			try
			{
				var list = (List<TItem>)Items;
				list.RemoveRange(fromIndex, count);
				list.InsertRange(toIndex, buffer);
			}
			finally
			{
				_suppressCollectionChanged = false;
			}

			// A move keeps Count, so only the indexer notification is raised; the event reports
			// the adjusted toIndex as the new start.
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
			OnCollectionChangedMultiItem(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, buffer, toIndex,
				fromIndex));
		}

		public void Remove(int index, int count)
		{
			// Copied before removal so the event can still list the removed items.
			var buffer = new List<TItem>(this.Skip(index).Take(count));

			_suppressCollectionChanged = true;
			try
			{
				((List<TItem>)Items).RemoveRange(index, count);
			}
			finally
			{
				_suppressCollectionChanged = false;
			}

			if (buffer.Any())
			{
				OnPropertyChanged(new PropertyChangedEventArgs("Count"));
				OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
				OnCollectionChangedMultiItem(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, buffer, index));
			}
		}

		public void RemoveRange(IEnumerable<TItem> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			var index = 0;
			var removedItems = new List<TItem>();
			_suppressCollectionChanged = true;

			try
			{
				foreach(var item in collection)
				{
					// IndexOf finds the first equal item, so each input occurrence removes one
					// match and absent items are skipped.
					int itemIndex = IndexOf(item);
					if (itemIndex >= 0)
					{
						// RemoveAt still raises Count and Item[] property changes for each item;
						// only the collection event is silenced.
						RemoveAt(itemIndex);
						index = itemIndex;
						removedItems.Add(item);
					}
				}
			}
			finally
			{
				_suppressCollectionChanged = false;
			}

			// An index is reported only for a single item, since several removals can come from
			// scattered positions.
			if (removedItems.Count == 1) // Single-Item
			{
				OnCollectionChangedMultiItem(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems, index));
			}
			else if (removedItems.Count > 1)
			{
				OnCollectionChangedMultiItem(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems));
			}
		}

		protected override void ClearItems()
		{
			if (Count == 0)
			{
				return;
			}

			// Snapshot so handlers get a Remove listing every old item at index 0, not the Reset
			// that base.ClearItems raises while silenced; an empty collection raises nothing.
			var removedItems = new List<TItem>(this);

			_suppressCollectionChanged = true;
			try
			{
				base.ClearItems();
			}
			finally
			{
				_suppressCollectionChanged = false;
			}

			OnCollectionChangedMultiItem(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems, 0));
		}

		protected sealed override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (_suppressCollectionChanged)
			{
				return;
			}
			CollectionChanged?.Invoke(this, e);
		}

		private void OnCollectionChangedMultiItem(NotifyCollectionChangedEventArgs e)
		{
			NotifyCollectionChangedEventHandler collectionChanged = CollectionChanged;

			if (collectionChanged == null)
			{
				return;
			}

			foreach (NotifyCollectionChangedEventHandler handler in
				collectionChanged.GetInvocationList().OfType<NotifyCollectionChangedEventHandler>())
			{
				// Target is the subscribing object; collection views get a Reset because they do
				// not accept multi-item change args.
				handler(this, handler.Target is System.ComponentModel.ICollectionView
					? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)
					: e);
			}
		}
	}
}
