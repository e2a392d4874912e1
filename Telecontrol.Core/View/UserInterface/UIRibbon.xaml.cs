using ActiproSoftware.Windows.Controls.Ribbon;
using System.Media;
using System.Resources;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Primitives;
using Oblerio.DRAVABEX.Shared.Controls.StandardControls;
using System.Windows;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Language;

namespace TelecontrolCore.View.UserInterface
{
    /// <summary>
    /// Interaction logic for UIRibbon.xaml
    /// </summary>
    public partial class UIRibbon : UserControl
    {
        /// <summary>
        /// Code-behind only builds the visual tree and sets the texts of the current language; the
        /// commands are bound in the XAML to the view model resource _cViewModel.
        /// </summary>
        public UIRibbon()
        {
            // Must run first: it creates the named fields such as rbRibbon and btnRibbon_Save,
            // which stay null before this call.
            InitializeComponent();

            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => CLanguageModel.SetLanguage(this);
            CLanguageModel.SetLanguage(this);
        }
    }
}
