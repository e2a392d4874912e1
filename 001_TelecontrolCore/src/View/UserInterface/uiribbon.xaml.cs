using ActiproSoftware.Windows.Controls.Ribbon;
using System.Media;
using System.Resources;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Primitives;
using Oblerio.DRAVABEX.Shared.Controls.StandardControls;
using System.Windows;

namespace TelecontrolCore.View.UserInterface
{
    /// <summary>
    /// Interaction logic for UIRibbon.xaml
    /// </summary>
    public partial class UIRibbon : UserControl
    {
        /// <summary>
        /// Code-behind only builds the visual tree; commands and handlers are attached elsewhere
        /// through the named ribbon elements.
        /// </summary>
        public UIRibbon()
        {
            // Must run first: it creates the named fields such as rbRibbon and btnRibbon_Save,
            // which stay null before this call.
            InitializeComponent();
        }
    }
}
