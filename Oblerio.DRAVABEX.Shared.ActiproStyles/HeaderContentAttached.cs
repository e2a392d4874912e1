/*
 * Declares two attached properties, AdditionalTitleBarContent and Content, that let any
 * DependencyObject carry another DependencyObject. Both default to null and have no change
 * callback, so they only store values for bindings or templates to read.
 */
using System.Windows;

namespace Oblerio.DRAVABEX.Shared.ActiproStyles {

   public static class HeaderContentAttached {

      #region AdditionalTitleBarContent

      public static readonly DependencyProperty AdditionalTitleBarContentProperty =
         DependencyProperty.RegisterAttached("AdditionalTitleBarContent", typeof(DependencyObject), 
            typeof(HeaderContentAttached), new PropertyMetadata(null));

      /// <summary>
      /// Has no null check, so a null target fails when GetValue is called on it.
      /// </summary>
      public static DependencyObject GetAdditionalTitleBarContent(DependencyObject target) {
         return (DependencyObject) target.GetValue(AdditionalTitleBarContentProperty);
      }

      public static void SetAdditionalTitleBarContent(DependencyObject target, DependencyObject value) {
         target.SetValue(AdditionalTitleBarContentProperty, value);
      }

      #endregion    // AdditionalTitleBarContent

      #region Content

      /// <summary>
      /// Registered with this class as owner, so it is separate from any Content property the
      /// target element already defines.
      /// </summary>
      public static readonly DependencyProperty ContentProperty =
         DependencyProperty.RegisterAttached("Content", typeof(DependencyObject), 
            typeof(HeaderContentAttached), new PropertyMetadata(null));

      public static DependencyObject GetContent(DependencyObject target) {
         return (DependencyObject) target.GetValue(ContentProperty);
      }

      public static void SetContent(DependencyObject target, DependencyObject value) {
         target.SetValue(ContentProperty, value);
      }

      #endregion    // Content

   }

}
