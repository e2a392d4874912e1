/*
 * Holds a CDeviceInfo for the device-information wizard page to bind to. The host hands that
 * object in through Init. The Continue, Back and Cancel commands each only raise WizardEvent with
 * the matching WizardCommand and a null payload, and the subscriber handles the navigation.
 */
using System;

using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.Data.SSH;

using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Wizard {
    internal class CUIWizard04_DeviceInfo_ViewModel : CBaseViewModel, IWizard {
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
        /// Starts as an empty CDeviceInfo so bindings have an object before Init runs.
        /// </summary>
        public CDeviceInfo DeviceInfo {
            get;
            set;
        } = new CDeviceInfo();

        public CUIWizard04_DeviceInfo_ViewModel() {            
            Command_Continue = new CCommand(Continue);
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);
        }

        /// <summary>
        /// A parameter that is null or not a CDeviceInfo keeps the current object, but the change
        /// notification still fires so the view rereads it.
        /// </summary>
        public void Init(Object Parameter) {
            if (Parameter != null && Parameter is CDeviceInfo) {
                DeviceInfo = Parameter as CDeviceInfo;
            }
            PropChanged("DeviceInfo");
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
