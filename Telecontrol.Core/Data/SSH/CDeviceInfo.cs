/*
 * Holds the state of one connected device for display, and checks each value as it is assigned.
 * Setting OrderNum, SwitchState, Runtime or Project_Version runs a matching Check_ method, which
 * sets tooltip text and a foreground brush and, on failure, DeviceError. The Project_Version check
 * looks up the latest boot project through CDBConnector using OrderNum and FirmwareDetail, and it
 * also reads IsTelecontrolApplicationAvailable. Those values must therefore be assigned before
 * Project_Version. ReadNetConfig parses an interface XML document and fills NetworkInfo_X1 and
 * NetworkInfo_X2.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SQL;

namespace TelecontrolCore.Data.SSH
{
    public class CDeviceInfo
    {
        #region Fields

        private string _OrderNum;
        private string _SwitchState;
        private string _Runtime;
        private string _Project_Version;
        private bool _IsTelecontrolApplicationAvailable;

        #endregion

        /// <summary>
        /// Only the Check_ methods write this flag, and they only ever set it to true, so one
        /// failed check keeps the device flagged until a caller resets it.
        /// </summary>
        public bool DeviceError { get; set; }        

        /// <summary>
        /// The setter stores the value first, then checks it against the order numbers returned by
        /// CDBConnector.Get_Overview.
        /// </summary>
        public string OrderNum 
        {
            get
            {
                return _OrderNum;
            }
            set
            {
                _OrderNum = value;
                Check_OrderNum(value);
            }
        }
        public Brush OrderNum_Foreground { get; set; } = Brushes.Black;
        public string OrderNum_Tooltip { get; set; }
        public string DeviceDesc { get; set; }
        public string Firmware { get; set; }
        /// <summary>
        /// Returns the text between the brackets, e.g. "abc(xyz)def" splits into "abc", "xyz" and
        /// "def" and yields "xyz". Without both brackets the result is empty. Check_Version passes
        /// this value to the boot project lookup.
        /// </summary>
        public string FirmwareDetail
        {
            get
            {
                if (Firmware != null && Firmware.Contains("(") && Firmware.Contains(")"))
                    return Firmware.Split(new Char[] { '(', ')' })[1];
                else
                    return string.Empty;
            }
        }
        public string RuntimeState { get; set; }
        public string SwitchState 
        {
            get
            {
                return _SwitchState;
            }
            set
            {
                _SwitchState = value;
                Check_SwitchState(SwitchState);
            }
        }
        public Brush SwitchState_Foreground { get; set; } = Brushes.Black;
        public string SwitchState_Tooltip { get; set; }
        public string Runtime 
        {
            get
            {
                return _Runtime;
            }
            set
            {                
                // The stored text is mapped from the raw code: "2" becomes "CODESYS V2", "3"
                // becomes "e!Cockpit" and anything else becomes "No Runtime". Check_Runtime still
                // receives the raw code, not the mapped text.
                if (value == "2")
                    _Runtime = "CODESYS V" + value;
                else if (value == "3")
                    _Runtime = "e!Cockpit";
                else
                    _Runtime = "No Runtime";
                Check_Runtime(value);
            }
        }
        public Brush Runtime_Foreground { get; set; } = Brushes.Black;
        public string Runtime_Tooltip { get; set; }
        public Visibility Runtime_ChangeVisibility { get; set; } = Visibility.Hidden;
        public string Project_Title { get; set; }
        public string Project_Date { get; set; }
        public string Project_Version 
        {
            get
            {
                return _Project_Version;
            }
            set
            {
                // A null or empty version is shown as "---" for version, title and date.
                // Check_Version still receives the original empty value, which IsNewVersion
                // reports as NewVersion.
                if (string.IsNullOrEmpty(value))
                {
                    _Project_Version = "---";
                    Project_Title = "---";
                    Project_Date = "---";
                }                    
                else
                    _Project_Version = value;

                Check_Version(value);
            }
        }
        public string TelecontrolApplication { get; set; }
        public bool IsTelecontrolApplicationAvailable 
        { 
            get
            {
                return _IsTelecontrolApplicationAvailable;
            }
            set
            {
                _IsTelecontrolApplicationAvailable = value;
                // Check_Version reads this flag, so it must be set before Project_Version for the
                // version hint to reflect it.
                TelecontrolApplication = value ? CLanguageModel.GetText("msgDeviceTeleCtlAppAvailable") : CLanguageModel.GetText("msgDeviceTeleCtlAppNotAvailable");
            }
        }
        /// <summary>
        /// Starts with the same brush that Check_Version assigns for NewPatch.
        /// </summary>
        public Brush Project_VersionForeground { get; set; } = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF3AB2C");
        public string Project_VersionNew { get; set; }
        public string Project_VersionNewTooltip { get; set; }
        /// <summary>
        /// Holds the result of the last comparison; it keeps its default when the order number is
        /// unknown to the database.
        /// </summary>
        public Enum_Bootproject_Version VersionInfo { get; private set; }
        public CNetworkAdaperInfo NetworkInfo_X1 { get; set; } = new CNetworkAdaperInfo();
        public CNetworkAdaperInfo NetworkInfo_X2 { get; set; } = new CNetworkAdaperInfo();


        #region Function

        /// <summary>
        /// Malformed XML or any other exception is swallowed, leaving both adapters as they were.
        /// Only "iface" elements directly under a top-level "interfaces" element are read, and
        /// those two names are matched case-sensitively.
        /// </summary>
        public void ReadNetConfig(string sXMlStream)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external entities or DTDs referenced by the XML are not
                // loaded.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(sXMlStream);

                foreach (XmlNode xmlNode in xmlDocument.ChildNodes)
                {
                    if (xmlNode.Name == "interfaces")
                    {
                        foreach (XmlNode node in xmlNode.ChildNodes)
                        {
                            if (node.Name == "iface")
                                ReadNode_IFace(node);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Child element names here are compared case-insensitively. A state element must come
        /// before ip_settings, because the adapter is filled as soon as ip_settings has been read.
        /// Port names must be exactly "X1" or "X2"; other ports are ignored.
        /// </summary>
        private void ReadNode_IFace(XmlNode xmlMainNode)
        {
            bool isX1 = false;
            bool isX2 = false;
            string sEnabled = string.Empty;
            string sIpAddress = string.Empty;
            string sType = string.Empty;

            foreach (XmlNode node in xmlMainNode.ChildNodes)
            {
                if (node.Name.ToLower() == "state")
                    sEnabled = node.InnerText;

                else if (node.Name.ToLower() == "ip_settings")
                {
                    foreach (XmlNode subNode in node.ChildNodes)
                    {
                        if (subNode.Name.ToLower() == "port_name")
                        {
                            isX1 = subNode.InnerText == "X1";
                            isX2 = subNode.InnerText == "X2";
                        }                            
                        else if (subNode.Name.ToLower() == "type")
                            sType = subNode.InnerText;
                        else if (subNode.Name.ToLower() == "static_ipaddr")
                            sIpAddress = subNode.InnerText;
                    }

                    if (isX1)
                    {
                        NetworkInfo_X1.Enabled = sEnabled;
                        NetworkInfo_X1.IP = sIpAddress;
                        NetworkInfo_X1.Type = sType;
                    }
                    else if (isX2)
                    {
                        NetworkInfo_X2.Enabled = sEnabled;
                        NetworkInfo_X2.IP = sIpAddress;
                        NetworkInfo_X2.Type = sType;
                    }
                }
            }
        }

        /// <summary>
        /// When no overview entry matches, the order number turns red with a not-supported tooltip;
        /// a match leaves the defaults untouched.
        /// </summary>
        private void Check_OrderNum(string sOrderNum)
        {
            if (!CDBConnector.Get_Overview().Exists(x => x.OrderNum == sOrderNum))
            {
                OrderNum_Tooltip = CLanguageModel.GetText("msgDeviceNotSupported");
                OrderNum_Foreground = Brushes.Red;
                DeviceError = true;
            }
        }

        /// <summary>
        /// Any value other than "run", in any letter case, turns the switch state red and sets
        /// DeviceError.
        /// </summary>
        private void Check_SwitchState(string sSwitchState)
        {
            if (sSwitchState.ToLower() != "run")
            {
                SwitchState_Tooltip = CLanguageModel.GetText("msgDeviceSwitchState");
                SwitchState_Foreground = Brushes.Red;
                DeviceError = true;
            }
        }

        /// <summary>
        /// Only runtime code "3" passes. Any other code sets an error and shows the runtime change
        /// control through Runtime_ChangeVisibility.
        /// </summary>
        private void Check_Runtime(string sRuntime)
        {
            if (sRuntime.ToLower() != "3")
            {
                Runtime_Tooltip = CLanguageModel.GetText("msgDeviceRuntime");
                Runtime_Foreground = Brushes.Red;
                Runtime_ChangeVisibility = Visibility.Visible;
                DeviceError = true;
            }
            else
                Runtime_ChangeVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Does nothing for an unknown order number. Otherwise it compares the installed version
        /// with the latest boot project for OrderNum and FirmwareDetail. A newer patch gives an
        /// orange hint and a required update gives red. An installed version newer than the
        /// database gives red plus DeviceError, and an equal version gives a transparent brush.
        /// </summary>
        private void Check_Version(string sVersion)
        {
            if (CDBConnector.Get_Overview().Exists(x => x.OrderNum == OrderNum))
            {
                CSQLBootproject cLatestBootProject = CDBConnector.Get_ProjectEntry(OrderNum, FirmwareDetail);
                VersionInfo = IsNewVersion(sVersion, cLatestBootProject.Version);

                if (VersionInfo == Enum_Bootproject_Version.NewPatch)
                {
                    Project_VersionNew = cLatestBootProject.Version;
                    Project_VersionNewTooltip = CLanguageModel.GetText("msgDeviceVersionNew");
                    Project_VersionForeground = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF3AB2C");
                }
                else if (VersionInfo == Enum_Bootproject_Version.NewVersion)
                {
                    Project_VersionNew = cLatestBootProject.Version;
                    Project_VersionNewTooltip = CLanguageModel.GetText("msgDeviceVersionUpdateNecessary");
                    Project_VersionForeground = Brushes.Red;
                }
                else if (VersionInfo == Enum_Bootproject_Version.OldVersion)
                {
                    Project_VersionNew = cLatestBootProject.Version;
                    Project_VersionNewTooltip = CLanguageModel.GetText("msgDeviceVersionConfiguratorUpdateNecessary");
                    Project_VersionForeground = Brushes.Red;
                    DeviceError = true;
                }
                else
                {
                    Project_VersionNew = string.Empty;
                    Project_VersionNewTooltip = string.Empty;
                    Project_VersionForeground = Brushes.Transparent;

                    // With no telecontrol application present, the latest version is still offered
                    // even though the installed one is current.
                    if (!IsTelecontrolApplicationAvailable)
                        Project_VersionNew = cLatestBootProject.Version;
                }
            }
        }

        /// <summary>
        /// sOldVersion is the installed version and sNewVersion the latest known one. Example:
        /// "1.2.0" against "1.3.0" compares to -1 and gives NewPatch, while "2.0" against "1.9"
        /// gives OldVersion.
        /// </summary>
        private Enum_Bootproject_Version IsNewVersion(string sOldVersion, string sNewVersion)
        {
            try
            {
                if (string.IsNullOrEmpty(sOldVersion))
                    return Enum_Bootproject_Version.NewVersion;

                Version xVersion1 = new Version(sOldVersion);
                Version xVersion2 = new Version(sNewVersion);

                int iResult = xVersion1.CompareTo(xVersion2);

                if (iResult == 0)
                    return Enum_Bootproject_Version.Equal;
                else if (iResult == -1)
                    return Enum_Bootproject_Version.NewPatch;
                else if (iResult == 1)
                    return Enum_Bootproject_Version.OldVersion;
                else
                    return Enum_Bootproject_Version.NewVersion;
            }
            catch (Exception)
            {
                // Any version string that cannot be parsed ends here, so the device is treated as
                // up to date.
                return Enum_Bootproject_Version.Equal;
            }
        }
        #endregion
    }
}
