/*
 * Backs a wizard step that collects a target IP address and password for the fixed user "root",
 * offering the stored root connections from the shared application properties. Choosing a stored
 * entry copies its address and password into the editable fields, records it as the selected
 * connection and raises PasswordChanged. Address validation through IDataErrorInfo writes the
 * shared _Error field, which CanContinue reads to enable the continue command. Continue adds or
 * updates the entry in the stored list, reselects the matching entry and hands it on through
 * WizardEvent, while Back and Cancel raise WizardEvent with no payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using TelecontrolCore.ViewModel.MVVM;
using System.Windows;
using TelecontrolCore.Data;
using TelecontrolCore.Data.AppProperties;
using System.Text.RegularExpressions;

namespace TelecontrolCore.ViewModel.Wizard
{
    internal class CUIWizard02_Connect_ViewModel : CBaseViewModel, IDataErrorInfo, MVVM.IWizard
    {
        #region public events

        public event WizardEventArgs WizardEvent;

        #endregion public events

        #region Public Properties
       
        public string IPAddess { get; set; }
       
        public string UserName { get; }="root";


        private string _Password;
        public string Password { 
            get => _Password;
            set => _Password = value; 
        }      

        /// <summary>
        /// Raised with the current password after a selection or after Init, in addition to the
        /// property-change notice for "Password".
        /// </summary>
        public event Action<string> PasswordChanged;

        public CCommand Command_Continue { get; set; }
        public CCommand Command_Back { get; set; }
        public CCommand Command_Cancel { get; set; }

        /// <summary>
        /// Builds a new filtered list on every read; user names are compared in lower case, so
        /// "Root" entries are included.
        /// </summary>
        public List<CConnectionPara> IPList { get => CDataManager.AppProperties.ConnectionList.FindAll((x) => x.User.ToLower() == "root");}
       
        private CConnectionPara _SelectedIP;

        public CConnectionPara SelectedIP
        {
            // The getter is private, so a view can set the selection but not read it back.
            private get => _SelectedIP;
            set {
                // A null value, as from an unmatched Find in the constructor, leaves the fields
                // and the previous selection unchanged.
                if (value != null)
                {
                    Password = value.Password;
                    IPAddess = value.IPAddress;
                    PropChanged("Password");
                    PropChanged("IPAddess");
                    // The ToString form is stored, and the constructor matches entries against
                    // that text on the next run.
                    CDataManager.AppProperties.SelectedConnection = value.ToString();
                    PasswordChanged?.Invoke(Password);
                    _SelectedIP = value;
                }
            }
        }

        #endregion Public Properties


        #region Constructor

        public CUIWizard02_Connect_ViewModel()
        {
            Command_Continue = new CCommand(Continue, CanContinue);
            Command_Back = new CCommand(Back);
            Command_Cancel = new CCommand(Cancel);


            // With no stored selection, the first root entry is chosen; otherwise the entry whose
            // text equals the stored one is chosen. If both the stored text and the list are
            // empty, Find returns null and nothing is selected.
            if (string.IsNullOrEmpty(CDataManager.AppProperties.SelectedConnection) && IPList.Count >= 1)
            {
                SelectedIP = IPList[0];
            }
            else
            {
                SelectedIP = IPList.Find((x)=>x.ToString() == CDataManager.AppProperties.SelectedConnection);
            }
        }

        /// <summary>
        /// Only the password is taken from a CConnectionPara parameter; the notices are raised in
        /// every case so the view shows the current value.
        /// </summary>
        public void Init(object Parameter)
        {
            if (Parameter != null && Parameter is CConnectionPara)
            {
                Password = (Parameter as CConnectionPara).Password; 
            }
            PropChanged("Password");
            PasswordChanged?.Invoke(Password);
        }

        #endregion Constructor


        #region Private methode
      
        private bool CanContinue(object obj)
        {
            // The indexer sets _Error for every column it is asked about, so the result reflects
            // the most recent column checked.
            return string.IsNullOrEmpty(_Error);
        }
        private void Back(object obj)
        {
            WizardEvent?.Invoke(this,WizardCommand.Back,null);
        }

        private void Continue(object obj)
        {
            // The entry is stored first so that the lookup below finds it; the lookup is skipped
            // for an empty address.
            AddIPToList(IPAddess, UserName);

            if (!string.IsNullOrEmpty(IPAddess) && (CDataManager.AppProperties.ConnectionList.Exists((x) => x.IPAddress == IPAddess && x.User == UserName)))
            {
                SelectedIP = CDataManager.AppProperties.ConnectionList.Find((x) => x.IPAddress == IPAddess && x.User == UserName);
            }

            // When no entry matched, the previously selected connection is passed on.
            WizardEvent?.Invoke(this, WizardCommand.Continue, SelectedIP);           
        }
        private void Cancel(object obj)
        {
            WizardEvent?.Invoke(this, WizardCommand.Cancel, null);
        }

        private void AddIPToList(string sIP,string sUser)
        {
            if (!CDataManager.AppProperties.ConnectionList.Exists((x) => x.IPAddress == sIP && x.User == sUser))
            {
                // A new entry takes the password currently in the field.
                CDataManager.AppProperties.ConnectionList.Add(new CConnectionPara(sIP, sUser, Password));
                // Keeps the stored list at ten entries; the oldest one, at index 0, goes.
                if (CDataManager.AppProperties.ConnectionList.Count > 10)
                {
                    CDataManager.AppProperties.ConnectionList.RemoveAt(0);
                }
                PropChanged("IPList");

            }
            else
            {
                // For an existing address and user pair, only the stored password is replaced.
                CConnectionPara conn = CDataManager.AppProperties.ConnectionList.Find((x) => x.IPAddress == sIP && x.User == sUser);
                if (conn != null)
                {
                    conn.Password = Password;
                }
            }

        }

        #endregion Private methode

        #region Interface ID-ataError
        private string _Error = string.Empty;

        public string Error
        {
            get
            {
                return _Error;              
            }
        }
        /// <summary>
        /// Only "IPAddess" is validated; any other column clears the error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {                
               
                if (columnName.Equals("IPAddess"))
                {
                    if (string.IsNullOrEmpty(IPAddess))
                    {
                        _Error = Data.Language.CLanguageModel.GetText("msgIPStringError", IPAddess);
                    }
                    else
                    {
                        // Accepts a dotted IPv4 address with each octet 0 to 255, or the literal
                        // wildcard "*.*.*.*". The pattern is anchored at both ends; the dot count
                        // below also rejects longer strings such as "1.2.3.4.5".
                        if (!Regex.IsMatch(IPAddess, @"^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b") && IPAddess != "*.*.*.*")
                        {

                            _Error = Data.Language.CLanguageModel.GetText("msgIPStringError", IPAddess);
                        }
                        else if (IPAddess.Count(f=>f == '.') > 3)
                        {
                            _Error = Data.Language.CLanguageModel.GetText("msgIPStringError", IPAddess);
                        }
                        else
                        {
                            _Error = string.Empty;
                        }
                    }     
                }
                else
                {
                    _Error = string.Empty;
                }
                return _Error;
            }
        }
        #endregion Interface ID-ataError

    }
}
