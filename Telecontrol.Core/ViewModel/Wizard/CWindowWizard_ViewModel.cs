/*
 * Drives a ten-page wizard by switching one Visibility property per page and routing every page's
 * WizardEvent to a handler chosen by the sender's type. Init must run after WizardList is filled,
 * because it subscribes only to pages already in the list. The first page's bool picks the path.
 * The installation path reads device info over SSH and checks it against the database overview to
 * choose among the order-number, runtime, firmware, device-info, update and new-app pages. The
 * other path uploads info and closes. The connection parameters and device info chosen on earlier
 * pages are kept in fields and reused by later steps and by the final upload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using TelecontrolCore.Data;
using TelecontrolCore.Data.AppProperties;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.Data.SSH;
using TelecontrolCore.Data.Status;
using TelecontrolCore.ViewModel.MVVM;
using static System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace TelecontrolCore.ViewModel.Wizard
{
    class CWindowWizard_ViewModel : CBaseViewModel
    {
        #region PROP
        /// <summary>
        /// Handlers find the page to initialise here by type, so every page type that is navigated
        /// to has to be in this list; Init subscribes only to the entries present when it runs.
        /// </summary>
        public List<IWizard> WizardList { get; private set; } = new List<IWizard>();

        /// <summary>
        /// Starts as an empty instance and is replaced by each SSH read in ConnectAndGetDeviceInfo,
        /// possibly with null. It is then handed to the Init of the later pages and the done page.
        /// </summary>
        private CDeviceInfo _cDevInfo = new CDeviceInfo();

        /// <summary>
        /// Assigned when the connect page continues, and null before that. All later SSH sessions
        /// read their address, user and password from it, and a successful password change updates
        /// it in place.
        /// </summary>
        private CConnectionPara SelectedConnectionPara;

        /// <summary>
        /// Set to AppStarting around the blocking SSH and upload calls, and back to Arrow after
        /// them.
        /// </summary>
        private Cursor _Cursor = Cursors.Arrow;
        public Cursor Cursor
        {
            get => _Cursor;
            set
            {
                _Cursor = value;
                PropChanged(nameof(Cursor));
            }
        }

        /// <summary>
        /// Page visibilities are independent flags. Each transition collapses the pages it leaves
        /// and shows the next one, so keeping exactly one page visible depends on every handler
        /// setting the right flags.
        /// </summary>
        public Visibility Visibility_Wizard01_Select
        {
            get => _Visibility_Wizard01_Select;
            set
            {
                _Visibility_Wizard01_Select = value;
                PropChanged(nameof(Visibility_Wizard01_Select));
            }
        }
        private Visibility _Visibility_Wizard02_Connect = Visibility.Collapsed;
        public Visibility Visibility_Wizard02_Connect
        {
            get => _Visibility_Wizard02_Connect;
            set
            {
                _Visibility_Wizard02_Connect = value;
                PropChanged(nameof(Visibility_Wizard02_Connect));
            }
        }
        private Visibility _Visibility_Wizard03_ChangePassword = Visibility.Collapsed;
        public Visibility Visibility_Wizard03_ChangePassword
        {
            get => _Visibility_Wizard03_ChangePassword;
            set
            {
                _Visibility_Wizard03_ChangePassword = value;
                PropChanged(nameof(Visibility_Wizard03_ChangePassword));
            }
        }
        private Visibility _Visibility_Wizard04_DeviceInfo = Visibility.Collapsed;
        public Visibility Visibility_Wizard04_DeviceInfo
        {
            get => _Visibility_Wizard04_DeviceInfo;
            set
            {
                _Visibility_Wizard04_DeviceInfo = value;
                PropChanged(nameof(Visibility_Wizard04_DeviceInfo));
            }
        }
        private Visibility _Visibility_Wizard05_Runtime = Visibility.Collapsed;
        public Visibility Visibility_Wizard05_Runtime
        {
            get => _Visibility_Wizard05_Runtime;
            set
            {
                _Visibility_Wizard05_Runtime = value;
                PropChanged(nameof(Visibility_Wizard05_Runtime));
            }
        }
        private Visibility _Visibility_Wizard06_Firmware = Visibility.Collapsed;
        public Visibility Visibility_Wizard06_Firmware
        {
            get => _Visibility_Wizard06_Firmware;
            set
            {
                _Visibility_Wizard06_Firmware = value;
                PropChanged(nameof(Visibility_Wizard06_Firmware));
            }
        }
        private Visibility _Visibility_Wizard07_OrderNum = Visibility.Collapsed;
        public Visibility Visibility_Wizard07_OrderNum
        {
            get => _Visibility_Wizard07_OrderNum;
            set
            {
                _Visibility_Wizard07_OrderNum = value;
                PropChanged(nameof(Visibility_Wizard07_OrderNum));
            }
        }
        private Visibility _Visibility_Wizard08_AppUpdate = Visibility.Collapsed;
        public Visibility Visibility_Wizard08_AppUpdate
        {
            get => _Visibility_Wizard08_AppUpdate;
            set
            {
                _Visibility_Wizard08_AppUpdate = value;
                PropChanged(nameof(Visibility_Wizard08_AppUpdate));
            }
        }
        private Visibility _Visibility_Wizard09_AppNew = Visibility.Collapsed;
        public Visibility Visibility_Wizard09_AppNew
        {
            get => _Visibility_Wizard09_AppNew;
            set
            {
                _Visibility_Wizard09_AppNew = value;
                PropChanged(nameof(Visibility_Wizard09_AppNew));
            }
        }
        private Visibility _Visibility_Wizard10_Done = Visibility.Collapsed;
        public Visibility Visibility_Wizard10_Done
        {
            get => _Visibility_Wizard10_Done;
            set
            {
                _Visibility_Wizard10_Done = value;
                PropChanged(nameof(Visibility_Wizard10_Done));
            }
        }

        /// <summary>
        /// Copied from page 1's Continue parameter: true takes the device-check path in
        /// ConnectAndGetDeviceInfo, false takes the info-upload path.
        /// </summary>
        private bool _xInstallation;
        private Visibility _Visibility_Wizard01_Select;

        /// <summary>
        /// Asks the owning window to close. It is raised on Cancel from any page, on Continue from
        /// the done page, after the non-installation upload, and when the device info shows that no
        /// install happens.
        /// </summary>
        public event Action CloseFame;
        #endregion
        #region Konstruktor
        public CWindowWizard_ViewModel()
        {
            // Goes through the setter so the first page is announced as visible; the other pages
            // start Collapsed through their field initialisers.
            Visibility_Wizard01_Select = Visibility.Visible;
        }
        #endregion
        #region Methoden 
        #region public
        /// <summary>
        /// Each call adds one more subscription per page, so calling it twice makes every event run
        /// its handler twice.
        /// </summary>
        public void Init()
        {
            foreach (IWizard cWizard in WizardList) cWizard.WizardEvent += Event_WizardEvent;
        }
        #endregion
        #region private
        private void Event_WizardEvent(object sender, WizardCommand eCommand, object Parameter)
        {
            // Cancel is handled here before dispatch, so no per-page handler ever receives Cancel.
            if (eCommand == WizardCommand.Cancel)
            {
                CloseFame?.Invoke();
                return;
            }
            // Dispatches on the sender's runtime type; a sender of any other type is ignored.
            if (sender is CUIWizard01_Select_ViewModel)
            {
                Wizard01_Select(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard02_Connect_ViewModel)
            {
                Wizard02_Connect(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard03_ChangePassword_ViewModel)
            {
                Wizard03_ChangePassword(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard04_DeviceInfo_ViewModel)
            {
                Wizard04_DeviceInfo(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard05_Runtime_ViewModel)
            {
                Wizard05_Runtime(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard06_Firmware_ViewModel)
            {
                Wizard06_Firmware(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard07_OrderNum_ViewModel)
            {
                Wizard07_OrderNum(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard08_AppUpdate_ViewModel)
            {
                Wizard08_ApUpdate(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard09_AppNew_ViewModel)
            {
                Wizard09_AppNew(eCommand, Parameter);
                return;
            }
            if (sender is CUIWizard10_Done_ViewModel) Wizard10_Done(eCommand, Parameter);
        }

        private void Wizard01_Select(WizardCommand eCommand, object Parameter)
        {
            // Only Continue with a bool advances to the connect page; any other command or
            // parameter leaves page 1 shown.
            if (eCommand != WizardCommand.Continue || Parameter == null || !(Parameter is bool)) return;
            Visibility_Wizard01_Select = Visibility.Collapsed;
            Visibility_Wizard02_Connect = Visibility.Visible;
            _xInstallation = (bool)Parameter;
        }
        private void Wizard02_Connect(WizardCommand eCommand, object Parameter)
        {
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard01_Select = Visibility.Visible;
                Visibility_Wizard02_Connect = Visibility.Collapsed;
                return;
            }
            // Back was handled above; anything else that is not Continue with a CConnectionPara,
            // such as Skip, is ignored.
            if (eCommand != WizardCommand.Continue || !(Parameter is CConnectionPara)) return;
            SelectedConnectionPara = Parameter as CConnectionPara;
            // A password equal to this fixed literal routes to the change-password page, which
            // receives the device address. Any other password goes straight to the device read.
            if (SelectedConnectionPara.Password == "oblerio")
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Collapsed;
                Visibility_Wizard03_ChangePassword = Visibility.Visible;
                WizardList.Find(x => x is CUIWizard03_ChangePassword_ViewModel).Init(SelectedConnectionPara.IPAddress);
            }
            else
            {
                ConnectAndGetDeviceInfo();
            }
        }
        private void Wizard03_ChangePassword(WizardCommand eCommand, object Parameter)
        {
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Visible;
                Visibility_Wizard03_ChangePassword = Visibility.Collapsed;
                return;
            }
            if (eCommand == WizardCommand.Skip)
            {
                ConnectAndGetDeviceInfo();
                return;
            }
            // Skip above reads the device with the current password; Continue with a null
            // parameter does nothing.
            if (eCommand != WizardCommand.Continue || Parameter == null) return;
            // An unchanged password skips SSH and only reads the device. Otherwise the change is
            // made with the old credentials, and only on success is the new one stored in
            // SelectedConnectionPara and in the saved connection with the same IP and user, if one
            // exists.
            if (SelectedConnectionPara.Password != Parameter.ToString())
            {
                var cSsh = new CSSHApplication(SelectedConnectionPara.IPAddress, SelectedConnectionPara.User, SelectedConnectionPara.Password);
                Cursor = Cursors.AppStarting;
                if (cSsh.Change_RootPassword(Parameter.ToString()))
                {
                    SelectedConnectionPara.Password = Parameter.ToString();

                    var xCon = CDataManager.AppProperties.ConnectionList.Find(x => x.IPAddress == SelectedConnectionPara.IPAddress && x.User == SelectedConnectionPara.User);
                    if (xCon != null)
                    {
                        xCon.Password = Parameter.ToString();
                        // The connect page is re-initialised with the updated parameters only when
                        // a saved connection matched.
                        WizardList.Find(x => x is CUIWizard02_Connect_ViewModel).Init(SelectedConnectionPara);
                    }

                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgChangeRootPWDone"));
                }
                Cursor = Cursors.Arrow;
            }
            // Runs whether or not the change succeeded; after a failed change it connects with the
            // old password still held in SelectedConnectionPara.
            ConnectAndGetDeviceInfo();
        }
        private void Wizard04_DeviceInfo(WizardCommand eCommand, object Parameter)
        {
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Visible;
                Visibility_Wizard03_ChangePassword = Visibility.Collapsed;
                Visibility_Wizard04_DeviceInfo = Visibility.Collapsed;
                return;
            }
            // Back was handled above; any command other than Continue leaves the page as it is.
            if (eCommand != WizardCommand.Continue) return;
            // When an application is present, Equal and OldVersion show a message and close, and
            // NewPatch opens the update page. Every other case, including a missing application,
            // opens the new-app page.
            if (_cDevInfo.VersionInfo == Enum_Bootproject_Version.Equal && _cDevInfo.IsTelecontrolApplicationAvailable)
            {
                Show(CLanguageModel.GetText("msgNewestApplication", _cDevInfo.Project_Version), CLanguageModel.GetText("msgInfo"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                CloseFame?.Invoke();
            }
            else if (_cDevInfo.VersionInfo == Enum_Bootproject_Version.NewPatch && _cDevInfo.IsTelecontrolApplicationAvailable)
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Collapsed;
                Visibility_Wizard03_ChangePassword = Visibility.Collapsed;
                Visibility_Wizard04_DeviceInfo = Visibility.Collapsed;
                Visibility_Wizard08_AppUpdate = Visibility.Visible;
                WizardList.Find(x => x is CUIWizard08_AppUpdate_ViewModel).Init(_cDevInfo);
            }
            else if (_cDevInfo.VersionInfo == Enum_Bootproject_Version.OldVersion && _cDevInfo.IsTelecontrolApplicationAvailable)
            {
                Show(CLanguageModel.GetText("msgConfiguratorNeedUpdate", _cDevInfo.Project_Version), CLanguageModel.GetText("msgInfo"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                CloseFame?.Invoke();
            }
            else
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Collapsed;
                Visibility_Wizard03_ChangePassword = Visibility.Collapsed;
                Visibility_Wizard04_DeviceInfo = Visibility.Collapsed;
                Visibility_Wizard09_AppNew = Visibility.Visible;
                WizardList.Find(x => x is CUIWizard09_AppNew_ViewModel).Init(_cDevInfo);
            }
        }
        private void Wizard05_Runtime(WizardCommand eCommand, object Parameter)
        {
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Visible;
                Visibility_Wizard03_ChangePassword = Visibility.Collapsed;
                Visibility_Wizard04_DeviceInfo = Visibility.Collapsed;
                Visibility_Wizard05_Runtime = Visibility.Collapsed;
                return;
            }
            // Continue repeats the whole device read and checks, so the wizard advances only once
            // the runtime check passes.
            if (eCommand != WizardCommand.Continue) return;
            ConnectAndGetDeviceInfo();
        }
        private void Wizard06_Firmware(WizardCommand eCommand, object Parameter)
        {
            // Only Back is handled; the firmware page has no forward step here, so Continue on it
            // does nothing.
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Visible;
                Visibility_Wizard06_Firmware = Visibility.Collapsed;
            }
        }
        private void Wizard07_OrderNum(WizardCommand eCommand, object Parameter)
        {
            // Only Back is handled; Continue on the order-number page does nothing here.
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Visible;
                Visibility_Wizard07_OrderNum = Visibility.Collapsed;
            }
        }
        private void Wizard08_ApUpdate(WizardCommand eCommand, object Parameter)
        {
            // Back returns to the device-info page; Continue uploads through Install, as the
            // new-app page does.
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard04_DeviceInfo = Visibility.Visible;
                Visibility_Wizard08_AppUpdate = Visibility.Collapsed;
            }
            else if (eCommand == WizardCommand.Continue) Install();
        }
        private void Wizard09_AppNew(WizardCommand eCommand, object Parameter)
        {
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard04_DeviceInfo = Visibility.Visible;
                Visibility_Wizard09_AppNew = Visibility.Collapsed;
            }
            else if (eCommand == WizardCommand.Continue) Install();
        }

        private void Wizard10_Done(WizardCommand eCommand, object Parameter)
        {
            // Back returns to the device-info page; the update or new-app page that led here stays
            // collapsed.
            if (eCommand == WizardCommand.Back)
            {
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard04_DeviceInfo = Visibility.Visible;
                Visibility_Wizard10_Done = Visibility.Collapsed;
            }
            else if (eCommand == WizardCommand.Continue) CloseFame?.Invoke();
        }

        /// <summary>
        /// A new SSH session is opened on each call with the current credentials, and the result is
        /// stored in _cDevInfo before any check runs.
        /// </summary>
        private void ConnectAndGetDeviceInfo()
        {
            var cSsh = new CSSHApplication(SelectedConnectionPara.IPAddress, SelectedConnectionPara.User, SelectedConnectionPara.Password);
            if (_xInstallation)
            {
                Cursor = Cursors.AppStarting;
                _cDevInfo = cSsh.GetDeviceInfo();
                Cursor = Cursors.Arrow;
                // Every page that can lead here is collapsed before one is chosen; a null read
                // shows the connect page again.
                Visibility_Wizard01_Select = Visibility.Collapsed;
                Visibility_Wizard02_Connect = Visibility.Collapsed;
                Visibility_Wizard03_ChangePassword = Visibility.Collapsed;
                Visibility_Wizard04_DeviceInfo = Visibility.Collapsed;
                Visibility_Wizard05_Runtime = Visibility.Collapsed;
                if (_cDevInfo == null)
                {
                    Visibility_Wizard02_Connect = Visibility.Visible;
                    return;
                }
                // Each check fetches the database overview again. For example, a known order
                // number whose firmware is not listed for it passes this check and the runtime
                // check, then ends on the firmware page.
                if (!CDBConnector.Get_Overview().Exists(x => x.OrderNum == _cDevInfo.OrderNum))
                {
                    Visibility_Wizard07_OrderNum = Visibility.Visible;
                    WizardList.Find(x => x is CUIWizard07_OrderNum_ViewModel).Init(_cDevInfo);
                    return;
                }
                // The runtime must equal this exact string; otherwise the runtime page opens, and
                // its Continue calls this method again.
                if (_cDevInfo.Runtime != "e!Cockpit")
                {
                    Visibility_Wizard05_Runtime = Visibility.Visible;
                    WizardList.Find(x => x is CUIWizard05_Runtime_ViewModel).Init(_cDevInfo);
                    return;
                }
                if (!CDBConnector.Get_Overview().Exists(x => x.Firmware == _cDevInfo.FirmwareDetail && x.OrderNum == _cDevInfo.OrderNum))
                {
                    Visibility_Wizard06_Firmware = Visibility.Visible;
                    WizardList.Find(x => x is CUIWizard06_Firmware_ViewModel).Init(_cDevInfo);
                    return;
                }
                // All checks passed, so the device-info page opens, and its Continue then decides
                // between closing, updating and a new install.
                Visibility_Wizard04_DeviceInfo = Visibility.Visible;
                WizardList.Find(x => x is CUIWizard04_DeviceInfo_ViewModel).Init(_cDevInfo);
            }
            else
            {
                Cursor = Cursors.AppStarting;
                // The non-installation path never reads device info; it uploads and then asks the
                // window to close.
                cSsh.Upload_EAInfo();
                CloseFame?.Invoke();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Uploads the application over SSH with the stored credentials. On success the done page
        /// opens; on failure the update or new-app page stays shown and only the cursor is reset.
        /// </summary>
        private void Install()
        {
            Cursor = Cursors.AppStarting;
            var xSsh = new CSSHApplication(SelectedConnectionPara.IPAddress, SelectedConnectionPara.User, SelectedConnectionPara.Password);
            if (xSsh.SCPUploadApplication())
            {
                Visibility_Wizard08_AppUpdate = Visibility.Collapsed;
                Visibility_Wizard09_AppNew = Visibility.Collapsed;
                Visibility_Wizard10_Done = Visibility.Visible;

                // The done page receives the device info from the last read; no fresh read is made
                // after the upload.
                WizardList.Find(x => x is CUIWizard10_Done_ViewModel).Init(_cDevInfo);
            }
            Cursor = Cursors.Arrow;
        }
        #endregion
        #endregion
    }
}
