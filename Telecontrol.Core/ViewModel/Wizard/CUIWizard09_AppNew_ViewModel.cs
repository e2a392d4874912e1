/*
 * Prepares the new-app page of the wizard. Init builds a localized message from the new project
 * version in the passed CDeviceInfo. The Continue, Back and Cancel commands only raise WizardEvent
 * with the matching WizardCommand and a null payload.
 */
using System;

using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SSH;

using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Wizard {
    internal class CUIWizard09_AppNew_ViewModel : CBaseViewModel, IWizard {
        #region IWizard
        public event WizardEventArgs WizardEvent;

        public CCommand Command_Continue {
            get;
            set;
        }
        public CCommand Command_Back {
            get;
            set;
        }
        public CCommand Command_Cancel {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Written only by Init. It is null until a CDeviceInfo has been passed and otherwise keeps
        /// the text from the last such call.
        /// </summary>
        public String AppNew_Info {
            get; 
            private set;
        }

        public CUIWizard09_AppNew_ViewModel() {                        
            Command_Continue = new CCommand(Continue);
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);
        }

        public void Init(Object Parameter) {
            if (Parameter != null && Parameter is CDeviceInfo) {
                AppNew_Info = CLanguageModel.GetText("msgWizard09_AppNew_Info", (Parameter as CDeviceInfo).Project_VersionNew);
            }
            // Needed because the auto-property notifies no one when Init sets it.
            PropChanged("AppNew_Info");
        }

        private void Back(Object obj) {
            WizardEvent?.Invoke(this, WizardCommand.Back, null);
        }

        private void Continue(Object obj) {
            WizardEvent?.Invoke(this, WizardCommand.Continue, null);
        }

        private void Cancel(Object obj) {
            WizardEvent?.Invoke(this, WizardCommand.Cancel, null);
        }
    }
}
