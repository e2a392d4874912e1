/*
 * Firmware-versions wizard page: it loads its XAML, applies the current language, and exposes its
 * resource-declared view model through IWizard for the wizard window.
 */
namespace TelecontrolCore.View.Wizard
{
    //************************************************************************
    using System.Windows;
    using System.Windows.Controls;
    //-----------------------
    using TelecontrolCore.ViewModel.MVVM;
    using TelecontrolCore.Data.Language;
    using TelecontrolCore.ViewModel.Wizard;

    public partial class UIWizard06_Firmware : System.Windows.Controls.UserControl
    {        
        /// <summary>
        /// Инициализация окна версий встроенного ПО. 
        /// </summary>
        public UIWizard06_Firmware()
        {
            // Loads the XAML tree and its resources before the language call below runs.
            this.InitializeComponent();

            CLanguageModel.SetLanguage(this);
        }

        public IWizard ViewModel
        {
            get
            {
                // FindResource throws if the key is not found, and the cast fails on a resource of
                // another type.
                return (CUIWizard06_Firmware_ViewModel)this.FindResource("_cViewModel");
            }
        }
    } 
    //************************************************************************
}
