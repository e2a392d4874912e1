/*
 * Drives the runtime page of the wizard. It shows a CDeviceInfo handed in through Init and raises
 * WizardEvent for Continue, Back and Cancel. Its RuntimeChange command opens the device's web
 * management page in the default browser. GetDefaultWebBrowser finds the browser path in the
 * registry's http open command, and StartBrowser launches it with the page address.
 */
using System;

using Microsoft.Win32;

using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.Data.SSH;

using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.Wizard {
    internal class CUIWizard05_Runtime_ViewModel : CBaseViewModel, IWizard {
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

        public CCommand Command_RuntimeChange {
            get;
            set;
        }
        #endregion

        public CDeviceInfo DeviceInfo {
            get;
            set;
        } = new CDeviceInfo();

        public CUIWizard05_Runtime_ViewModel() {            
            Command_Continue = new CCommand(Continue);
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);
            Command_RuntimeChange = new CCommand(RuntimeChange);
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

        private void Continue(Object obj) {
            WizardEvent?.Invoke(this, WizardCommand.Continue, null);
        }

        private void Cancel(Object obj) {
            WizardEvent?.Invoke(this, WizardCommand.Cancel, null);
        }

        private void RuntimeChange(Object obj) {            
            // Builds an HTTPS address from the X1 network address of the current DeviceInfo,
            // pointing at the runtime configuration section of the device's web pages.
            StartBrowser(GetDefaultWebBrowser(), "https://" + DeviceInfo.NetworkInfo_X1.IP + "/wbm/index.php#rts_configuration");
        }

        private string GetDefaultWebBrowser() {
            string BrowserPath = @"\http\shell\open\command";
            using (RegistryKey Key = Registry.ClassesRoot.OpenSubKey(BrowserPath)) {
                if (Key != null) {
                    // Reads the key's default value, which holds the full command line used to
                    // open http addresses.
                    var Value = Key.GetValue(string.Empty) as string;

                    if (!string.IsNullOrEmpty(Value)) {
                        // The command line may quote the executable. For "C:\Apps\b.exe" -url
                        // "%1", splitting on quotes gives C:\Apps\b.exe at index 1. An unquoted
                        // C:\b.exe %1 is cut at the first space instead.
                        return Value[0] == '\"' ? Value.Split('\"')[1] : Value.Split(' ')[0];
                    }
                }
                return null;
            }
        }

        private bool StartBrowser(string FileName, string Args) {
            try {
                // The address is wrapped in quotes so it reaches the browser as one argument. Any
                // failure to start is swallowed and reported as false.
                System.Diagnostics.Process.Start(FileName, "\"" + Args + "\"");
                return true;
            } catch (Exception) {
            }
            return false;
        }
    }
}
