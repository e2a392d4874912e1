/*
 * WPF ribbon control that builds its XAML, applies the current language, empties the ribbon's tabs
 * and exposes the Telecontrol tab.
 */
using System.Windows.Controls;

namespace TelecontrolCore.View.UserInterface
{
    public partial class UIRibbonEC : UserControl
    {
        public UIRibbonEC()
        {
            // Must run first, because rbRibbon and the tab fields are only set once the XAML is
            // loaded.
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            TelecontrolCore.Data.Language.CLanguageModel.SetLanguage(this);

            // Removes the tabs from the ribbon, but the rbRibbonTab_Telecontrol object still
            // exists and stays reachable through TabTelecontrol.
            rbRibbon.Tabs.Clear();
            // FindResource throws if no resource with this key can be found.
            TelecontrolCore.ViewModel.UserInterface.CUIRibbon_ViewModel _cViewModel =
               (TelecontrolCore.ViewModel.UserInterface.CUIRibbon_ViewModel)this.FindResource("_cViewModel");
        }

        // TabControl Referenzen
        #region TabControl Referenzen

        public ActiproSoftware.Windows.Controls.Ribbon.Controls.Tab TabTelecontrol { get { return rbRibbonTab_Telecontrol; } }

        #endregion

    }
}
