/*
 * Keeps a read-only observable view of a source collection, holding the source items that pass a
 * filter. Source adds and removes are mirrored through OnSourceCollectionChanged, items
 * implementing INotifyFilterPropertyChanged are re-tested when they signal a change, and
 * ApplyFilter swaps the predicate and reconciles the view. Instances come from Create, which seeds
 * the view with the currently matching items; Dispose detaches the handlers and empties the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Oblerio.DRAVABEX.Shared.Controls.Collections
{
	public class FilteredReadOnlyObservableCollection<TItem> : BaseReadOnlyObservableCollection<TItem>, IDisposable
	{
		#region Fields

		private bool _disposed;

		private BaseObservableCollection<TItem> _baseObservableCollection;
		private IEnumerable<TItem> _sourceCollection;
		private INotifyCollectionChanged _sourceNotifyCollectionChanged;

		private Func<TItem, bool> _filter;

		#endregion

		#region Constructors

		private FilteredReadOnlyObservableCollection(BaseObservableCollection<TItem> baseObservableCollection, IEnumerable<TItem> sourceCollection, INotifyCollectionChanged sourceNotifyCollectionChanged, Func<TItem, bool> filter)
			: base(baseObservableCollection)
		{
			_baseObservableCollection = baseObservableCollection;
			_sourceCollection = sourceCollection;
			// Every initial source item is subscribed, not only the matching ones, so an item that
			// starts matching later can still join the view.
			RegisterFilterPropertyChanged(_sourceCollection);
			_sourceNotifyCollectionChanged = sourceNotifyCollectionChanged;
			_filter = filter;

			_sourceNotifyCollectionChanged.CollectionChanged += OnSourceCollectionChanged;
		}

		#endregion

		#region Methods

		public void ApplyFilter(Func<TItem, bool> filter)
		{
			if (filter == null) { throw new ArgumentNullException("filter"); }
			if (_disposed) { throw new ObjectDisposedException(typeof(FilteredReadOnlyObservableCollection<TItem>).Name); }
			
			_filter = filter;

			// Except(this) skips items already shown; e.g. source {a,b,c}, view {a}, a new filter
			// matching a and b gives addItems {b} and an empty removeItems.
			List<TItem> addItems = _sourceCollection.Except(this).Where(_filter).ToList();
			// Both lists are built with ToList before any change, so the view is not modified
			// while it is being enumerated.
			List<TItem> removeItems = this.Where(item => !_filter(item)).ToList();

			foreach(var item in removeItems)
			{
				_baseObservableCollection.Remove(item);
			}

			_baseObservableCollection.AddRange(addItems);
		}

		#endregion

		#region Statics

		internal static FilteredReadOnlyObservableCollection<TItem> Create<TList>(TList sourceCollection, Func<TItem, bool> filter) where TList : IEnumerable<TItem>, INotifyCollectionChanged
		{
			// The same object serves as both the item sequence and the change notifier, which the
			// TList constraint allows.
			return new FilteredReadOnlyObservableCollection<TItem>(new BaseObservableCollection<TItem>(sourceCollection.Where(filter)), sourceCollection, sourceCollection, filter);
		}

		#endregion

		#region Dispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_disposed) { return; }

			if (disposing)
			{
				_sourceNotifyCollectionChanged.CollectionChanged -= OnSourceCollectionChanged;
				UnregisterFilterPropertyChanged(_sourceCollection);
				_baseObservableCollection.Clear();
				_baseObservableCollection = null;
				_sourceNotifyCollectionChanged = null;
				_sourceCollection = null;
				_filter = null;
			}

			_disposed = true;
		}

		#endregion

		#region Events

		private void OnFilterPropertyChanged(object sender, EventArgs e)
		{
			// The cast expects the raising item to pass itself as sender.
			TItem item = (TItem)sender;

			if (_filter(item))
			{
				// Without this check, an already shown item that raises the event again would be
				// added twice.
				if (!Contains(item))
				{
					_baseObservableCollection.Add(item);
				}
			}
			else
			{
				_baseObservableCollection.Remove(item);
			}
		}

		private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Old items are handled before new ones, so a Replace or Move reporting the same item
			// in both lists ends with it subscribed once and back in the view if it still passes.
			if (e.OldItems != null && e.OldItems.Count > 0)
			{
				_baseObservableCollection.RemoveRange(e.OldItems.Cast<TItem>());
				UnregisterFilterPropertyChanged(e.OldItems.Cast<TItem>());
			}

			if (e.NewItems != null && e.NewItems.Count > 0)
			{
				RegisterFilterPropertyChanged(e.NewItems.Cast<TItem>());
				// Every new item gets a handler, but only the matching ones enter the view.
				_baseObservableCollection.AddRange(e.NewItems.Cast<TItem>().Where(_filter));
			}
		}

		#endregion

		#region Private methods

		private void RegisterFilterPropertyChanged(IEnumerable<TItem> items)
		{
			foreach(INotifyFilterPropertyChanged item in items.OfType<INotifyFilterPropertyChanged>())
			{
				item.FilterPropertyChanged += OnFilterPropertyChanged;
			}
		}

		private void UnregisterFilterPropertyChanged(IEnumerable<TItem> items)
		{
			foreach (INotifyFilterPropertyChanged item in items.OfType<INotifyFilterPropertyChanged>())
			{
				item.FilterPropertyChanged -= OnFilterPropertyChanged;
			}
		}

		#endregion
	}
}
