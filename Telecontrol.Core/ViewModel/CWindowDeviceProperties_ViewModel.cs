using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using TelecontrolCore.Data;
using TelecontrolCore.Data.AppProperties;
using TelecontrolCore.Data.Language;
using TelecontrolCore.View;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel
{
    /// <summary>
    /// ViewModel for connection.
    /// </summary>
    class CWindowDeviceProperties_ViewModel : CBaseViewModel, IDataErrorInfo
    {
        #region Property

        /// <summary>
        /// IP-address of the device.
        /// </summary>
        public string IPAddess { get; set; }

        /// <summary>
        /// Device user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password of the device.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Command for the device info button.
        /// </summary>
        public CCommand Command_DeviceInfo { get; set; }

        /// <summary>
        /// Command for app upload.
        /// </summary>
        public CCommand Command_AppUpload { get; set; }

        /// <summary>
        /// Command for cancel.
        /// </summary>
        public CCommand Command_Cancel { get; set; }

        /// <summary>
        /// List of all last used IP adresses.
        /// </summary>
        public List<string> IPList
        {
            get
            {
                // A new list is built on each read, so adding to the result does not change the
                // stored connections.
                return CDataManager.AppProperties.ConnectionList.Select(x => x.IPAddress).ToList();
            }
        }

        /// <summary>
        /// The value of the selected IP address.
        /// </summary>
        public string SelectedIP
        {
            // The setter only accepts a value that is non-empty. An empty or null value leaves the
            // fields and the selection unchanged.
            set 
            {
                //New value?
                if (!string.IsNullOrEmpty(value))
                {
                    //Get the connection para.
                    CConnectionPara cConnectionPara = CDataManager.AppProperties.ConnectionList.Find(x => x.IPAddress == value);

                    //Check that object was found.
                    if (cConnectionPara != null)
                    {
                        // A known IP fills in the stored credentials.
                        Password = cConnectionPara.Password;
                        UserName = cConnectionPara.User;

                        //Save IP address.
                        IPAddess = cConnectionPara.IPAddress;
                    }
                    else
                    {
                        // An unknown IP clears all three fields, including the address itself.
                        Password = string.Empty;
                        UserName = string.Empty;
                        IPAddess = string.Empty;
                    }

                    //Inform ui.
                    PropChanged("Password");
                    // The names are passed as strings and must match the property names, including
                    // the IPAddess spelling.
                    PropChanged("UserName");
                    PropChanged("IPAddess");

                    //Set value.
                    CDataManager.AppProperties.SelectedConnection = value;
                }
            }
        }

        #endregion Property

        #region Field

        /// <summary>
        /// Member of the error.
        /// </summary>
        private string _Error = string.Empty;

        #endregion Field

        #region Constructor

        /// <summary>
        /// Ini the viewModel.
        /// </summary>
        public CWindowDeviceProperties_ViewModel()
        {
            //Ini commands.
            Command_DeviceInfo =   new CCommand(DeviceInfo);
            // Below, a stored selection wins. When there is none, the first history entry is used.
            // An empty stored value with an empty history leaves everything blank.
            Command_Cancel =    new CCommand(Cancel);

            //Get the correct ip-address.
            if (!string.IsNullOrEmpty(CDataManager.AppProperties.SelectedConnection) || IPList.Count < 1)
            {
                //Set selected ip address.
                SelectedIP = CDataManager.AppProperties.SelectedConnection;
            }
            else
            {
                //Is there some ip stuff?
                SelectedIP = IPList[0];
            }
        }

        #endregion Constructor

        #region Command

        /// <summary>
        /// Command for the device info button.
        /// </summary>
        /// <param name="obj">The correct parent as object.</param>
        private void DeviceInfo(object obj)
        {
            //Change cursor.
            ((Window)obj).Cursor = Cursors.AppStarting;

            //Write IP Address to history list.
            AddIPToList(IPAddess);

            //Create window.
            WindowDeviceInfo cWindowDeviceInfo = new WindowDeviceInfo(IPAddess, UserName, Password);

            //Show dialog.
            cWindowDeviceInfo.Owner = (Window)obj;
            // The dialog is modal, so the cursor is only reset after it closes.
            cWindowDeviceInfo.ShowDialog();

            //Change cursor.
            ((Window)obj).Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Command for cancel.
        /// </summary>
        /// <param name="obj">The parent as object..</param>
        private void Cancel(object obj)
        {
            //Close the dialog.
            ((Window)obj).DialogResult = false;
            ((Window)obj).Close();
        }

        #endregion Command

        #region Help Method

        /// <summary>
        /// Method for adding the IP to the list.
        /// </summary>
        /// <param name="sIP">The IP address as string.</param>
        private void AddIPToList(string sIP)
        {
            // The history is keyed by IP. Adding a known address again only updates its
            // credentials.
            if (!CDataManager.AppProperties.ConnectionList.Exists(x => x.IPAddress == sIP))
            {
                //Add new IP to list.
                CDataManager.AppProperties.ConnectionList.Add(new CConnectionPara(sIP, UserName, Password));

                //Remove old element.
                if (CDataManager.AppProperties.ConnectionList.Count > 10)
                {
                    // The history is capped at 10 entries. The oldest entry, at index 0, is
                    // removed when the 11th is added.
                    CDataManager.AppProperties.ConnectionList.RemoveAt(0);
                }

                //Inform screen.
                PropChanged("IPList");
            }
            else
            {
                //Get the correct element.
                CConnectionPara cConnectionPara = CDataManager.AppProperties.ConnectionList.Find(x => x.IPAddress == sIP);

                //Change password and name.
                cConnectionPara.Password = this.Password;
                // The credentials for an existing entry are overwritten with what is currently
                // typed.
                cConnectionPara.User = this.UserName;
            }

            //Set it as selected IP
            SelectedIP = sIP;
        }

        #endregion Help Method

        #region IDataErrorInfo

        /// <summary>
        /// Member of the error string.
        /// </summary>
        public string Error
        {
            get
            {
                return _Error;
            }
        }

        /// <summary>
        /// Indexer for the error.
        /// </summary>
        /// <param name="columnName">The property as string from the error receiver.</param>
        /// <returns>The vlaue.</returns>
        public string this[string columnName]
        {
            // WPF calls this for each bound property. Only IPAddess is validated, and every other
            // name returns empty.
            get
            {
                // Check who has send the property changed event.
                if(columnName.Equals("IPAddess"))
                {
                    //Form the receiver as IP address. Check the empty element.
                    if (string.IsNullOrEmpty(IPAddess))
                    {
                        // An empty or null address is an error.
                        _Error = CLanguageModel.GetText("msgIPStringError", IPAddess, "", "", "");
                    }
                    //First check the input with a regex.
                    else if (!Regex.IsMatch(IPAddess, @"^((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b") && IPAddess != "*.*.*.*")
                    {
                        _Error = CLanguageModel.GetText("msgIPStringError", IPAddess, "", "", "");
                    }
                    //Second check for more then 3 dots,
                    else if (IPAddess.Count(f => f == '.') > 3)
                    {
                        // Inputs with more than three dots are rejected even after the regex check
                        // has passed.
                        _Error = CLanguageModel.GetText("msgIPStringError", IPAddess, "", "", "");
                    }
                    else
                    {
                        //Clear error if everything is fine.
                        _Error = string.Empty;
                    }
                }
                else
                {
                    // Don't use any other receiver.
                    // Because this don't need validation.
                    _Error = string.Empty;
                }

                // Return error.
                return _Error;
            }
        }

        #endregion IDataErrorInfo
    }
}
