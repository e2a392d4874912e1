// Stand-in for the Actipro WPF editors (ActiproSoftware.Windows.Controls.Editors):
// only the types and members this project uses.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>
    /// A number edit box: a text box whose text is read when Return is pressed or the focus leaves
    /// it. Value is kept between Minimum and Maximum; an empty text gives a null Value, a text that
    /// is no number brings back the text of the current Value.
    /// </summary>
    public abstract class EditBoxBase<T> : ContentControl where T : struct, IComparable<T>
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(T?), typeof(EditBoxBase<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(T?), typeof(EditBoxBase<T>), new PropertyMetadata(null, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(T?), typeof(EditBoxBase<T>), new PropertyMetadata(null, OnRangeChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<T?>), typeof(EditBoxBase<T>));

        private readonly TextBox _textBox = new TextBox();

        protected EditBoxBase()
        {
            _textBox.LostKeyboardFocus += (s, e) => Commit();
            _textBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Return)
                {
                    Commit();
                }
            };
            Content = _textBox;
        }

        public T? Value
        {
            get { return (T?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public T? Minimum
        {
            get { return (T?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public T? Maximum
        {
            get { return (T?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<T?> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>Reads a number written in the current culture.</summary>
        protected abstract bool TryParse(string text, out T value);

        private void Commit()
        {
            if (string.IsNullOrWhiteSpace(_textBox.Text))
            {
                Value = null;
            }
            else if (TryParse(_textBox.Text.Trim(), out T value))
            {
                Value = value;
            }
            // Shows the value as kept: limited to the range, or the old one if the text was no number.
            _textBox.Text = Value?.ToString() ?? string.Empty;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditBoxBase<T> box = (EditBoxBase<T>)d;
            box._textBox.Text = box.Value?.ToString() ?? string.Empty;
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<T?>((T?)e.OldValue, (T?)e.NewValue, ValueChangedEvent));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            EditBoxBase<T> box = (EditBoxBase<T>)d;
            T? value = (T?)baseValue;
            if (value.HasValue && box.Minimum.HasValue && value.Value.CompareTo(box.Minimum.Value) < 0)
            {
                return box.Minimum;
            }
            if (value.HasValue && box.Maximum.HasValue && value.Value.CompareTo(box.Maximum.Value) > 0)
            {
                return box.Maximum;
            }
            return value;
        }
    }

    /// <summary>An edit box for a whole number.</summary>
    public class Int32EditBox : EditBoxBase<int>
    {
        protected override bool TryParse(string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value);
        }
    }

    /// <summary>An edit box for a floating-point number.</summary>
    public class DoubleEditBox : EditBoxBase<double>
    {
        protected override bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value);
        }
    }
}
