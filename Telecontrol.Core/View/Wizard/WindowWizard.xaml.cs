/*
 * Wizard host window: after loading its XAML and applying the language, it gathers the view models
 * of its ten page controls into one list, initialises the window view model, and closes itself
 * when that view model raises its close event.
 */
namespace TelecontrolCore.View.Wizard
{
    //************************************************************************
    using System;
    using TelecontrolCore.Data.Language;
    using TelecontrolCore.ViewModel.Wizard;

    public partial class WindowWizard : System.Windows.Window
    {        
        /// <summary>
        /// Инициализация окна "Подключение к ПЛК". 
        /// </summary>
        public WindowWizard()
        {
            this.InitializeComponent();
            CLanguageModel.SetLanguage(this);

            CWindowWizard_ViewModel cViewModel = (CWindowWizard_ViewModel)this.FindResource("_cViewModel");

            // The pages are added in step order, from selection through done.
            cViewModel.WizardList.Add(this.Wizard01_Select.ViewModel);
            cViewModel.WizardList.Add(this.Wizard02_Connect.ViewModel);
            cViewModel.WizardList.Add(this.Wizard03_ChangePassword.ViewModel);
            cViewModel.WizardList.Add(this.Wizard04_DeviceInfo.ViewModel);
            cViewModel.WizardList.Add(this.Wizard05_Runtime.ViewModel);
            cViewModel.WizardList.Add(this.Wizard06_Firmware.ViewModel);
            cViewModel.WizardList.Add(this.Wizard07_OrderNum.ViewModel);
            cViewModel.WizardList.Add(this.Wizard08_AppUpdate.ViewModel);
            cViewModel.WizardList.Add(this.Wizard09_AppNew.ViewModel);
            cViewModel.WizardList.Add(this.Wizard10_Done.ViewModel);

            // Called only after all ten pages are in the list, so initialisation sees the full
            // list.
            cViewModel.Init();

            // Subscribed after Init, so a close event raised during Init would not close the
            // window.
            cViewModel.CloseFame += new Action(CViewModel_CloseFame);
        }

        private void CViewModel_CloseFame()
        {
            this.Close();
        }
    }
    //************************************************************************
}
