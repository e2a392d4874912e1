/*
 * Read-only wrapper over a BaseObservableCollection that re-raises its change events. Events with
 * more than one new or old item go out handler by handler, giving collection views a Reset.
 * Single-item events pass straight through.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Oblerio.DRAVABEX.Shared.Controls.Collections
{
	public class BaseReadOnlyObservableCollection<TItem> : System.Collections.ObjectModel.ReadOnlyObservableCollection<TItem>, IReadOnlyObservableList<TItem>
	{
		public BaseReadOnlyObservableCollection(BaseObservableCollection<TItem> list) : base(list)
		{
		}

		/// <summary>
		/// The wrapper's own handler on the source is not a collection view, so it receives the
		/// full multi-item args and dispatches them again here.
		/// </summary>
		protected sealed override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			if ((args.NewItems != null && args.NewItems.Count > 1) 
				|| (args.OldItems != null && args.OldItems.Count > 1))
			{
				OnCollectionChangedMultiItem(args);
			}
			else
			{
				CollectionChanged?.Invoke(this, args);
			}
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
				handler(this, handler.Target is ICollectionView
					? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)
					: e);
			}
		}

		/// <summary>
		/// Overrides the base's protected event so handlers are kept in this field.
		/// </summary>
		protected override event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}
