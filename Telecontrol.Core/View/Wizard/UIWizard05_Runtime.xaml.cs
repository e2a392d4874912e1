/*
 * Runtime-state wizard page: it builds its XAML, applies the current language to itself, and hands
 * the view model declared in its resources to the hosting wizard window.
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

    public partial class UIWizard05_Runtime : System.Windows.Controls.UserControl
    {        
        /// <summary>
        /// Инициализация окна состояния среды исполнения. 
        /// </summary>
        public UIWizard05_Runtime()
        {
            this.InitializeComponent();
                        
            CLanguageModel.SetLanguage(this);
        }

        public IWizard ViewModel
        {
            get
            {
                // Each call looks the view model up by key; FindResource throws when "_cViewModel"
                // is missing, and the cast throws if the resource is of another type.
                return (CUIWizard05_Runtime_ViewModel)this.FindResource("_cViewModel");
            }
        }
    }
    //************************************************************************
}
