/*
 * Prepares the final page of the wizard. Init builds a localized completion message from the new
 * project version in the passed CDeviceInfo. Continue, Back and Cancel each raise WizardEvent so
 * the host decides what follows.
 */
using System;

using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.Data.SSH;

using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Wizard {
    internal class CUIWizard10_Done_ViewModel : CBaseViewModel, IWizard {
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
        /// Publicly settable, but a direct assignment raises no change notification. Only Init
        /// follows its write with PropChanged.
        /// </summary>
        public String Done_Info {
            get;
            set;
        }

        public CUIWizard10_Done_ViewModel() {            
            Command_Continue = new CCommand(Continue);
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);
        }

        public void Init(Object Parameter) {
            if (Parameter != null && Parameter is CDeviceInfo) {
                // Only Project_VersionNew is read from the device info, and a parameter of any
                // other type leaves the previous text.
                Done_Info = CLanguageModel.GetText("msgWizard10_Done_Info", (Parameter as CDeviceInfo).Project_VersionNew);
            }
            PropChanged("Done_Info");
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
