/*
 * WPF context menu that wraps items in IconMenuItem containers, swallows right-button presses and
 * keeps a separate CustomMenuItems list. Opening subscribes to that list and closing unsubscribes,
 * so AreCustomItemsDisplayed is true only while the menu is open and the list has items. Each
 * opening also sets CustomItemsMaxHeight to the larger free space above or below the menu. That
 * space is measured by the nested VisualMeasurement helpers in device-independent units.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Oblerio.DRAVABEX.Shared.Controls.ContextMenu
{
	public class DravabexContextMenu : System.Windows.Controls.ContextMenu, IDravabexContextMenu
	{
		#region Border-/Padding-Thickness

		/// <summary>
		/// Built from constants declared below; constants are compile-time values, so declaration
		/// order cannot leave these thicknesses zero.
		/// </summary>
		public static readonly Thickness DravabexContextMenuBorderThickness = new Thickness(BORDER_THICKNESS_VALUE);

		public const double BORDER_THICKNESS_VALUE = 1D;

		public static readonly Thickness DravabexContextMenuPaddingThickness = new Thickness(PADDING_THICKNESS_VALUE);

		public const double PADDING_THICKNESS_VALUE = 1D;

		public static readonly Thickness DravabexContextMenuMarginThickness
			= new Thickness(MARGIN_LEFT_VALUE, MARGIN_TOP_VALUE, MARGIN_RIGHT_VALUE, MARGIN_BOTTOM_VALUE);

		public const int MARGIN_LEFT_VALUE = 0;

		public const int MARGIN_RIGHT_VALUE = 0;

		public const int MARGIN_TOP_VALUE = 5;

		public const int MARGIN_BOTTOM_VALUE = 5;

		#endregion Border-/Padding-Thickness

		#region DependencyProperties

		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
			"Orientation", typeof(Orientation), typeof(DravabexContextMenu), new PropertyMetadata(Orientation.Horizontal));

		/// <summary>
		/// Registered read-only, so bindings see only AreCustomItemsDisplayedProperty; the class
		/// writes through this key in the private setter.
		/// </summary>
		public static readonly DependencyPropertyKey AreCustomItemsDisplayedPropertyKey =
			DependencyProperty.RegisterReadOnly("AreCustomItemsDisplayed", typeof(bool), typeof(DravabexContextMenu),
				new PropertyMetadata(false));

		public static readonly DependencyProperty AreCustomItemsDisplayedProperty =
			AreCustomItemsDisplayedPropertyKey.DependencyProperty;

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }

			set { SetValue(OrientationProperty, value); }
		}

		public bool AreCustomItemsDisplayed
		{
			get { return (bool)GetValue(AreCustomItemsDisplayedProperty); }

			private set { SetValue(AreCustomItemsDisplayedPropertyKey, value); }
		}

		public static readonly DependencyProperty CustomMenuItemsProperty =
			DependencyProperty.Register("CustomMenuItems", typeof(ObservableCollection<object>),
				typeof(DravabexContextMenu), new PropertyMetadata());

		public static readonly DependencyProperty CustomItemsMaxHeightProperty = DependencyProperty.Register(
			"CustomItemsMaxHeight", typeof(double), typeof(DravabexContextMenu), new PropertyMetadata(0.0));

		public double CustomItemsMaxHeight
		{
			get { return (double)GetValue(CustomItemsMaxHeightProperty); }

			set { SetValue(CustomItemsMaxHeightProperty, value); }
		}

		public ObservableCollection<object> CustomMenuItems
		{
			get { return (ObservableCollection<object>)GetValue(CustomMenuItemsProperty); }

			set { SetValue(CustomMenuItemsProperty, value); }
		}

		#endregion DependencyProperties

		/// <summary>
		/// Points the default style key at this type, so a theme style keyed by DravabexContextMenu
		/// replaces the ContextMenu style.
		/// </summary>
		static DravabexContextMenu()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DravabexContextMenu),
				new FrameworkPropertyMetadata(typeof(DravabexContextMenu)));
		}

		public DravabexContextMenu()
		{
			// The metadata has no default value, so each instance needs its own list here;
			// OnOpened, OnClosed and the flag update all require it non-null.
			CustomMenuItems = new ObservableCollection<object>();

			// Marking the right-button previews handled keeps right clicks inside the open menu
			// from reaching its items.
			PreviewMouseRightButtonDown += (sender, args) => args.Handled = true;
			PreviewMouseRightButtonUp += (sender, args) => args.Handled = true;
		}

		public void OpenAt(Point location)
		{
			// With RelativePoint, the offsets count from PlacementTarget's top-left corner;
			// OpenFor leaves this mode and these offsets in place for later openings.
			Placement = PlacementMode.RelativePoint;
			HorizontalOffset = location.X;
			VerticalOffset = location.Y;

			IsOpen = true;
		}

		public void OpenFor(UIElement targetElement)
		{
			PlacementTarget = targetElement;
			IsOpen = true;
		}

		/// <summary>
		/// Used only for items that are not their own containers.
		/// </summary>
		protected override DependencyObject GetContainerForItemOverride()
		{
			return new IconMenuItem();
		}

		protected override void OnClosed(RoutedEventArgs e)
		{
			base.OnClosed(e);
			// IsOpen is already false here, so the flag resets before the handler added in
			// OnOpened is removed.
			UpdateAreCustomItemsDisplayed();
			CustomMenuItems.CollectionChanged -= OnCustomMenuItemsCollectionChanged;
		}

		protected override void OnOpened(RoutedEventArgs e)
		{
			base.OnOpened(e);
			// Subscribing before the update lets custom items added or removed while open toggle
			// the flag.
			CustomMenuItems.CollectionChanged += OnCustomMenuItemsCollectionChanged;
			UpdateAreCustomItemsDisplayed();

			// With a 1080-high screen and the menu spanning 300 to 500, above is 300 - 12 = 288
			// and below is 1080 - 500 - 7 = 573, giving a maximum height of 573.
			double spaceAbove = VisualMeasurement.GetLeftTopPosition(this).Y - 12;
			double spaceBelow = VisualMeasurement.GetCurrentScreenHeight(this) - VisualMeasurement.GetRightBottomPosition(this).Y - 7;
			CustomItemsMaxHeight = Math.Max(spaceAbove, spaceBelow);
		}

		private void OnCustomMenuItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateAreCustomItemsDisplayed();
		}

		private void UpdateAreCustomItemsDisplayed()
		{
			AreCustomItemsDisplayed = IsOpen && CustomMenuItems.Any();
		}

		ItemCollection IDravabexContextMenu.Items
		{
			get { return Items; }
		}

		private static class VisualMeasurement
		{
			public static double GetCurrentScreenHeight(FrameworkElement frameworkElement)
			{
				var screen = GetCurrentScreen(frameworkElement);
				// Uses the screen's full bounds height, not its working area, converted from
				// device pixels.
				var point = TransformToDeviceIndependantPixels(frameworkElement, new Point(screen.Bounds.Size.Width, screen.Bounds.Size.Height));
				return point.Y;
			}

			public static Point GetLeftTopPosition(Visual visual)
			{
				var absolutePosition = visual.PointToScreen(new Point(0, 0));
				return TransformToDeviceIndependantPixels(visual, absolutePosition);
			}

			public static Point GetRightBottomPosition(FrameworkElement frameworkElement)
			{
				var absolutePosition = frameworkElement.PointToScreen(new Point(frameworkElement.ActualWidth, frameworkElement.ActualHeight));
				return TransformToDeviceIndependantPixels(frameworkElement, absolutePosition);
			}

			private static System.Windows.Forms.Screen GetCurrentScreen(FrameworkElement frameworkElement)
			{
				if (frameworkElement == null)
				{
					return null;
				}
				// PointToScreen gives device pixels; the corners are truncated to integers for the
				// System.Drawing rectangle.
				var topLeftV = frameworkElement.PointToScreen(new Point(0, 0));
				var bottomRightV = frameworkElement.PointToScreen(new Point(frameworkElement.ActualWidth, frameworkElement.ActualHeight));

				// The screen with the largest overlap with the element is picked.
				var rect = new System.Drawing.Rectangle((int)topLeftV.X, (int)topLeftV.Y, (int)(bottomRightV.X - topLeftV.X), (int)(bottomRightV.Y - topLeftV.Y));
				return System.Windows.Forms.Screen.FromRectangle(rect);
			}

			private static Point TransformToDeviceIndependantPixels(Visual visual, Point location)
			{
				var source = PresentationSource.FromVisual(visual);
				if (source != null && source.CompositionTarget != null)
				{
					// Removes display scaling: at 150%, device point (1500, 900) becomes (1000,
					// 600).
					return source.CompositionTarget.TransformFromDevice.Transform(location);
				}

				// An element without a presentation source falls back to the origin.
				return new Point(0, 0);
			}
		}
	}
}
