/*
 * Subclasses the Ribbon Button without adding members, so it behaves exactly like its base.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace Oblerio.DRAVABEX.Shared.ActiproStyles.Controls {
   public class BackstageButton : Button {
   }

}
