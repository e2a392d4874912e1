/*
 * Tests the bulk operations of BaseObservableCollection and the filtered read-only view built on
 * it. The first test counts the collection and property notices sent by a series of bulk calls.
 * The second test checks how the view follows items that are added or removed, items whose filter
 * property changes, a newly applied filter, and disposal of the view.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Oblerio.DRAVABEX.Shared.Controls.Collections;
using Xunit;

namespace Telecontrol.Tests.SharedControls
{
    public class CollectionTests
    {
        /// <summary>
        /// The setter raises FilterPropertyChanged on every set, even when the value stays the
        /// same, so the view must cope with repeats.
        /// </summary>
        private class Item : INotifyFilterPropertyChanged
        {
            private bool _visible;
            public event System.EventHandler FilterPropertyChanged;

            public bool Visible
            {
                get { return _visible; }
                set { _visible = value; FilterPropertyChanged?.Invoke(this, System.EventArgs.Empty); }
            }
        }

        [Fact]
        public void BulkOperationsSendOneNoticeEach()
        {
            var collection = new BaseObservableCollection<int>(new[] { 1, 2, 3 });
            var notices = new List<NotifyCollectionChangedEventArgs>();
            collection.CollectionChanged += (s, e) => notices.Add(e);
            var properties = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)collection).PropertyChanged += (s, e) => properties.Add(e.PropertyName);

            collection.AddRange(new[] { 4, 5 });
            // After AddRange the list is 1,2,3,4,5. This moves the two items at index 0, giving
            // 3,4,5,1,2, and the Move notice reports 3 as the new start.
            collection.Move(0, 4, 2);
            // 9 is not in the list and is skipped, and 4 is removed from index 1, so the notice
            // reports 1 as the old start and the list becomes 3,5,1,2.
            collection.RemoveRange(new[] { 4, 9 });
            // An empty range sends no notice of any kind, which leaves three collection notices in
            // all.
            collection.AddRange(new int[0]);

            Assert.Equal(new[] { 3, 5, 1, 2 }, collection);
            Assert.Equal(3, notices.Count);
            Assert.Equal(NotifyCollectionChangedAction.Move, notices[1].Action);
            Assert.Equal(3, notices[1].NewStartingIndex);
            Assert.Equal(1, notices[2].OldStartingIndex);
            // Bound Count and indexer values hear of every change, also of the bulk ones.
            Assert.Equal(new[] { "Count", "Item[]", "Item[]", "Count", "Item[]" }, properties);
        }

        [Fact]
        public void FilteredViewFollowsSourceAndFilterProperty()
        {
            var shown = new Item { Visible = true };
            var hidden = new Item();
            var source = new BaseObservableCollection<Item>(new[] { shown, hidden });

            // The view starts with the source items that pass the filter, in source order.
            var view = FilteredReadOnlyObservableCollection.Create(source, (Item item) => item.Visible);
            Assert.Equal(new[] { shown }, view);

            var added = new Item();
            // An item that is added while it fails the filter stays out of the view until its
            // filter property changes.
            source.Add(added);
            Assert.Single(view);
            added.Visible = true;
            hidden.Visible = true;
            hidden.Visible = true;
            // Items that start to pass are appended in the order they pass (added before hidden)
            // rather than at their source position, and setting hidden a second time does not add
            // it twice.
            Assert.Equal(new[] { shown, added, hidden }, view);

            source.Remove(shown);
            // Once an item is removed from the source, its later changes no longer bring it back
            // into the view.
            shown.Visible = true;
            Assert.Equal(new[] { added, hidden }, view);

            // ApplyFilter replaces the predicate and checks every item again.
            view.ApplyFilter(item => item == hidden);
            Assert.Equal(new[] { hidden }, view);

            view.Dispose();
            source.Add(new Item { Visible = true });
            // After Dispose the view holds nothing, not even its two earlier items, and it ignores
            // new source items.
            Assert.Empty(view);
        }
    }
}
