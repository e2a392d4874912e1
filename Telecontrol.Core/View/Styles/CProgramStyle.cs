using System.Windows.Media;

namespace TelecontrolCore.View.Styles
{
    /// <summary>
    /// Images shared by the views. The namespace is not TelecontrolCore.Control.Style, which would
    /// hide System.Windows.Controls.Control, nor TelecontrolCore.View.Style, which would hide
    /// System.Windows.Style, for the code in TelecontrolCore.
    /// </summary>
    public static class CProgramStyle
    {
        /// <summary>
        /// Header icon of the wizard steps, as a pack URI that the Image binding converts.
        /// </summary>
        public static string IconWizard { get; } = "pack://application:,,,/Telecontrol.Core;component/Resources/Tree_Settings.png";
    }

    /// <summary>
    /// Colours shared by the views.
    /// </summary>
    public static class CProgramColors
    {
        /// <summary>
        /// Grey of the explanatory texts under a choice.
        /// </summary>
        public static Brush IconGreyBrush { get; } = CreateFrozen(Color.FromRgb(0x80, 0x80, 0x80));

        private static Brush CreateFrozen(Color cColor)
        {
            SolidColorBrush cBrush = new SolidColorBrush(cColor);
            // Frozen, so the shared brush can be used from any thread.
            cBrush.Freeze();
            return cBrush;
        }
    }
}
