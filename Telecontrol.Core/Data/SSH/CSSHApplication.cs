/*
 * Moves project and configuration data between this program and a controller over SSH and SCP.
 * SCPUpload and Upload_EAInfo pull the stored project XML and module CSV into the shared
 * CDataManager lists. SCPDownload pushes the generated project and configuration back.
 * SCPUploadApplication installs a bootproject taken from the database and then reboots.
 * GetDeviceInfo reads device details by running shell tools on the controller. Most public methods
 * open their own client from the stored host, user and password, while ExistsBootproject and
 * GetBootprojectVersion work on a client the caller has already connected, for example one from
 * SSHConnect. Failures go to message boxes or the shared status log, and ExistsBootproject also
 * rethrows.
 */
#region Imports
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.Data.XML;
using TelecontrolCore.Data.Status;
using TelecontrolCore.Data.Mapping;
#endregion
namespace TelecontrolCore.Data.SSH
{
    /// <summary>
    /// CSSHApplication - Class - provide all scp service functions
    /// </summary>
    public class CSSHApplication
    {
        #region Constants
        /// <summary>
        /// Temporary place for the web visualisation archive. UploadApplication uploads it here,
        /// extracts it into the PlcLogic folder and then deletes it.
        /// </summary>
        private const string C_DEVICE_Visu = "/home/codesys/PlcLogic/visu.zip";
        /// <summary>
        /// Target folder for the bootproject. SCPUploadApplication creates it with mkdir before
        /// UploadApplication writes into it.
        /// </summary>
        private const string C_DEVICE_App_Path = "/home/codesys/PlcLogic/OblerioAppRTU/";

        /// <summary>
        /// The .app and .crc files are written together. ExistsBootproject and GetDeviceInfo count
        /// a bootproject as present only when both names appear in the folder listing.
        /// </summary>
        private const string C_DEVICE_App_Name = "/home/codesys/PlcLogic/OblerioAppRTU/OblerioAppRTU.app";
        private const string C_DEVICE_AppCRC_Name = "/home/codesys/PlcLogic/OblerioAppRTU/OblerioAppRTU.crc";

        /// <summary>
        /// Runtime configuration file. UploadApplication overwrites it completely with a short
        /// generated text.
        /// </summary>
        private const string C_DEVICE_AppCFG_Name = "/home/codesys/eRUNTIME.cfg";
        /// <summary>
        /// Project XML on the device. SCPUpload reads it and SCPDownload writes it.
        /// </summary>
        private const string C_FILE = "/home/codesys/OblerioAppRTU_Para/Project.xml";
        /// <summary>
        /// Module CSV on the device, which this class only ever downloads. SCPUpload, Upload_EAInfo
        /// and MatchModuleConfig parse it as a mapping, and ReadVersion takes the project title,
        /// version and date from its first line.
        /// </summary>
        private const string C_KBUS_FILE = "/home/codesys/OblerioAppRTU_Para/KBusCfg.csv";
        /// <summary>
        /// Receives the code stream built by CCodesysCodeProject in SCPDownload.
        /// </summary>
        private const string C_CONFIG_FILE = "/home/codesys/OblerioAppRTU_Para/ProjectCfg.txt";
        /// <summary>
        /// These are shell command lines, not paths. They are run through GetSSHCommandResult, and
        /// their standard output is used as the value. The order number selects the bootproject in
        /// the database.
        /// </summary>
        private const string C_DEVICE_ORDER_NUM = "/etc/config-tools/get_coupler_details order-number";
        private const string C_DEVICE_INFO = "/etc/config-tools/get_coupler_details product-description";
        private const string C_DEVICE_FIRMWARE_VERSION = "/etc/config-tools/get_coupler_details firmware-revision";
        private const string C_DEVICE_TYPE_LABEL = "/etc/config-tools/get_typelabel_value -a";
        private const string C_DEVICE_NETWORK_CONFIG = "/etc/config-tools/get_eth_config --xml";
        private const string C_DEVICE_RUNTIME_STATE = "/etc/config-tools/get_rts_info state";
        private const string C_DEVICE_RUNTIME = "/etc/config-tools/get_runtime_config running-version";
        private const string C_DEVICE_SWITCH_STATE = "/etc/config-tools/get_run_stop_switch_value";
        private const string C_DEVICE_RTS_INFO = "/etc/config-tools/get_rts_info project version";
        private const string C_DEVICE_RTS_TITLE = "/etc/config-tools/get_rts_info project title";
        private const string C_DEVICE_RTS_Date = "/etc/config-tools/get_rts_info project date";
        /// <summary>
        /// Issued only after UploadApplication returned a bootproject record.
        /// </summary>
        private const string C_DEVICE_REBOOT = "/etc/config-tools/start_reboot";

        #endregion
        #region Private - Members
        /// <summary>
        /// Credentials are kept for the object's lifetime, and every client this class builds is
        /// created from these three values.
        /// </summary>
        private string _IP = string.Empty;
        private string _User = string.Empty;
        private string _Password = string.Empty;

        #endregion

        #region Constructors
        /// <summary>
        /// Only stores the values. No connection is attempted here, so a wrong host or password
        /// first shows up when a method calls Connect.
        /// </summary>
        public CSSHApplication(string sIP, string sUser, string sPassword) 
        {
            _IP = sIP;
            _User = sUser;
            _Password = sPassword;
        }

        #endregion
        #region public - Methods

        /// <summary>
        /// SSHConnect - SSHClient connects to device
        /// </summary>
        /// <returns>return SSHClient </returns>
        public SshClient SSHConnect() 
        {
            // On success the caller gets a connected client and is responsible for disconnecting
            // it. On failure a message box is shown and null is returned, so the result must be
            // checked before it is passed to ExistsBootproject or GetBootprojectVersion.
            try
            {
                SshClient cSshClient = new SshClient(_IP, _User, _Password);
                cSshClient.ErrorOccurred += new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                cSshClient.Connect();
                return cSshClient;
            }
            catch (Exception ex)
            {
                MessageBox.Show(CLanguageModel.GetText("msgSCPGetInfoFailed") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }

        /// <summary>
        /// SCPUpload - Upload Project from Device into Telecontrol
        /// </summary>
        /// <returns>return boolean</returns>
        public bool SCPUpload()
        {
            // Returns true only when the project XML was downloaded and loaded. The module CSV
            // import runs after that, but its outcome does not affect the return value.
            bool bResult = false;
            // Downloads write into these memory streams. A length of 0 afterwards means the
            // download failed or the file was empty, and the checks further down use that to skip
            // each import.
            Stream sProjectStream = new MemoryStream();
            Stream sMappingStream = new MemoryStream();
            try
            {
                ScpClient cScpClient = new ScpClient(_IP, _User, _Password);
                cScpClient.ErrorOccurred += new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                cScpClient.Connect();
                if (cScpClient.IsConnected)
                {
                    // Each download has its own try block, so a missing module CSV does not stop
                    // the project XML from being fetched, and the reverse also holds.
                    try
                    {
                        //SCP Download KBUS File
                        cScpClient.Download(C_KBUS_FILE, sMappingStream);
                    }
                    catch (Exception ex)
                    {
                        CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgSCPKBUSUploadFailedNoStream") + ex.Message);
                    }
                    try
                    {
                        //SCP Download XML File
                        cScpClient.Download(C_FILE, sProjectStream);
                    }
                    catch (Exception ex)
                    {
                        // The SCP error text is matched. A missing project file is logged as a
                        // warning because a device may simply have no project yet, and any other
                        // failure is logged as an error.
                        if (ex.Message.Contains("No such file or directory"))
                        {
                            CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgSCPUploadNoProject"));
                        }
                        else
                        {
                            CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgSCPUploadFailedNoStream") + ex.Message);
                        }
                    }
                    // The session is closed before parsing because both files are already in
                    // memory.
                    cScpClient.Disconnect();
                    if ((sProjectStream != null) && (sProjectStream.Length > 0))
                    {
                        //Read Telecontrol XML Project
                        CXMLProject.Load(sProjectStream, CDataManager.ProjectList.Current, CDataManager.MappingList.Current, CDataManager.StatusLogging);
                        CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgSCPUploadSuccessful"));
                        //Upload successful
                        bResult = true;
                    }
                    if ((sMappingStream != null) && (sMappingStream.Length > 0))
                    {
                        // The CSV is parsed into a separate mapping first, so it can be compared
                        // with the current one before anything is overwritten.
                        CMapping cMappingKBusFileImport = new CMapping();
                        cMappingKBusFileImport.ReadFromCSV(sMappingStream, CDataManager.StatusLogging);
                        // A count above one counts as an existing mapping. Example: with a count
                        // of 1, the CSV is read straight into the current mapping without asking.
                        // With a count of 5 and a differing file, the user is asked, and answering
                        // No leaves the current mapping unchanged.
                        if (CDataManager.MappingList.Current.Count() > 1)
                        {
                            if (!CDataManager.MappingList.Current.Equals(cMappingKBusFileImport))
                            {
                                if (MessageBox.Show(CLanguageModel.GetText("msgSCPKBUSDownload_Overwrite"), CLanguageModel.GetText("msgInfo"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                {
                                    // The current mapping is reset and then filled from the same
                                    // stream. The temporary mapping served only for the
                                    // comparison.
                                    CDataManager.MappingList.Current.Clear();
                                    CDataManager.MappingList.Current.Create_LocalModule();
                                    CDataManager.MappingList.Current.ReadFromCSV(sMappingStream, CDataManager.StatusLogging);
                                }
                            }
                        }
                        else
                        {
                            CDataManager.MappingList.Current.ReadFromCSV(sMappingStream, CDataManager.StatusLogging);
                        }
                        // After either branch, a count of one or less means the device supplied no
                        // module configuration, which is reported as a warning.
                        if (CDataManager.MappingList.Current.Count() <= 1)
                        {
                            CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgSCPUploadNoKBUS"));
                        }
                    }
                }
                else
                {
                    //Fehlermeldung
                    MessageBox.Show(CLanguageModel.GetText("msgSCPUploadNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                // Covers connection failures and any exception thrown while loading the project or
                // the mapping.
                MessageBox.Show(CLanguageModel.GetText("msgSCPUploadFailedNoStream") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return bResult;
        }
        /// <summary>
        /// SCPDownload - Download Project from Telecontrol into Device
        /// </summary>
        /// <returns>return boolean</returns>
        public bool SCPDownload()
        {
            // Returns true only when the device module check passed and both files were uploaded.
            bool bResult = false;
            // Both streams are generated before the try block, so an exception from CXMLProject or
            // CCodesysCodeProject is not caught here and reaches the caller.
            Stream sProjectStream = CXMLProject.GetProjectStream(CDataManager.ProjectList.Current, CDataManager.MappingList.Current, CDataManager.StatusLogging);
            Stream sMappingStream = CCodesysCodeProject.GetCodesysCodeStream(CDataManager.ProjectList.Current, CDataManager.MappingList.Current, CDataManager.StatusLogging);
            try
            {
                
                ScpClient cScpClient = new ScpClient(_IP, _User, _Password);
                // TimeSpan(0, 0, 3) is 3 seconds. An SCP operation that takes longer throws, which
                // ends in the error message below and a false result.
                cScpClient.OperationTimeout = new TimeSpan(0, 0, 3);
                cScpClient.Connect();
                if (cScpClient.IsConnected)
                {
                    // Uses the same connected client to fetch the device's module CSV. A false
                    // result, such as the user declining, uploads nothing and returns false
                    // without a message.
                    if (this.MatchModuleConfig(cScpClient))
                    {
                        //SCP Upload XML File
                        cScpClient.Upload(sProjectStream, C_FILE);
                        // The code stream goes to the configuration path, not to the project path.
                        cScpClient.Upload(sMappingStream, C_CONFIG_FILE);
                        // Disconnects first because Change_Directory_Rights opens a separate SSH
                        // session.
                        cScpClient.Disconnect();
                        //User root - Changes directory rights
                        if (_User.ToLower() == "root")
                        {
                            // The user name is lowercased before the check, so "Root" also
                            // matches. Change_Directory_Rights recursively hands the parameter
                            // folder to admin:admin with mode 755, and any error there is
                            // swallowed, so it cannot turn this result to false.
                            Change_Directory_Rights();
                        }
                        CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgSCPDownloadSuccessful"));
                        //Upload successful
                        bResult = true;
                    }
                }
                else
                {
                    //Fehlermeldung
                    MessageBox.Show(CLanguageModel.GetText("msgSCPDownloadNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(CLanguageModel.GetText("msgSCPError") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return bResult;
        }

        /// <summary>
        /// SCPUploadApplication - Upload Bootproject Application into device
        /// </summary>
        /// <returns>return boolean</returns>
        public bool SCPUploadApplication()
        {
            // Runs in this order: read the order number, prepare the folders, read and trim the
            // firmware, upload through UploadApplication, then reboot. Returns true once the
            // reboot command has been issued. Whether the device actually restarts is not checked.
            bool bResult = false;
            try
            {
                SshClient cSshClient = new SshClient(_IP, _User, _Password);
                cSshClient.ErrorOccurred += new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                cSshClient.Connect();
                if (cSshClient.IsConnected)
                {
                    try
                    {
                        // The order number is read first because it selects the bootproject
                        // record.
                        string sOrderNum = GetSSHCommandResult(cSshClient, C_DEVICE_ORDER_NUM);
                        // If the folder already exists, mkdir only writes to standard error, which
                        // GetSSHCommandResult ignores, so a repeated install carries on.
                        GetSSHCommandResult(cSshClient, " mkdir " + C_DEVICE_App_Path);
                        GetSSHCommandResult(cSshClient, C_DEVICE_ORDER_NUM);
                        // Recursive mode 755 gives the owner full rights and gives group and
                        // others read and execute rights on the parameter folder.
                        GetSSHCommandResult(cSshClient, "chmod -R 755 /home/codesys/OblerioAppRTU_Para/");
                        GetSSHCommandResult(cSshClient, "chown -R admin:admin /home/codesys/OblerioAppRTU_Para/");
                        string sFirmware = GetSSHCommandResult(cSshClient, C_DEVICE_FIRMWARE_VERSION);
                        if (!string.IsNullOrEmpty(sFirmware))
                        {
                            // Keeps the text from the opening parenthesis onward and drops both
                            // parentheses. Example: 03.10.08(22) becomes 22, and any text after
                            // the closing parenthesis stays. If there is no parenthesis, IndexOf
                            // returns -1, Remove throws ArgumentOutOfRangeException, and the catch
                            // below shows the error.
                            sFirmware = sFirmware.Remove(0, sFirmware.IndexOf("(")).Replace("(", "").Replace(")", "");
                        }
                        // UploadApplication opens an SCP session alongside this SSH session. A
                        // null result covers both an order number missing from the database and an
                        // upload error.
                        if (UploadApplication(sOrderNum, sFirmware, cSshClient) != null)
                        {
                            // Delegates with the same target and method compare equal, so removing
                            // a new instance detaches the handler attached above before the reboot
                            // command runs.
                            cSshClient.ErrorOccurred -= new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                            GetSSHCommandResult(cSshClient, C_DEVICE_REBOOT);

                            bResult = true;
                        }
                        else
                        {
                            // The message includes the order number that was read.
                            MessageBox.Show(CLanguageModel.GetText("msgSCPBootAppDownloadFailedNoFile", sOrderNum), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgSCPBootAppDownloadFailedNoStream") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    MessageBox.Show(CLanguageModel.GetText("msgSCPNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(CLanguageModel.GetText("msgSCPAppDownloadFailed") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return bResult;
        }

        /// <summary>
        /// This checks for a bootproject under OblerioAppRTU, and falls back to the default
        /// Application folder only when OblerioAppRTU cannot be listed. Any SSH failure is shown to
        /// the user and then rethrown as a plain Exception, so the caller must catch it.
        /// </summary>
        public bool ExistsBootproject(SshClient cSshClient)
        {
            bool bResult = false;
            try
            {

                // If the PlcLogic listing reports an error, the result stays false without
                // checking any subfolder.
                SshCommand cSSHCommand = cSshClient.RunCommand("ls /home/codesys/PlcLogic");
                if (string.IsNullOrEmpty(cSSHCommand.Error))
                {
                    cSSHCommand = cSshClient.RunCommand("ls /home/codesys/PlcLogic/OblerioAppRTU");
                    if (string.IsNullOrEmpty(cSSHCommand.Error))
                    {
                        // Substring test on the ls output. Both the .crc and the .app names must
                        // appear.
                        bResult = (cSSHCommand.Result.Contains("OblerioAppRTU.crc") && cSSHCommand.Result.Contains("OblerioAppRTU.app"));
                    }
                    else
                    {
                        // The Application folder is checked only when listing the first folder
                        // failed. If that folder exists but lacks the files, the result is false
                        // and there is no fallback.
                        cSSHCommand = cSshClient.RunCommand("ls /home/codesys/PlcLogic/Application");
                        if (string.IsNullOrEmpty(cSSHCommand.Error))
                        {
                            bResult = (cSSHCommand.Result.Contains("Application.crc") && cSSHCommand.Result.Contains("Application.app"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(CLanguageModel.GetText("msgSCPError") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                // The new exception has no message and no inner exception, so the details exist
                // only in the message box shown above.
                throw new Exception();
            }
            return bResult;
        }

        /// <summary>
        /// Expects a connected client, which is used only for the order number. ReadVersion opens
        /// its own SCP session from the stored credentials and swallows its own errors, so a
        /// missing module CSV does not produce Error here. An exception while reading the order
        /// number logs the failure and returns Enum_Bootproject_Version.Error. Otherwise the
        /// VersionInfo of the filled CDeviceInfo is returned.
        /// </summary>
        public Enum_Bootproject_Version GetBootprojectVersion(SshClient cSshClient)
        {
            CDeviceInfo cDeviceInfo = new CDeviceInfo();
            try
            {
                try
                {
                    cDeviceInfo.OrderNum = GetSSHCommandResult(cSshClient, C_DEVICE_ORDER_NUM);
                    ReadVersion(cDeviceInfo);
                }
                catch (Exception ex)
                {
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgDeviceInfoFailedNoStream") + ex.Message);
                    return Enum_Bootproject_Version.Error;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(CLanguageModel.GetText("msgSCPGetInfoFailed") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                return Enum_Bootproject_Version.Error;
            }
            return cDeviceInfo.VersionInfo;
        }
        /// <summary>
        /// GetDeviceInfo - Get Device Information from device
        /// </summary>
        /// <returns>Return CDeviceInfo</returns>
        public CDeviceInfo GetDeviceInfo()
        {
            // Stays null when the connection fails, and is reset to null when any command throws.
            CDeviceInfo cDeviceInfo = null;
            try
            {
                SshClient cSshClient = new SshClient(_IP, _User, _Password);
                cSshClient.ErrorOccurred += new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                cSshClient.Connect();
                if (cSshClient.IsConnected)
                {
                    try
                    {
                        cDeviceInfo = new CDeviceInfo();
                        // Each property receives the raw standard output of one command, including
                        // any trailing line break.
                        cDeviceInfo.OrderNum = GetSSHCommandResult(cSshClient, C_DEVICE_ORDER_NUM);
                        cDeviceInfo.DeviceDesc = GetSSHCommandResult(cSshClient, C_DEVICE_INFO);
                        cDeviceInfo.Firmware = GetSSHCommandResult(cSshClient, C_DEVICE_FIRMWARE_VERSION);
                        // The network settings are requested as XML and handed to CDeviceInfo for
                        // parsing.
                        cDeviceInfo.ReadNetConfig(GetSSHCommandResult(cSshClient, C_DEVICE_NETWORK_CONFIG));
                        // Upper-cased, so "run" and "RUN" both end up as "RUN".
                        cDeviceInfo.RuntimeState = GetSSHCommandResult(cSshClient, C_DEVICE_RUNTIME_STATE).ToUpper();
                        cDeviceInfo.Runtime = GetSSHCommandResult(cSshClient, C_DEVICE_RUNTIME).ToUpper();
                        cDeviceInfo.SwitchState = GetSSHCommandResult(cSshClient, C_DEVICE_SWITCH_STATE).ToUpper();
                        // Unlike ExistsBootproject, only the dedicated application folder is
                        // checked, with no fallback to the Application folder.
                        SshCommand cSSHCommand = cSshClient.RunCommand("ls /home/codesys/PlcLogic");
                        cDeviceInfo.IsTelecontrolApplicationAvailable = false;
                        if (string.IsNullOrEmpty(cSSHCommand.Error))
                        {
                            cSSHCommand = cSshClient.RunCommand("ls /home/codesys/PlcLogic/OblerioAppRTU");
                            if (string.IsNullOrEmpty(cSSHCommand.Error))
                            {
                                cDeviceInfo.IsTelecontrolApplicationAvailable = (cSSHCommand.Result.Contains("OblerioAppRTU.crc") && cSSHCommand.Result.Contains("OblerioAppRTU.app"));
                            }
                        }

                        // The SSH session is closed before ReadVersion, which downloads the module
                        // CSV over its own SCP connection.
                        cSshClient.Disconnect();
                        ReadVersion(cDeviceInfo);



                    }
                    catch (Exception ex)
                    {
                        CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgDeviceInfoFailedNoStream") + ex.Message);
                        // Partial results are thrown away, so callers see either a complete object
                        // or null.
                        cDeviceInfo = null;
                    }
                }
                else
                {
                    //Fehlermeldung
                    MessageBox.Show(CLanguageModel.GetText("msgSCPNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(CLanguageModel.GetText("msgSCPGetInfoFailed") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return cDeviceInfo;
        }

        /// <summary>
        /// Fetches only the module CSV and passes it to the current mapping's Update without asking
        /// the user. If the download fails, the failure is logged and the current mapping is left
        /// untouched. There is no return value, so errors are visible only in the log or a message
        /// box.
        /// </summary>
        public void Upload_EAInfo()
        {

            Stream sMappingStream = new MemoryStream();
            try
            {
                ScpClient cScpClient = new ScpClient(_IP, _User, _Password);
                cScpClient.ErrorOccurred += new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                cScpClient.Connect();
                if (cScpClient.IsConnected)
                {
                    try
                    {
                        //SCP Download KBUS File
                        cScpClient.Download(C_KBUS_FILE, sMappingStream);
                    }
                    catch (Exception ex)
                    {
                        CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgSCPKBUSUploadFailedNoStream") + ex.Message);
                    }
                    cScpClient.Disconnect();
                    if ((sMappingStream != null) && (sMappingStream.Length > 0))
                    {
                        CMapping cMappingKBusFileImport = new CMapping();
                        cMappingKBusFileImport.ReadFromCSV(sMappingStream, CDataManager.StatusLogging);
                        CDataManager.MappingList.Current.Update(cMappingKBusFileImport);
                    }
                }
                else
                {
                    //Fehlermeldung
                    MessageBox.Show(CLanguageModel.GetText("msgSCPUploadNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(CLanguageModel.GetText("msgSCPUploadFailedNoStream") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Change_RootPassword - Change Root password
        /// </summary>
        /// <param name="sNewPassword">new root password</param>
        /// <returns>return boolean</returns>
        public bool Change_RootPassword (string sNewPassword) 
        {
            bool bResult = false;
            try
            {
                SshClient cSshClient = new SshClient(_IP, _User, _Password);
                cSshClient.ErrorOccurred += new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                cSshClient.Connect();
                if (cSshClient.IsConnected)
                {
                    try
                    {
                        // Wraps the text in single quotes for the shell and turns each embedded
                        // quote into '\'' (close the quote, add an escaped quote, reopen).
                        // Example: ab'c becomes 'ab'\''c'. A null password becomes ''.
                        string sQuotedPassword = "'" + (sNewPassword ?? string.Empty).Replace("'", "'\\''") + "'";
                        // printf writes the password twice on separate lines, and passwd reads
                        // them as the new password and its confirmation. Without a user argument,
                        // passwd changes the password of the account this session logged in as.
                        GetSSHCommandResult(cSshClient, "printf '%s\\n%s\\n' " + sQuotedPassword + " " + sQuotedPassword + " | passwd");
                        cSshClient.Disconnect();
                        // Set once the command returns. The output and exit status of passwd are
                        // not inspected.
                        bResult = true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgNewRootPassword") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    MessageBox.Show(CLanguageModel.GetText("msgSCPNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(CLanguageModel.GetText("msgNewRootPassword") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return bResult;
        }
        #endregion
        #region private - Methods
        /// <summary>
        /// Change_Directory_Rights - SSHClient connects to device - SSH Command "chown -R admin:admin /home/codesys/OblerioAppRTU_Para" and "chmod -R 755 /home/codesys/OblerioAppRTU_Para" 
        /// </summary>
        private void Change_Directory_Rights()
        {
            // Opens its own SSH session from the stored credentials. All exceptions are caught and
            // ignored, so a failure here leaves no trace apart from the no-connection message box.
            try
            {
                SshClient cSshClient = new SshClient(_IP, _User, _Password);
                cSshClient.ErrorOccurred += new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                cSshClient.Connect();
                if (cSshClient.IsConnected)
                {
                    GetSSHCommandResult(cSshClient, "chown -R admin:admin /home/codesys/OblerioAppRTU_Para");
                    GetSSHCommandResult(cSshClient, "chmod -R 755 /home/codesys/OblerioAppRTU_Para");
                    cSshClient.Disconnect();
                }
                else
                {
                    MessageBox.Show(CLanguageModel.GetText("msgSCPNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
 
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// GetSSHCommandResult - Return SSH Command Output String - SSHClient must be connected
        /// </summary>
        /// <param name="cSshClient">Instance of SSHClient</param>
        /// <param name="sCommand">String with SSH Command</param>
        /// <returns></returns>
        private string GetSSHCommandResult(SshClient cSshClient, string sCommand)
        {
            // RunCommand blocks until the remote command exits. Only standard output is returned,
            // and standard error and the exit status are dropped, so a command that writes only to
            // standard error yields an empty string.
            SshCommand cSSHCommand = cSshClient.RunCommand(sCommand);
            return cSSHCommand.Result;
        }
        /// <summary>
        /// UploadApplication - Upload Bootproject into device
        /// </summary>
        /// <param name="sOrderNum">Device Order Number</param>
        /// <param name="sFirmware">Device Firmware Version</param>
        /// <param name="cSshClient">Instance of SSHClient</param>
        /// <returns></returns>
        private CSQLBootproject UploadApplication(string sOrderNum, string sFirmware, SshClient cSshClient)
        {
            // Returns the database record whose files were uploaded, or null when the order number
            // is unknown, the connection fails or any step throws. The caller's SSH session is
            // used afterwards to unpack the visualisation.
            CSQLBootproject cResult = null;
            try
            {
                ScpClient cScpClient = new ScpClient(_IP, _User, _Password);
                cScpClient.ErrorOccurred += new EventHandler<Renci.SshNet.Common.ExceptionEventArgs>(Event_CScpClient_Error);
                cScpClient.Connect();
                if (cScpClient.IsConnected)
                {
                    // Fetched before the order number check. A null result simply skips the
                    // visualisation upload and unpacking.
                    CSQLWebvisu cWebvisu = CDBConnector.Get_Webvisu();
                    // An exact string match against the database overview, using the order number
                    // exactly as the device printed it.
                    if (CDBConnector.Get_Overview().Exists(x => x.OrderNum == sOrderNum))
                    {
                        //Runtime configuration file
                        Stream sRuntimeCfgStream = new MemoryStream(Encoding.ASCII.GetBytes("[CmpApp]\nApplication.1=OblerioAppRTU\n[SysFileMap]"));
                        // The generated configuration registers the application name under
                        // [CmpApp] and leaves [SysFileMap] empty, and it replaces the whole
                        // existing runtime file. The record is looked up by order number and the
                        // trimmed firmware text.
                        cResult = CDBConnector.Get_ProjectEntry(sOrderNum, sFirmware);
                        //Upload Bootprojextfiles

                        cScpClient.Upload(new MemoryStream(cResult.Bootproject), C_DEVICE_App_Name);
                        // The checksum file is uploaded right after the application, so both names
                        // exist for the presence checks.
                        cScpClient.Upload(new MemoryStream(cResult.BootprojectCRC), C_DEVICE_AppCRC_Name);
                        cScpClient.Upload(sRuntimeCfgStream, C_DEVICE_AppCFG_Name);
                        if (cWebvisu != null) cScpClient.Upload(new MemoryStream(cWebvisu.ZIP), C_DEVICE_Visu);
                    }
                    else
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgOrderNum_NoAppl", sOrderNum), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    // SCP is closed here, and the unpacking runs over the caller's SSH session.
                    cScpClient.Disconnect();
                    //Bootproject Webvisu available
                    if (cWebvisu != null)
                    {
                        //Unzip Webvisu on Device
                        GetSSHCommandResult(cSshClient, "unzip -o " + C_DEVICE_Visu + " -d /home/codesys/PlcLogic");
                        // unzip -o overwrites existing files without prompting, and the archive is
                        // deleted afterwards. These two commands run whenever cWebvisu is
                        // non-null, and their errors go to standard error, which is ignored.
                        GetSSHCommandResult(cSshClient, "rm " + C_DEVICE_Visu);
                    }
                }
                else
                {
                    //Fehlermeldung
                    MessageBox.Show(CLanguageModel.GetText("msgSCPDownloadNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one from a missing record, yields null, so the caller
                // also shows its no-file message.
                MessageBox.Show(CLanguageModel.GetText("msgSCPError") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                cResult = null;

            }
            return cResult;
        }
        /// <summary>
        /// Event_CScpClient_Error - Event
        /// </summary>
        private void Event_CScpClient_Error(object sender, Renci.SshNet.Common.ExceptionEventArgs e)
        {
        }
        /// <summary>
        /// ReadVersion - Read Version information from device
        /// </summary>
        /// <param name="cDeviceInfo">CDeviceInfo</param>
        private void ReadVersion(CDeviceInfo cDeviceInfo)
        {
            try
            {
                // Cleared first, so any failure below leaves an empty version rather than stale
                // data.
                cDeviceInfo.Project_Version = string.Empty;
                ScpClient cScpClient = new ScpClient(_IP, _User, _Password);
                Stream sKBusStream = new MemoryStream();
                // A separate SCP session built from the stored credentials, independent of any
                // client the caller holds.
                cScpClient.Connect();
                cScpClient.Download(C_KBUS_FILE, sKBusStream);
                cScpClient.Disconnect();
                // Download leaves the position at the end of the stream. Without rewinding,
                // ReadLine would return null.
                sKBusStream.Position = 0;
                // Only the first line is split on semicolons. Example: Station;2.1;D; gives four
                // fields (the last one empty), so the title is Station, the version 2.1 and the
                // date D. An empty file makes ReadLine return null, and the resulting exception is
                // swallowed.
                string[] sData = new StreamReader(sKBusStream).ReadLine().Split(new Char[] { ';' });
                if ((sData.Length == 3) || (sData.Length == 4))
                {
                    cDeviceInfo.Project_Title = sData[0];
                    cDeviceInfo.Project_Version = sData[1];
                    cDeviceInfo.Project_Date = sData[2];
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// MatchModuleConfig - Check existing module configruration and new module configuration
        /// </summary>
        /// <param name="cScpClient">Instance of SCPClient</param>
        /// <returns>return boolean</returns>
        private bool MatchModuleConfig(ScpClient cScpClient)
        {
            // Defaults to true, so a missing device CSV or an almost empty current mapping lets
            // the download proceed.
            bool bResult = true;
            Stream sMappingStream = new MemoryStream();
            try
            {
                try
                {
                    // Reuses the caller's connected client. A failed download is logged and leaves
                    // the stream empty.
                    cScpClient.Download(C_KBUS_FILE, sMappingStream);
                }
                catch (Exception ex)
                {
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, TelecontrolCore.Data.Language.CLanguageModel.GetText("msgSCPKBUSUploadFailedNoStream") + ex.Message);
                }
                if ((sMappingStream != null) && (sMappingStream.Length > 0))
                {
                    CMapping cMappingKBusFileImport = new CMapping();
                    cMappingKBusFileImport.ReadFromCSV(sMappingStream, CDataManager.StatusLogging);
                    // The comparison happens only when the current mapping has more than one
                    // entry.
                    if ((CDataManager.MappingList.Current.Count() > 1) && (!CDataManager.MappingList.Current.Equals(cMappingKBusFileImport)))
                    {
                        // The dialog offers Yes, No and Cancel. Only Yes returns true, so No and
                        // Cancel both stop the download.
                        return (MessageBox.Show(CLanguageModel.GetText("msgAskMatchModuleConfig"), CLanguageModel.GetText("msgWarning"), MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Yes);
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse failure shows a message but still returns true, so the download goes
                // ahead.
                MessageBox.Show(CLanguageModel.GetText("msgSCPUploadFailedNoStream") + ex.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return bResult;
        }
        #endregion
    }
}
