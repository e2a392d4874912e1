/*
 * Prepares the app-update page of the wizard. Init turns the current and new project versions of
 * the passed CDeviceInfo into a localized message for display. The Continue, Back and Cancel
 * commands raise WizardEvent for the host to act on.
 */
using System;

using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SSH;

using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Wizard {
    internal class CUIWizard08_AppUpdate_ViewModel : CBaseViewModel, IWizard {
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
        /// Set only by Init, so it stays null until a CDeviceInfo arrives.
        /// </summary>
        public String AppUpdate_Info {
            get;
            private set;
        }

        public CUIWizard08_AppUpdate_ViewModel() {            
            Command_Continue = new CCommand(Continue);
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);
        }

        public void Init(Object Parameter) {
            if (Parameter != null && Parameter is CDeviceInfo) {
                AppUpdate_Info = CLanguageModel.GetText("msgWizard08_AppUpdate_Info", (Parameter as CDeviceInfo).Project_Version, (Parameter as CDeviceInfo).Project_VersionNew);
            }
            // The auto-property raises no notification of its own, so this call is what makes the
            // view show the new text. It fires even when the parameter was not a CDeviceInfo.
            PropChanged("AppUpdate_Info");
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
