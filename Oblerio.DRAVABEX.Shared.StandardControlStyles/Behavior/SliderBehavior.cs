/*
 * Declares an attached boolean IsThumbVisible property for sliders, with typed accessors.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Behavior
{
    public static class SliderBehavior
    {
        /// <summary>
        /// It defaults to true and registers no change callback, so setting it only stores the
        /// value for other code to read.
        /// </summary>
        public static readonly DependencyProperty IsThumbVisibleProperty =
            DependencyProperty.RegisterAttached("IsThumbVisible", typeof(Boolean),
                                                typeof(SliderBehavior), new PropertyMetadata(true));

        public static Boolean GetIsThumbVisible(Slider slider)
        {
            return (Boolean)slider.GetValue(IsThumbVisibleProperty);
        }

        public static void SetIsThumbVisible(Slider slider, Boolean value)
        {
            slider.SetValue(IsThumbVisibleProperty, value);
        }
    }
}
