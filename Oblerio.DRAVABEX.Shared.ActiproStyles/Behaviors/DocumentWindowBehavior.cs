/*
 * Floats a document window when its tab is double-clicked, switched on for each tab through the
 * attached FloatOnDoubleClick property. Setting the property to true on an AdvancedTabItem whose
 * DataContext is a DocumentWindow hooks the tab's double-click and unload handlers. Unloading
 * removes both and waits for the next Loaded event, which hooks them again only if the property is
 * still true. The double-click handler floats the window only while it is in the document state.
 */
using ActiproSoftware.Windows.Controls.Docking;
using System;
using System.Windows;
using System.Windows.Input;

namespace Oblerio.DRAVABEX.Shared.ActiproStyles.Behaviors {

   public static class DocumentWindowBehavior {

      #region Attached Properties

      #region FloatOnDoubleClick

      public static readonly DependencyProperty FloatOnDoubleClickProperty =
          DependencyProperty.RegisterAttached(
          "FloatOnDoubleClick",
          typeof(bool),
          typeof(DocumentWindowBehavior),
          new PropertyMetadata(false, OnFloatOnDoubleClickPropertyChanged));

      /// <summary>
      /// Throws on null instead of failing inside GetValue; the property defaults to false.
      /// </summary>
      public static bool GetFloatOnDoubleClick(AdvancedTabItem element) {
         if (element == null) {
            throw new ArgumentNullException("element");
         }
         return (bool) element.GetValue(FloatOnDoubleClickProperty);
      }

      public static void SetFloatOnDoubleClick(AdvancedTabItem element, bool value) {
         if (element == null) {
            throw new ArgumentNullException("element");
         }
         element.SetValue(FloatOnDoubleClickProperty, value);
      }

      private static void OnFloatOnDoubleClickPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
         // The value changes without effect when the DataContext is not yet a DocumentWindow.
         // Nothing retries once the DataContext is set later.
         if (!(d is AdvancedTabItem tabItem)) {
            return;
         }
         if (!(tabItem.DataContext is DocumentWindow window)) {
            return;
         }

         if ((bool) e.NewValue) {
            tabItem.MouseDoubleClick += WindowOnMouseDoubleClick;
            tabItem.Unloaded += TabItemOnUnloaded;
         } else {
            // Turning the property off leaves the Unloaded handler in place. That handler removes
            // itself on the next unload and then finds the property false on reload.
            tabItem.MouseDoubleClick -= WindowOnMouseDoubleClick;
         }
      }

      /// <summary>
      /// Removes both handlers when the tab unloads; they are attached again when the tab loads
      /// while the property is still true.
      /// </summary>
      private static void TabItemOnUnloaded(object sender, RoutedEventArgs routedEventArgs) {
         if (!(sender is AdvancedTabItem tabItem)) {
            return;
         }
         tabItem.MouseDoubleClick -= WindowOnMouseDoubleClick;
         tabItem.Unloaded -= TabItemOnUnloaded;
         tabItem.Loaded += TabItemOnLoaded;
      }

      /// <summary>
      /// Runs once for each unload, because it unhooks itself before checking the property.
      /// </summary>
      private static void TabItemOnLoaded(object sender, RoutedEventArgs routedEventArgs) {
         if (!(sender is AdvancedTabItem tabItem)) {
            return;
         }
         tabItem.Loaded -= TabItemOnLoaded;
         if (GetFloatOnDoubleClick(tabItem)) {
            tabItem.MouseDoubleClick += WindowOnMouseDoubleClick;
            tabItem.Unloaded += TabItemOnUnloaded;
         }
      }

      private static void WindowOnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
         if (!(sender is AdvancedTabItem tabItem)) {
            return;
         }
         if (!(tabItem.DataContext is DocumentWindow window)) {
            return;
         }
         // A double-click on a window that is already floating or docked as a tool lacks the
         // Document flag, so nothing happens.
         if (!window.State.HasFlag(DockingWindowState.Document)) {
            return;
         }
         window.Float();
      }

      #endregion    // FloatOnDoubleClick

      #endregion Attached Properties

   }

}
