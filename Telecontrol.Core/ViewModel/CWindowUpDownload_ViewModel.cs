/*
 * Drives the dialog for an SSH/SCP transfer, whose direction is chosen by Upload. The constructor
 * restores the last used connection through the SelectedIP setter, which fills in address, user
 * and password and records the choice. OK remembers the address and user in a list capped at ten,
 * then connects and checks the boot project on the device. Depending on the result it starts the
 * wizard, reports a version mismatch, or runs the upload or download, and the dialog closes only
 * once one of these finishes. IP validation through IDataErrorInfo enables or disables the OK
 * command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TelecontrolCore.Data;
using TelecontrolCore.Data.AppProperties;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SSH;
using TelecontrolCore.View.Wizard;
using TelecontrolCore.ViewModel.MVVM;

using System.Text.RegularExpressions;

using TelecontrolCore.View;

namespace TelecontrolCore.ViewModel
{
    class CWindowUpDownload_ViewModel : CBaseViewModel, IDataErrorInfo
    {
        public bool Upload { get; set; }

        public event Action<string> PasswordChanged;

        public string IPAddess { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string IPText { get; set; }

        public CCommand Command_Ok { get; set; }
        public CCommand Command_Cancel { get; set; }

        public List<CConnectionPara> IPList => CDataManager.AppProperties.ConnectionList;

        /// <summary>
        /// Set-only, and null is ignored. The choice is stored by the entry's ToString so the
        /// constructor can find it again, and PasswordChanged passes the new password on to
        /// listeners.
        /// </summary>
        public CConnectionPara SelectedIP
        {
            set
            {
                if (value != null)
                {
                    Password = value.Password;
                    UserName = value.User;
                    IPAddess = value.IPAddress;

                    PropChanged(nameof(Password));
                    PropChanged(nameof(UserName));
                    PropChanged(nameof(IPAddess));

                    CDataManager.AppProperties.SelectedConnection = value.ToString();

                    PasswordChanged?.Invoke(Password);
                }
            }
        }

        public CWindowUpDownload_ViewModel()
        {
            Command_Ok = new CCommand(OK, CanOk);
            Command_Cancel = new CCommand(Cancel);

            // With no stored selection, the first saved connection is preselected; an empty list
            // falls through to the lookup below, which then finds nothing.
            if (string.IsNullOrEmpty(CDataManager.AppProperties.SelectedConnection) && IPList.Count >= 1)
            {
                SelectedIP = IPList[0];
                return;
            }

            // Find returns null when no entry's text matches the stored selection, and the setter
            // ignores null, so the fields stay empty.
            SelectedIP = IPList.Find(x => x.ToString() == CDataManager.AppProperties.SelectedConnection);
        }

        private bool CanOk(object obj)
        {
            // Reads whatever the last indexer call left in _Error, so OK is enabled only while
            // that validation passed.
            return string.IsNullOrEmpty(_Error);
        }

        private void OK(object obj)
        {
            bool bFinished = false;

            ((Window)obj).Cursor = Cursors.AppStarting;
            CSSHApplication cSSHApplication = new CSSHApplication(IPAddess, UserName, Password);
            // Runs before connecting, so the address and user are remembered even when the
            // connection then fails.
            AddIPToList(IPAddess, UserName);
            // Any exception is shown as an error. The cursor is still restored, and the dialog
            // stays open so the user can retry.
            try
            {
                var cSshClient = cSSHApplication.SSHConnect();
                if (cSshClient.IsConnected)
                {
                    var eVersion = cSSHApplication.GetBootprojectVersion(cSshClient);

                    // An Error version skips every branch below, so bFinished stays false and the
                    // dialog remains open without a message.
                    if (eVersion != Enum_Bootproject_Version.Error)
                    {
                        // No boot project on the device: the session is closed before asking. A
                        // yes opens the wizard over the main window and counts as finished; a no
                        // leaves bFinished false, so the transfer below still runs.
                        if (!cSSHApplication.ExistsBootproject(cSshClient))
                        {
                            cSshClient.Disconnect();

                            if (System.Windows.Forms.MessageBox.Show(CLanguageModel.GetText("msgSCPBootAppDownloadQuestion"),
                                                      CLanguageModel.GetText("msgInfo"),
                                                      System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                            {
                                WindowWizard wndWizard = new WindowWizard();
                                wndWizard.Owner = Application.Current.MainWindow;
                                wndWizard.ShowDialog();
                                bFinished = true;
                            }
                        }
                        else if (eVersion == Enum_Bootproject_Version.NewVersion)
                        {
                            if (System.Windows.Forms.MessageBox.Show(CLanguageModel.GetText("msgSCPBootAppUpdateNecessary"),
                                                      CLanguageModel.GetText("msgInfo"),
                                                      System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                            {
                                WindowWizard wndWizard = new WindowWizard();
                                wndWizard.Owner = Application.Current.MainWindow;
                                wndWizard.ShowDialog();
                                bFinished = true;
                            }
                        }
                        else if (eVersion == Enum_Bootproject_Version.OldVersion)
                        {
                            System.Windows.Forms.MessageBox.Show(CLanguageModel.GetText("msgSCPConfiguratorUpdateNecessary"),
                                     CLanguageModel.GetText("msgInfo"),
                                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                            bFinished = true;
                        }

                        // The transfer runs when no branch above finished, or always when "debug"
                        // is one of the command-line arguments; its boolean result decides whether
                        // the dialog closes.
                        if (!bFinished || Environment.GetCommandLineArgs().Contains("debug"))
                        {
                            cSshClient.Disconnect();

                            if (Upload)
                            {
                                bFinished = cSSHApplication.SCPUpload();
                            }
                            else
                            {
                                bFinished = cSSHApplication.SCPDownload();
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show(CLanguageModel.GetText("msgSCPNoConn"), CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, CLanguageModel.GetText("msgError"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            ((Window)obj).Cursor = Cursors.Arrow;

            if (bFinished)
            {
                ((Window)obj).DialogResult = true;
                ((Window)obj).Close();
            }
        }

        private void Cancel(object obj)
        {
            ((Window)obj).DialogResult = false;
            ((Window)obj).Close();
        }

        /// <summary>
        /// Keyed by address plus user. A new pair is appended with the current Password, and when
        /// that brings the list to 11 entries the oldest one, at index 0, is dropped to keep ten. A
        /// known pair only has its password replaced, keeps its place, and raises no list
        /// notification.
        /// </summary>
        private void AddIPToList(string sIP, string sUser)
        {
            if (!CDataManager.AppProperties.ConnectionList.Exists(x => x.IPAddress == sIP && x.User == sUser))
            {
                CDataManager.AppProperties.ConnectionList.Add(new CConnectionPara(sIP, sUser, Password));

                if (CDataManager.AppProperties.ConnectionList.Count > 10)
                    CDataManager.AppProperties.ConnectionList.RemoveAt(0);

                PropChanged(nameof(IPList));
                return;
            }

            CDataManager.AppProperties.ConnectionList.Find(x => x.IPAddress == sIP && x.User == sUser).Password = Password;
        }

        private string _Error = string.Empty;

        public string Error
        {
            get { return _Error; }
        }

        /// <summary>
        /// Only the IPAddess column is validated, and any other column clears _Error; the result is
        /// also what Error and CanOk see.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "IPAddess":
                        // Empty text fails. Otherwise the text must be four dot-separated groups,
                        // each from 0 to 255, so a group of 256 or a text with only three groups
                        // fails; the literal "*.*.*.*" is accepted as an exception.
                        if (string.IsNullOrEmpty(IPAddess))
                            _Error = CLanguageModel.GetText("msgIPStringError", IPAddess);
                        else if (!System.Text.RegularExpressions.Regex.IsMatch(IPAddess, @"^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b") && IPAddess != "*.*.*.*")
                            _Error = CLanguageModel.GetText("msgIPStringError", IPAddess);
                        else if (IPAddess.Count(f => f == '.') > 3)
                            _Error = CLanguageModel.GetText("msgIPStringError", IPAddess);
                        else
                            _Error = string.Empty;
                        break;
                    default:
                        _Error = string.Empty;
                        break;
                }
                return _Error;
            }
        }
    }
}
