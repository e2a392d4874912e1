/*
 * Attached properties that give a WPF DataGrid two optional selection behaviours.
 * ClearSelectionBehavior clears the selection and cancels editing when Escape is pressed or a
 * click lands outside every row. SelectOnPaddingCellBehavior takes over left-click selection in a
 * preview handler, including clicks on a row outside its cells, Shift range selection and Ctrl
 * toggling. Both properties go through EventRegistration, which subscribes handlers when a
 * property turns true and unsubscribes them when it turns false. The Shift range starts at a
 * per-grid anchor, LastClickedOrSelectedRowIndex, which clicks and every SelectionChanged write
 * and which is cleared when the padding behaviour is switched off.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Oblerio.DRAVABEX.Shared.StandardControlStyles.Extensions;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Behavior
{
    public static class DataGridBehavior
    {
        /// <summary>
        /// When this becomes true on a DataGrid, the mouse and Escape handlers are hooked up. On
        /// any other element, EventRegistration throws.
        /// </summary>
        public static readonly DependencyProperty ClearSelectionBehaviorProperty = DependencyProperty.RegisterAttached(
            "ClearSelectionBehavior",
            typeof(bool),
            typeof(DataGridBehavior),
            new PropertyMetadata(false, ClearSelectionBehaviorPropertyChanged));

        /// <summary>
        /// The row index where a Shift range starts; its default is 0. SelectionChanged writes
        /// SelectedIndex into it, so it becomes -1 when the selection is empty, and the Shift
        /// branch treats a negative value as having no anchor.
        /// </summary>
        public static readonly DependencyProperty LastClickedOrSelectedRowIndexProperty = DependencyProperty.RegisterAttached(
            "LastClickedOrSelectedRowIndex",
            typeof(int),
            typeof(DataGridBehavior),
            new PropertyMetadata(default(int)));
        
        /// <summary>
        /// When this becomes true on a DataGrid, the preview mouse handler and the anchor tracking
        /// are hooked up. On any other element, EventRegistration throws.
        /// </summary>
        public static readonly DependencyProperty SelectOnPaddingCellBehaviorProperty = DependencyProperty.RegisterAttached(
            "SelectOnPaddingCellBehavior",
            typeof(bool),
            typeof(DataGridBehavior),
            new PropertyMetadata(false, SelectOnPaddingCellBehaviorChanged));


        #region Setter and Getter functions for attachable properties
        public static bool GetClearSelectionBehavior(DependencyObject element)
        {
            return (bool)element.GetValue(ClearSelectionBehaviorProperty);
        }

        public static int GetLastClickedOrSelectedRowIndex(DependencyObject element)
        {
            return (int)element.GetValue(LastClickedOrSelectedRowIndexProperty);
        }

        public static bool GetSelectOnPaddingCellBehavior(DependencyObject element)
        {
            return (bool)element.GetValue(SelectOnPaddingCellBehaviorProperty);
        }

        public static void SetClearSelectionBehavior(DependencyObject element, bool value)
        {
            element.SetValue(ClearSelectionBehaviorProperty, value);
        }

        public static void SetLastClickedOrSelectedRowIndex(DependencyObject element, int value)
        {
            element.SetValue(LastClickedOrSelectedRowIndexProperty, value);
        }

        public static void SetSelectOnPaddingCellBehavior(DependencyObject element, bool value)
        {
            element.SetValue(SelectOnPaddingCellBehaviorProperty, value);
        }
        #endregion
        
        #region ClearSelectionBehavior
        private static void ClearSelection(DataGrid dataGrid)
        {
            // Single mode clears through SelectedItem and Extended mode through SelectedItems; any
            // other value leaves the selection as it is.
            switch (dataGrid.SelectionMode)
            {
                case DataGridSelectionMode.Single:
                    dataGrid.SelectedItem = null;
                    break;
                case DataGridSelectionMode.Extended:
                    dataGrid.SelectedItems.Clear();
                    break;
            }
        }

        private static void ClearSelectionBehaviorKeyDown(object sender, KeyEventArgs args)
        {
            // Every key except Escape is ignored and left for normal handling.
            if (args.Key != Key.Escape)
                return;
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
                return;
            // Any edit in progress is cancelled before the selection is cleared. The grid then
            // takes focus so that later keys still reach this handler.
            dataGrid.CancelEdit();
            ClearSelection(dataGrid);
            dataGrid.Focus();
        }
        
        private static void ClearSelectionBehaviorMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null || dataGrid.SelectedItems == null)
                return;
            // OriginalSource is the innermost element hit, which may be a deep template part, so
            // the walk below climbs from it towards the row.
            var dependencyObject = (DependencyObject)args.OriginalSource;
            // The walk stops at a DataGridRow, at the root where no parent is left, or at the
            // first object that is neither Visual nor Visual3D, because VisualTreeHelper.GetParent
            // accepts only those.
            while (dependencyObject != null && !(dependencyObject is DataGridRow) && (dependencyObject is Visual || dependencyObject is Visual3D))
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            // Only a null result, meaning the walk ran to the root without meeting a row, clears
            // the selection. A click inside a row, or one whose walk stopped at a non-visual
            // object, leaves the selection as it is.
            if (dependencyObject == null)
            {
                dataGrid.CancelEdit();
                ClearSelection(dataGrid);
                dataGrid.Focus();
            }
        }

        private static void ClearSelectionBehaviorPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            // The property-changed callback runs only when the value really changes, so setting
            // true again does not add the handlers a second time.
            EventRegistration<DataGrid>(dp, args, grid =>
            {
                grid.MouseLeftButtonDown += ClearSelectionBehaviorMouseLeftButtonDown;
                grid.KeyDown += ClearSelectionBehaviorKeyDown;
            }, grid =>
            {
                grid.MouseLeftButtonDown -= ClearSelectionBehaviorMouseLeftButtonDown;
                grid.KeyDown -= ClearSelectionBehaviorKeyDown;
            });
        }
        #endregion

        /// <summary>
        /// Casts the target to TUiType, throwing InvalidOperationException if it isn't one, and
        /// reads NewValue as a nullable bool, throwing ArgumentException if it isn't a bool. It
        /// then runs the register action for true and the unregister action for false. Removing a
        /// handler that was never added does nothing, so turning a property off on a fresh grid is
        /// harmless.
        /// </summary>
        private static void EventRegistration<TUiType>(DependencyObject dp, DependencyPropertyChangedEventArgs args, System.Action<TUiType> registerEventAction, System.Action<TUiType> unregisterEventAction) where TUiType : class
        {
            var uiObject = dp as TUiType;
            if (uiObject == null)
            {
                throw new System.InvalidOperationException("GridViewBehavior only allowed on DataGrid.");
            }

            var value = args.NewValue as bool?;
            if (!value.HasValue)
            {
                throw new System.ArgumentException("Only bool as property type allowed.");
            }

            if (value.Value == true)
            {
                registerEventAction.Invoke(uiObject);
            }
            else
            {
                unregisterEventAction.Invoke(uiObject);
            }
        }
        
        #region SelectOnPaddingCellBehavior
        /// <summary>
        /// Climbs logical parents until it reaches the first Visual or Visual3D, or returns null. A
        /// click can report a content element such as a text Run as its source, and such an element
        /// is not a FrameworkElement.
        /// </summary>
        private static DependencyObject FindVisualTreeParent(DependencyObject initial)
        {
            var current = initial;
            while (current != null && !(current is Visual || current is Visual3D))
                current = LogicalTreeHelper.GetParent(current);
            return current;
        }

        private static void SelectOnPaddingCellBehaviorChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            EventRegistration<DataGrid>(dp, args, grid =>
            {
                grid.PreviewMouseLeftButtonDown += SelectOnPaddingCellPreviewMouseLeftButtonDown;
                grid.SelectionChanged += SelectOnPaddingCellSelectionChanged;
            }, grid =>
            {
                grid.PreviewMouseLeftButtonDown -= SelectOnPaddingCellPreviewMouseLeftButtonDown;
                grid.SelectionChanged -= SelectOnPaddingCellSelectionChanged;
                // The anchor goes back to its default so a later re-enable starts fresh.
                grid.ClearValue(LastClickedOrSelectedRowIndexProperty);
            });
        }

        /// <summary>
        /// This handles a tunnelling preview event, so it runs before the row and cell handle the
        /// click. Setting Handled keeps the grid's default click selection from undoing what is
        /// done here.
        /// </summary>
        private static void SelectOnPaddingCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
                return;
            // When the source is not a FrameworkElement, the nearest visual ancestor found through
            // the logical tree is used instead.
            var originalSource = args.OriginalSource as FrameworkElement ?? FindVisualTreeParent(args.OriginalSource as DependencyObject) as FrameworkElement;
            if (originalSource == null)
                return;
            // Clicks inside row details or on any button are left untouched, so those controls
            // keep their own click behaviour.
            var detailsPresenter = originalSource.FindParentByType(typeof(DataGridDetailsPresenter)) as DataGridDetailsPresenter;
            if (detailsPresenter != null)
                return;
            var buttonPressed = originalSource.FindParentByPredicate(o => o is ButtonBase) as ButtonBase;
            if (buttonPressed != null)
                return;
            // Both lookups start at the parent of the clicked element and match the exact type
            // only, so subclasses of DataGridCell or DataGridRow are not found.
            var dataGridCell = originalSource.FindParentByType(typeof(DataGridCell)) as DataGridCell;
            var dataRow = originalSource.FindParentByType(typeof(DataGridRow)) as DataGridRow;

            // Clicks outside every row, such as on headers or empty space, get default handling.
            if (dataRow == null)
                return;
            var isShift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            var isCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            // Plain click without Shift or Ctrl.
            if (!isCtrl && !isShift)
            {
                if (!dataGrid.IsKeyboardFocusWithin)
                    dataGrid.Focus();
                // A click on the row but not in any cell cancels an edit in progress.
                if (dataGridCell == null)
                    dataGrid.CancelEdit();
                // The selection is rebuilt only if the row isn't selected yet or other rows are
                // selected too. For example, with rows 2 and 5 selected, a plain click on 5 leaves
                // row 5 alone selected with anchor 5. A click on the only selected row keeps
                // everything as it is.
                if (!dataRow.IsSelected || dataGrid.SelectedItems.Count > 1)
                {
                    ClearSelection(dataGrid);
                    dataRow.IsSelected = true;
                    SetLastClickedOrSelectedRowIndex(dataGrid, dataRow.GetIndex());
                }
                // The current cell is set, and the click marked handled, only for a click outside
                // a cell or when the grid has no current column yet. A plain click inside a cell
                // of a grid that already has a current cell goes on to the grid's own processing.
                if (dataGridCell == null || dataGrid.CurrentCell.Column == null)
                {
                    // A visible clicked cell becomes current. Otherwise the last selected cell
                    // does, or an empty DataGridCellInfo when no cell is selected.
                    dataGrid.CurrentCell = dataGridCell != null && dataGridCell.IsVisible ? new DataGridCellInfo(dataGridCell) : dataGrid.SelectedCells.LastOrDefault();
                    args.Handled = true;
                }
            }
            else
            {
                // Shift, with or without Ctrl, selects the range from the anchor to the clicked
                // row.
                if (isShift)
                {
                    dataGrid.CancelEdit();
                    if (!dataGrid.IsKeyboardFocusWithin)
                        dataGrid.Focus();
                    var lastClickedOrSelectedRowIndex = GetLastClickedOrSelectedRowIndex(dataGrid);
                    var clickedIndex = dataRow.GetIndex();
                    // With no anchor (-1), the range collapses to the clicked row alone, and that
                    // row becomes the anchor.
                    if (lastClickedOrSelectedRowIndex < 0)
                    {
                        lastClickedOrSelectedRowIndex = clickedIndex;
                        SetLastClickedOrSelectedRowIndex(dataGrid, lastClickedOrSelectedRowIndex);
                    }
                    // Shift alone replaces the selection; Shift+Ctrl adds the range to the rows
                    // already selected.
                    if (!isCtrl)
                        ClearSelection(dataGrid);
                    // Row virtualization is switched off during the loop and restored afterwards;
                    // SelectRow needs a generated row container for each index it selects.
                    var enableRowVirtualization = dataGrid.EnableRowVirtualization;
                    dataGrid.EnableRowVirtualization = false;
                    // The loop walks from the anchor towards the clicked row. For example, anchor
                    // 3 and a click on row 7 select 3, 4, 5, 6 and 7, while anchor 7 and a click
                    // on row 3 select 7 down to 3. Equal indices take the else branch and select
                    // that one row.
                    if (lastClickedOrSelectedRowIndex < clickedIndex)
                    {
                        for (var i = lastClickedOrSelectedRowIndex; i <= clickedIndex; i++)
                            SelectRow(dataGrid, i);
                    }
                    else
                    {
                        for (var i = lastClickedOrSelectedRowIndex; i >= clickedIndex; i--)
                            SelectRow(dataGrid, i);
                    }
                    // SelectRow may have scrolled to other rows, so the clicked row is scrolled
                    // back into view.
                    dataGrid.ScrollIntoView(dataGrid.Items[clickedIndex]);
                    dataGrid.EnableRowVirtualization = enableRowVirtualization;
                }
                // Ctrl alone flips the clicked row's selection and moves the anchor to it, keeping
                // all other selected rows.
                if (isCtrl && !isShift)
                {
                    dataRow.IsSelected = !dataRow.IsSelected;
                    var clickedIndex = dataRow.GetIndex();
                    SetLastClickedOrSelectedRowIndex(dataGrid, clickedIndex);
                    dataGrid.ScrollIntoView(dataGrid.Items[clickedIndex]);
                }
                // The clicked cell becomes current, or the row's last column when the click was
                // beside the cells.
                dataGrid.CurrentCell = dataGridCell != null ? new DataGridCellInfo(dataGridCell) : new DataGridCellInfo(dataRow.Item, dataGrid.Columns.Last());
                args.Handled = true;
            }
        }

        /// <summary>
        /// Runs after every selection change, including the ones made above, so the anchor follows
        /// SelectedIndex. SelectedIndex is the index of the first selected item, or -1 when nothing
        /// is selected.
        /// </summary>
        private static void SelectOnPaddingCellSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
                return;
            var currentSelectedIndex = dataGrid.SelectedIndex;
            SetLastClickedOrSelectedRowIndex(dataGrid, currentSelectedIndex);
        }

        /// <summary>
        /// Gets the row container for the index. If the row has none, it scrolls the item into view
        /// and asks once more. If there is still no container, the index is skipped without any
        /// error.
        /// </summary>
        private static void SelectRow(DataGrid dataGrid, int indexToSelect)
        {
            var dataRow = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(indexToSelect);
            if (dataRow == null)
            {
                dataGrid.ScrollIntoView(dataGrid.Items[indexToSelect]);
                dataRow = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(indexToSelect);
            }
            if (dataRow == null)
                return;
            dataRow.IsSelected = true;
        }
        #endregion
    }
}
