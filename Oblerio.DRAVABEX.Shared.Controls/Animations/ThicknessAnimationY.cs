/*
 * Animates a Thickness vertically only. The base animation interpolates all four sides, then Left
 * and Right are pinned to the supplied defaultDestinationValue, so only Top and Bottom move.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Oblerio.DRAVABEX.Shared.Controls.Animations
{
	public class ThicknessAnimationY : ThicknessAnimation
	{
		/// <summary>
		/// Returns this subclass so Freezable clones keep the vertical-only behavior.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new ThicknessAnimationY();
		}

		protected override System.Windows.Thickness GetCurrentValueCore(System.Windows.Thickness defaultOriginValue, System.Windows.Thickness defaultDestinationValue, System.Windows.Media.Animation.AnimationClock animationClock)
		{
			Thickness thickness = base.GetCurrentValueCore(defaultOriginValue, defaultDestinationValue, animationClock);
			thickness.Left = defaultDestinationValue.Left;
			thickness.Right = defaultDestinationValue.Right;
			return thickness;
		}
	}
}
