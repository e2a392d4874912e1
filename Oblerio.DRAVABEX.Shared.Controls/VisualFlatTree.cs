/*
 * Keeps a flat, ordered list of the tree items currently visible in a view, and keeps it in step
 * with the backend tree as that tree changes. The list is built by traversing the roots and
 * descending only into expanded items. For each item, the direction function decides whether its
 * visible descendants come before or after it. Items entering the list have their PropertyChanged
 * watched, and expanded items also have their children collection watched; items leaving the list
 * are unsubscribed. Changes to the roots, to watched children collections and to IsExpanded become
 * inserts, removals and moves of contiguous blocks in Collection, placed by counting the visible
 * items of neighbouring siblings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Oblerio.DRAVABEX.Shared.Controls.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Oblerio.DRAVABEX.Shared.Controls
{
    //Während ein FlatTree alle Items enthält, die im Backend (== View Model) existieren, stellt 
    //ein VisualFlatTree die Items dar, die in einer bestimmten View zu sehen sind, 
    //d.h. die Items von geschlossenen Gruppen sind nicht enthalten.
    internal class VisualFlatTree<TItem> where TItem : IFlatTreeItem
    {
        /// <summary>
        /// Visible items in traversal order. All index calculations below read positions from this
        /// list, so it has to match the traversal of the roots.
        /// </summary>
        internal BaseObservableCollection<IFlatTreeItem> Collection { get; }
        /// <summary>
        /// Decides for each item whether its visible descendants follow it (Pre) or precede it
        /// (Post).
        /// </summary>
        private readonly Func<IFlatTreeItem, TraverseDirection> _directionFunc;

        internal VisualFlatTree(ReadOnlyObservableCollection<TItem> roots, Func<IFlatTreeItem, TraverseDirection> directionFunc)
        {
            _directionFunc = directionFunc;
            // Initial fill: the whole visible traversal of the roots, with each item subscribed as
            // it is yielded.
            Collection = new BaseObservableCollection<IFlatTreeItem>(TraverseItemsProvider.Traverse(roots.Cast<IFlatTreeItem>(), SelectOnlyExpandedChildren, _directionFunc)
                                                                                            .Select(RegisterEvents));

            // Only the roots collection is watched here; children collections are subscribed per
            // expanded item by RegisterEvents.
            AddRootsCollectionChanged(roots);
        }

        /// <summary>
        /// Inserts the visible blocks of new children. The children collection already contains the
        /// new items, so the later siblings (Post) or the earlier siblings (Pre) are found by
        /// position and their visible items counted.
        /// </summary>
        private void AddChildren(NotifyCollectionChangedEventArgs args, BaseReadOnlyObservableCollection<IFlatTreeItem> children)
        {
            var newStartingIndex = args.NewStartingIndex;
            var firstNewChild = (IFlatTreeItem)args.NewItems[0];

            int index;
            // In Post order a parent comes after its visible descendants. So the new children go
            // before the parent and before all visible items of the later siblings.
            if (_directionFunc(firstNewChild.Parent) == TraverseDirection.Post)
            {
                // Example: parent at view index 10, children now [A, N, B] with N new and B
                // expanded showing two children. B's block counts 3, so insertion starts at 10 - 3
                // = 7, which pushes B's block and the parent back.
                index = Collection.IndexOf(firstNewChild.Parent) - TraverseItemsProvider.Traverse(children.Skip(newStartingIndex + args.NewItems.Count), SelectOnlyExpandedChildren, _directionFunc).Count();
            }
            else
            {
                // Example: parent at view index 4, N added at index 1 after one collapsed sibling
                // gives 4 + 1 + 1 = 6.
                index = Collection.IndexOf(firstNewChild.Parent) + 1 + TraverseItemsProvider.Traverse(children.Take(newStartingIndex), SelectOnlyExpandedChildren, _directionFunc).Count();
            }

            // Inserting item by item at increasing indexes keeps each new subtree in traversal
            // order.
            foreach (var item in TraverseItemsProvider.Traverse(args.NewItems.Cast<IFlatTreeItem>(), SelectOnlyExpandedChildren, _directionFunc).Select(RegisterEvents))
            {
                Collection.Insert(index++, item);
            }
        }

        private void AddChildrenCollectionChanged(INotifyCollectionChanged children)
        {
            children.CollectionChanged += ChildrenCollectionChanged;
        }

        private void AddItemPropertyChanged(INotifyPropertyChanged item)
        {
            item.PropertyChanged += ItemPropertyChanged;
        }

        private void AddRoots(NotifyCollectionChangedEventArgs args, BaseReadOnlyObservableCollection<TItem> roots)
        {
            var newStartingIndex = args.NewStartingIndex;
            // Roots form the top level of Collection, so the insertion point is the number of
            // visible items of the roots before the new position. For example, two earlier roots
            // showing 1 and 4 items give index 5.
            var index = TraverseItemsProvider.Traverse(roots.Cast<IFlatTreeItem>().Take(newStartingIndex), SelectOnlyExpandedChildren, _directionFunc).Count();
            foreach (var item in TraverseItemsProvider.Traverse(args.NewItems.Cast<IFlatTreeItem>(), SelectOnlyExpandedChildren, _directionFunc).Select(RegisterEvents))
            {
                Collection.Insert(index++, item);
            }
        }

        private void AddRootsCollectionChanged(INotifyCollectionChanged roots)
        {
            roots.CollectionChanged += RootsCollectionChanged;
        }

        private void ChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var children = (BaseReadOnlyObservableCollection<IFlatTreeItem>)sender;
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddChildren(args, children);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveChildren(args);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    ReplaceChildren(args);
                    break;
                case NotifyCollectionChangedAction.Move:
                    MoveChildren(args, children);
                    break;
                // Reset is not handled for children collections, and the view is left unchanged.
                default:
                    return;
            }
        }

        /// <summary>
        /// Finds the view index at which the moved block should end. The backend list has already
        /// moved, so items is read in its new order. The sibling just past the moved items marks
        /// the target, and its view index is widened to the edge of its visible block.
        /// </summary>
        private int GetNewEndIndexForMove(NotifyCollectionChangedEventArgs args, IList<IFlatTreeItem> items)
        {
            var oldIndex = args.OldStartingIndex;
            var newIndex = args.NewStartingIndex;

            int endIndex;
            //move to upper array index
            if (newIndex < oldIndex)
            {
                // Moving to a lower index: this sibling was passed over. With Post order its
                // descendants precede it, so the index steps back to its block start; e.g. view 9
                // with 3 visible items gives 7.
                var movedOverCollectionItem = items[newIndex + args.NewItems.Count];
                endIndex = Collection.IndexOf(movedOverCollectionItem);
                if (_directionFunc(movedOverCollectionItem) == TraverseDirection.Post)
                {
                    endIndex -= TraverseItemsProvider.Traverse(movedOverCollectionItem, SelectOnlyExpandedChildren, _directionFunc).Count() - 1;
                }
            }
            else
            {
                // Moving to a higher index: the sibling now directly before the moved items. With
                // Pre order its descendants follow it, so the index steps forward to its block
                // end.
                var movedLastCollectionItem = items[newIndex - 1];
                endIndex = Collection.IndexOf(movedLastCollectionItem);
                if (_directionFunc(movedLastCollectionItem) == TraverseDirection.Pre)
                {
                    endIndex +=  TraverseItemsProvider.Traverse(movedLastCollectionItem, SelectOnlyExpandedChildren, _directionFunc).Count() - 1;
                }
            }

            return endIndex;
        }

        /// <summary>
        /// Gives the current view index where the block starting with itemsToMove[0] begins. If
        /// that item is Post-ordered, its visible descendants sit before it, so the index moves
        /// back by their number.
        /// </summary>
        private int GetNewStartIndexForMoveOrReplace(List<IFlatTreeItem> itemsToMove)
        {
            var newStartingIndexInView = Collection.IndexOf(itemsToMove[0]);
            if (_directionFunc(itemsToMove[0]) == TraverseDirection.Post)
            {
                newStartingIndexInView -= TraverseItemsProvider.Traverse(itemsToMove[0], SelectOnlyExpandedChildren, _directionFunc).Count() - 1;
            }

            return newStartingIndexInView;
        }

        /// <summary>
        /// Only IsExpanded changes alter the view; other properties are ignored.
        /// </summary>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(IFlatTreeItem.IsExpanded))
            {
                var item = (IFlatTreeItem)sender;

                if (item.IsExpanded)
                {
                    int index;
                    // With Post order the children go directly in front of the item, pushing it
                    // back; with Pre order they go directly after it.
                    if (_directionFunc(item) == TraverseDirection.Post)
                    {
                        index = Collection.IndexOf(item);
                    }
                    else
                    {
                        index = Collection.IndexOf(item) + 1;
                    }

                    // The sequence is lazy, so RegisterEvents runs for each child only when Insert
                    // enumerates it.
                    var traversedItems = TraverseItemsProvider.Traverse(item.Children, SelectOnlyExpandedChildren, _directionFunc).Select(RegisterEvents);
                    AddChildrenCollectionChanged(item.Children);
                    Collection.Insert(index, traversedItems);
                }
                else
                {
                    // Descendants still report their own IsExpanded, so this walks exactly the
                    // block that was shown below the item. ToList forces every unsubscribe before
                    // the removal.
                    var itemsToRemove = TraverseItemsProvider.Traverse(item.Children, SelectOnlyExpandedChildren, _directionFunc)
                                                             .Select(UnregisterEvents)
                                                             .ToList();
                    if (itemsToRemove.Any())
                    {
                        Collection.RemoveRange(itemsToRemove);
                    }

                    // Changes to a collapsed item's children no longer affect the view.
                    RemoveChildrenCollectionChanged(item.Children);
                }
            }
        }

        /// <summary>
        /// The moved block's size is its traversal count, its start is its current view position,
        /// and its target comes from the siblings' new order.
        /// </summary>
        private void MoveChildren(NotifyCollectionChangedEventArgs args, BaseReadOnlyObservableCollection<IFlatTreeItem> children)
        {
            var itemsToMove = TraverseItemsProvider.Traverse(args.NewItems.Cast<IFlatTreeItem>(), SelectOnlyExpandedChildren, _directionFunc).ToList();
            var newStartingIndexInView = GetNewStartIndexForMoveOrReplace(itemsToMove);
            var endIndex = GetNewEndIndexForMove(args, children);
            Collection.Move(newStartingIndexInView, endIndex, itemsToMove.Count);
        }

        private void MoveRoots(NotifyCollectionChangedEventArgs args, BaseReadOnlyObservableCollection<TItem> roots)
        {
            var itemsToMove = TraverseItemsProvider.Traverse(args.NewItems.Cast<IFlatTreeItem>(), SelectOnlyExpandedChildren, _directionFunc).ToList();
            var newStartingIndexInView = GetNewStartIndexForMoveOrReplace(itemsToMove);
            // The roots are copied into a list of IFlatTreeItem so that the shared end-index logic
            // can index them.
            var endIndex = GetNewEndIndexForMove(args, roots.Cast<IFlatTreeItem>().ToList());
            Collection.Move(newStartingIndexInView, endIndex, itemsToMove.Count);
        }

        /// <summary>
        /// Subscribes an item entering the view. The children collection is watched only while the
        /// item is expanded, because a collapsed item's children are not shown. The item is
        /// returned so this can be used inside Select.
        /// </summary>
        private IFlatTreeItem RegisterEvents(IFlatTreeItem item)
        {
            AddItemPropertyChanged(item);

            if (item.IsExpanded)
            {
                AddChildrenCollectionChanged(item.Children);
            }

            return item;
        }

        /// <summary>
        /// Removes the visible blocks of the given items as one range. The items are sorted by view
        /// position, and the range starts at the first item's block and spans all blocks. Example:
        /// a first item at view 5, Pre, showing 3 items, plus a leaf gives 4 items removed from
        /// index 5.
        /// </summary>
        private void Remove(IList<IFlatTreeItem> oldItems)
        {
            if (oldItems == null || oldItems.Count == 0)
            {
                return;
            }
            oldItems = oldItems.OrderBy(x => Collection.IndexOf(x)).ToList();
            var currentItem = oldItems[0];

            var direction = _directionFunc(currentItem);
            var index = Collection.IndexOf(currentItem);
            // Counting the sequence forces UnregisterEvents for every item in the block.
            var currentCount = TraverseItemsProvider.Traverse(currentItem, SelectOnlyExpandedChildren, _directionFunc).Select(UnregisterEvents).Count();

            if (direction == TraverseDirection.Post)
            {
                index -= currentCount - 1;
            }

            var nextCount = TraverseItemsProvider.Traverse(oldItems.Skip(1), SelectOnlyExpandedChildren, _directionFunc).Select(UnregisterEvents).Count();
            Collection.Remove(index, currentCount + nextCount);
        }

        private void RemoveChildren(NotifyCollectionChangedEventArgs args)
        {
            var oldItems = args.OldItems.Cast<IFlatTreeItem>().ToList();
            // A valid start index is handled as one batch, which Remove takes out as a single
            // range.
            if (args.OldStartingIndex >= 0)
            {
                Remove(oldItems);
            }
            //removeAll
            else
            {
                // Without a start index the items may be scattered, so each one is removed as its
                // own block.
                foreach (var item in oldItems)
                {
                    Remove(new[] { item });
                }
            }
        }

        private void RemoveChildrenCollectionChanged(INotifyCollectionChanged children)
        {
            children.CollectionChanged -= ChildrenCollectionChanged;
        }

        private void RemovePropertyChanged(INotifyPropertyChanged item)
        {
            item.PropertyChanged -= ItemPropertyChanged;
        }

        private void RemoveRoots(NotifyCollectionChangedEventArgs args)
        {
            var oldItems = args.OldItems.Cast<IFlatTreeItem>().ToList();
            if (args.OldStartingIndex >= 0)
            {
                Remove(oldItems);
            }
            //removeAll
            else
            {
                foreach (var item in oldItems)
                {
                    Remove(new[] { item });
                }
            }
        }
        
        /// <summary>
        /// Swaps the visible block of the replaced item for its replacement's block at the same
        /// view position. Single throws unless exactly one old item and one new item are given.
        /// </summary>
        private void ReplaceChildren(NotifyCollectionChangedEventArgs args)
        {
            var oldItemsToRemove = TraverseItemsProvider.Traverse(args.OldItems.Cast<IFlatTreeItem>().Single(), SelectOnlyExpandedChildren, _directionFunc)
                                                        .Select(UnregisterEvents)
                                                        .ToList();

            // The start has to be computed before removal, while the old items are still in
            // Collection.
            var newStartingIndexInView = GetNewStartIndexForMoveOrReplace(oldItemsToRemove);
            Collection.Remove(newStartingIndexInView, oldItemsToRemove.Count);

            var itemsToAdd = TraverseItemsProvider.Traverse(args.NewItems.Cast<IFlatTreeItem>().Single(), SelectOnlyExpandedChildren, _directionFunc)
                                                  .Select(RegisterEvents)
                                                  .ToList();

            Collection.Insert(newStartingIndexInView, itemsToAdd);
        }

        /// <summary>
        /// Same handling as ReplaceChildren, applied to a replaced root.
        /// </summary>
        private void ReplaceRoots(NotifyCollectionChangedEventArgs args)
        {
            var oldItemsToRemove = TraverseItemsProvider.Traverse(args.OldItems.Cast<IFlatTreeItem>().Single(), SelectOnlyExpandedChildren, _directionFunc)
                                                        .Select(UnregisterEvents)
                                                        .ToList();

            var newStartingIndexInView = GetNewStartIndexForMoveOrReplace(oldItemsToRemove);
            Collection.Remove(newStartingIndexInView, oldItemsToRemove.Count);

            var itemsToAdd = TraverseItemsProvider.Traverse(args.NewItems.Cast<IFlatTreeItem>().Single(), SelectOnlyExpandedChildren, _directionFunc)
                                                  .Select(RegisterEvents)
                                                  .ToList();

            Collection.Insert(newStartingIndexInView, itemsToAdd);
        }

        /// <summary>
        /// Dispatches changes of the roots collection. A Reset is rejected with
        /// NotSupportedException.
        /// </summary>
        private void RootsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var roots = (BaseReadOnlyObservableCollection<TItem>)sender;
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddRoots(args, roots);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveRoots(args);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    ReplaceRoots(args);
                    break;
                case NotifyCollectionChangedAction.Move:
                    MoveRoots(args, roots);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Child selector for every traversal here: a collapsed item yields no children, so its
        /// whole subtree stays out of the view.
        /// </summary>
        private static IEnumerable<IFlatTreeItem> SelectOnlyExpandedChildren(IFlatTreeItem item)
        {
            if (!item.IsExpanded)
            {
                return Enumerable.Empty<IFlatTreeItem>();
            }

            return item.Children;
        }

        /// <summary>
        /// Unsubscribes an item leaving the view from both events, whether or not it was expanded,
        /// and returns it for use in Select.
        /// </summary>
        private IFlatTreeItem UnregisterEvents(IFlatTreeItem item)
        {
            RemovePropertyChanged(item);
            RemoveChildrenCollectionChanged(item.Children);

            return item;
        }
    }
}
