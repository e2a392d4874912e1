/*
 * Application-update wizard page: it loads its XAML, applies the current language, and exposes its
 * resource-declared view model to the hosting wizard window.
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

    public partial class UIWizard08_AppUpdate : System.Windows.Controls.UserControl
    {        
        /// <summary>
        /// Инициализация окна обновления приложения. 
        /// </summary>
        public UIWizard08_AppUpdate()
        {
            // Loads the XAML tree and resources before the language call below runs.
            this.InitializeComponent();

            CLanguageModel.SetLanguage(this);
        }

        public IWizard ViewModel
        {
            get
            {
                // A lookup by key on each call; FindResource throws on a missing key, and the cast
                // throws on a resource of another type.
                return (CUIWizard08_AppUpdate_ViewModel)this.FindResource("_cViewModel");
            }
        }
    } 
    //************************************************************************
}
