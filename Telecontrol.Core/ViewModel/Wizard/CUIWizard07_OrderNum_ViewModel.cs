/*
 * Backs the order-number page of the wizard, which, like the firmware page, offers only Back and
 * Cancel. It shows the CDeviceInfo passed to Init next to a list of supported order numbers. Its
 * commands raise WizardEvent with the matching WizardCommand.
 */
using System;
using System.Linq;

using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.Data.SSH;

using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Wizard {
    internal class CUIWizard07_OrderNum_ViewModel : CBaseViewModel, IWizard {
        #region IWizard
        public event WizardEventArgs WizardEvent;

        public CCommand Command_Cancel {
            get;
            set;
        }
        public CCommand Command_Back {
            get;
            set;
        }

        public CCommand Command_RuntimeChange {
            get;
            set;
        }
        #endregion        

        /// <summary>
        /// Recomputed on every read by calling CDBConnector.Get_Overview and joining each entry's
        /// OrderNum with a comma and a space. Entries A and B give "A, B", and an empty overview
        /// gives an empty string.
        /// </summary>
        public string SupportedDevices => string.Join(", ", CDBConnector.Get_Overview().Select(x => x.OrderNum).ToArray());

        public CDeviceInfo DeviceInfo {
            get;
            set;
        } = new CDeviceInfo();

        public CUIWizard07_OrderNum_ViewModel() {
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);
        }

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
