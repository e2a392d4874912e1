/*
 * Backs the firmware page of the wizard, which offers only Back and Cancel. Init takes the
 * CDeviceInfo the page displays. Each command raises WizardEvent with its WizardCommand and no
 * payload, so the page itself never moves the wizard forward.
 */
using System;

using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.Data.SSH;

using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Wizard {
    internal class CUIWizard06_Firmware_ViewModel : CBaseViewModel, IWizard {
        #region IWizard
        public event WizardEventArgs WizardEvent;
        
        public CCommand Command_Back {
            get;
            set;
        }
        public CCommand Command_Cancel {
            get;
            set;
        }

        public CCommand Command_RuntimeChange {
            get;
            set;
        }
        #endregion

        public CDeviceInfo DeviceInfo {
            get;
            set;
        } = new CDeviceInfo();


        public CUIWizard06_Firmware_ViewModel() {            
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);
        }

        /// <summary>
        /// Anything other than a CDeviceInfo leaves the previous object in place, but the view is
        /// still told to reread DeviceInfo.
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

        private void Cancel(Object obj) {
            WizardEvent?.Invoke(this, WizardCommand.Cancel, null);
        }
    }
}
