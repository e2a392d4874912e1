/*
 * Attached properties for GridView columns that keep a visible-column index, hide columns by
 * collapsing their width, and store sort settings. EnableColumnIndex on a GridView, or on a
 * GridViewHeaderRowPresenter once it has loaded, subscribes to the column collection so every
 * change renumbers it through SetIndices. Hidden columns get index -1 and visible columns are
 * numbered from 0 in collection order. Hiding sets a column's width to 0 and keeps its previous
 * width in a static dictionary for when it is shown again. The sort property, direction and
 * comparer are only stored here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using Oblerio.DRAVABEX.Shared.StandardControlStyles.Extensions;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Behavior
{
    public class GridViewColumnManager
    {
        /// <summary>
        /// Acts only when set on a GridView or a GridViewHeaderRowPresenter; on any other element
        /// the change is ignored.
        /// </summary>
        public static readonly DependencyProperty EnableColumnIndexProperty = DependencyProperty.RegisterAttached("EnableColumnIndex", typeof(bool), typeof(GridViewColumnManager), new PropertyMetadata(false, EnableColumnIndexChanged));
        /// <summary>
        /// Stays -1 until SetIndices numbers the column.
        /// </summary>
        public static readonly DependencyProperty ColumnIndexProperty = DependencyProperty.RegisterAttached("ColumnIndex", typeof(int), typeof(GridViewColumnManager), new PropertyMetadata(-1));
        /// <summary>
        /// Only stored and read here; no code in this class reacts to it.
        /// </summary>
        public static readonly DependencyProperty IsPaddingColumnProperty = DependencyProperty.RegisterAttached("IsPaddingColumn", typeof(bool), typeof(GridViewColumnManager), new PropertyMetadata(false));
        
        #region Element Manipulation
        /// <summary>
        /// Shared by every grid and keyed by column instance. It is written each time a column is
        /// hidden and read when that column is shown again.
        /// </summary>
        private static readonly Dictionary<GridViewColumn, double> OriginalColumnWidths = new Dictionary<GridViewColumn, double>();
        public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.RegisterAttached("IsHidden", typeof(bool), typeof(GridViewColumnManager), new UIPropertyMetadata(false, OnIsHiddenChanged));
        /// <summary>
        /// The three sort properties below are only stored; nothing in this class reads them.
        /// </summary>
        public static readonly DependencyProperty SortPropertyProperty = DependencyProperty.RegisterAttached("SortProperty", typeof(string), typeof(GridViewColumnManager));
        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.RegisterAttached("SortDirection", typeof(ListSortDirection?), typeof(GridViewColumnManager));
        public static readonly DependencyProperty SortComparerProperty = DependencyProperty.RegisterAttached("SortComparer", typeof(ICustomComparer), typeof(GridViewColumnManager));


        public static int GetColumnIndex(DependencyObject element)
        {
            return (int)element.GetValue(ColumnIndexProperty);
        }

        public static bool GetEnableColumnIndex(DependencyObject element)
        {
            return (bool)element.GetValue(EnableColumnIndexProperty);
        }

        public static bool GetIsHidden(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsHiddenProperty);
        }

        public static bool GetIsPaddingColumn(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPaddingColumnProperty);
        }

        public static ListSortDirection? GetSortDirection(DependencyObject obj)
        {
            return (ListSortDirection?)obj.GetValue(SortDirectionProperty);
        }

        public static string GetSortProperty(DependencyObject obj)
        {
            return (string)obj.GetValue(SortPropertyProperty);
        }
        public static ICustomComparer GetSortComparer(DependencyObject obj)
        {
            return (ICustomComparer)obj.GetValue(SortComparerProperty);
        }


        public static void SetColumnIndex(DependencyObject element, int value)
        {
            element.SetValue(ColumnIndexProperty, value);
        }

        public static void SetEnableColumnIndex(DependencyObject element, bool value)
        {
            element.SetValue(EnableColumnIndexProperty, value);
        }

        public static void SetIsHidden(DependencyObject obj, bool value)
        {
            obj.SetValue(IsHiddenProperty, value);
        }

        public static void SetIsPaddingColumn(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPaddingColumnProperty, value);
        }

        /// <summary>
        /// Takes object, but SetValue accepts only a ListSortDirection or null for this property.
        /// </summary>
        public static void SetSortDirection(DependencyObject obj, object value)
        {
            obj.SetValue(SortDirectionProperty, value);
        }

        public static void SetSortProperty(DependencyObject obj, string value)
        {
            obj.SetValue(SortPropertyProperty, value);
        }

        public static void SetSortComparer(DependencyObject obj, ICustomComparer value)
        {
            obj.SetValue(SortComparerProperty, value);
        }

        private static void ColumnsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            var gridViewColumnCollection = sender as GridViewColumnCollection;
            if (gridViewColumnCollection != null)
            {
                SetIndices(gridViewColumnCollection);
            }
        }

        /// <summary>
        /// On a GridView the subscription and first numbering happen at once. Turning the property
        /// off only unsubscribes, and the indices already set stay as they are.
        /// </summary>
        private static void EnableColumnIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var gridView = obj as GridView;
            if (gridView != null)
            {
                if ((bool)args.NewValue == true)
                {
                    gridView.Columns.CollectionChanged += ColumnsOnCollectionChanged;
                    SetIndices(gridView.Columns);
                }
                else
                {
                    gridView.Columns.CollectionChanged -= ColumnsOnCollectionChanged;
                }
                return;
            }
            var header = obj as GridViewHeaderRowPresenter;
            if (header != null)
            {
                if ((bool)args.NewValue == true)
                {
                    // A header presenter defers subscribing until its Loaded event.
                    header.Loaded += GridViewHeaderRowPresenterOnLoaded;
                }
                else
                {
                    if (header.Columns != null)
                    {
                        header.Columns.CollectionChanged -= ColumnsOnCollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes the column collection of a presenter that has loaded and numbers its columns
        /// straight away.
        /// </summary>
        private static void GridViewHeaderRowPresenterOnLoaded(object sender, RoutedEventArgs args)
        {
            var headerPresenter = sender as GridViewHeaderRowPresenter;
            if (headerPresenter != null)
            {
                //GridViewHeaderRowPresenter wird erst im loaded-Event initialisiert, daher muss dieses hier erneut abonniert werden.
                headerPresenter.Loaded -= GridViewHeaderRowPresenterOnLoaded;
                if (headerPresenter.Columns != null)
                {
                    headerPresenter.Columns.CollectionChanged += ColumnsOnCollectionChanged;
                    SetIndices(headerPresenter.Columns);
                }
            }
        }

        /// <summary>
        /// Hiding stores the current width and sets it to 0. Showing restores the stored width only
        /// if the width is still 0, so a width set by hand while hidden is kept. For example, width
        /// 120 hidden becomes 0 with 120 stored, and is 120 again when shown.
        /// </summary>
        private static void OnIsHiddenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var column = obj as GridViewColumn;
            if (column == null)
            {
                return;
            }

            if (GetIsHidden(column))
            {
                OriginalColumnWidths[column] = column.Width;
                column.Width = 0;
            }
            else if (column.Width == 0)
            {
                column.Width = OriginalColumnWidths[column];
            }
            // Renumbers the collection that holds the column, looking first for a header presenter
            // and then for a GridView. FindParent also follows inheritance-context parents, which
            // lets it start from a column.
            var headerPresenter = obj.FindParent<GridViewHeaderRowPresenter>();
            if (headerPresenter != null)
            {
                SetIndices(headerPresenter.Columns);
                return;
            }
            var gridView = obj.FindParent<GridView>();
            if (gridView != null)
            {
                SetIndices(gridView.Columns);
            }
        }
        #endregion

        /// <summary>
        /// Visible columns are numbered in collection order, skipping hidden ones. For example,
        /// columns A, B (hidden) and C get 0, -1 and 1.
        /// </summary>
        private static void SetIndices(GridViewColumnCollection gridViewColumnCollection)
        {
            var index = 0;
            foreach (var gridViewColumn in gridViewColumnCollection)
            {
                if (GetIsHidden(gridViewColumn))
                {
                    SetColumnIndex(gridViewColumn, -1);
                }
                else
                {
                    SetColumnIndex(gridViewColumn, index++);
                }
            }
        }
    }
}
