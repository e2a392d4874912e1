using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel
{
    /// <summary>
    /// View model for the add device window.
    /// </summary>
    internal class CWindowAddDevice_ViewModel : CBaseViewModel
    {
        #region Property

        /// <summary>
        /// Command for loading the CoDeSys bootproject.
        /// </summary>
        public CCommand Command_ProjectLoad { get; set; }

        /// <summary>
        /// Command for loading the CoDeSys CDR project file.
        /// </summary>
        public CCommand Command_ProjectCRCLoad { get; set; }

        /// <summary>
        /// Command for adding the device into database.
        /// </summary>
        public CCommand Command_Ok { get; set; }

        /// <summary>
        /// Name of the detected device.
        /// </summary>
        public string Name
        {
            get
            {
                // The view model keeps no copy of its own. Every field reads from and writes to
                // the bootproject entry that Ok stores.
                return _cSQLBootproject.Name;
            }
            set
            {
                // A change here can switch Ok between enabled and disabled, so the setter asks the
                // command to be evaluated again.
                _cSQLBootproject.Name = value;
                PropChanged(nameof(Name));

                // Without this call the Ok button keeps the state it had before the edit until
                // some other command refresh happens.
                Command_Ok.OnCanExecuteChanged();
            }
        }

        /// <summary>
        /// Version of the detected device.
        /// </summary>
        public string Version
        {
            get
            {
                // This is backed by the same bootproject entry as Name.
                return _cSQLBootproject.Version;
            }
            set
            {
                _cSQLBootproject.Version = value;
                PropChanged(nameof(Version));

                // The Ok command is evaluated again, as for Name.
                Command_Ok.OnCanExecuteChanged();
            }
        }

        /// <summary>
        /// Firmware of the detected device.
        /// </summary>
        public string Firmware
        {
            get
            {
                // This is backed by the bootproject entry.
                return _cSQLBootproject.Firmware;
            }
            set
            {
                _cSQLBootproject.Firmware = value;
                PropChanged(nameof(Firmware));

                // Firmware is not checked by CanOk, but the refresh still runs on each change.
                Command_Ok.OnCanExecuteChanged();
            }
        }

        /// <summary>
        /// Ordernumber of the detected device.
        /// </summary>
        public string OrderNum
        {
            get
            {
                // This is backed by the bootproject entry.
                return _cSQLBootproject.OrderNum;
            }
            set
            {
                _cSQLBootproject.OrderNum = value;
                PropChanged(nameof(OrderNum));

                // The Ok command is evaluated again, as for Name.
                Command_Ok.OnCanExecuteChanged();
            }
        }

        /// <summary>
        /// Is bootproject is loeded
        /// </summary>
        public bool? IsProjectLoaded
        {
            get
            {
                // A file that was read but is zero bytes long counts as not loaded. The value is
                // never null, even though the type allows it.
                return _cSQLBootproject.Bootproject != null && _cSQLBootproject.Bootproject.Length > 0;
            }
        }

        /// <summary>
        /// Is CDR project is loeded
        /// </summary>
        public bool? IsProjectCRCLoaded
        {
            get
            {
                // This follows the same rule as IsProjectLoaded: null or zero bytes means not
                // loaded.
                return _cSQLBootproject.BootprojectCRC != null && _cSQLBootproject.BootprojectCRC.Length > 0;
            }
        }

        #endregion Property

        #region Field

        /// <summary>
        /// SQL object for the database.
        /// </summary>
        private CSQLBootproject _cSQLBootproject = new CSQLBootproject();

        #endregion Field

        #region Constructor

        /// <summary>
        /// Ini the view model.
        /// </summary>
        public CWindowAddDevice_ViewModel()
        { 
            //Init all commands.
            Command_ProjectLoad =       new CCommand(ProjectLoad);
            // This command has no can-execute check, so a CRC file can be chosen or replaced at
            // any time.
            Command_ProjectCRCLoad =    new CCommand(ProjectCRCLoad);
            // Ok stays disabled until CanOk passes. Each setter and loader raises
            // OnCanExecuteChanged so that the check runs again.
            Command_Ok =                new CCommand(Ok, CanOk);
        }

        #endregion Constructor

        #region Command

        /// <summary>
        /// Command can ok be exectuted.
        /// </summary>
        /// <param name="obj">No param.</param>
        /// <returns>Can be executed.</returns>
        private bool CanOk(object obj)
        {               
            //Checlk the user input.
            if(!string.IsNullOrEmpty(Version))
            {
                // Empty and null count the same. A value of only spaces still passes.
                if (!string.IsNullOrEmpty(OrderNum))
                {
                    if (!string.IsNullOrEmpty(Name))
                    {
                        // The comparison with true is needed because the property is a nullable
                        // bool.
                        if (IsProjectLoaded == true)
                        {
                            // Both files must be present before the entry can be stored.
                            if (IsProjectCRCLoaded == true)
                            { 
                                //Command can be execute.
                                return true;
                            }
                        }
                    }
                }
            }

            //Command can't be execute.
            return false;
        }

        /// <summary>
        /// Command for Ok.
        /// </summary>
        /// <param name="obj">Window as object.</param>
        private void Ok(object obj)
        {
            //Save to database.
            CDBConnector.Add_ProjectEntry(_cSQLBootproject);

            //Message box.
            MessageBox.Show("The new device is successfull added into the database!", "Info", MessageBoxButton.OK, MessageBoxImage.Information);

            //Make the dialog return with true.
            ((Window)obj).DialogResult = true;
            ((Window)obj).Close();
        }

        /// <summary>
        /// Command for loading the CRC file.
        /// </summary>
        /// <param name="obj">Null</param>
        private void ProjectCRCLoad(object obj)
        {
            //Create dialog.
            OpenFileDialog cOpenFileDialog = new OpenFileDialog();

            //Set file fileer.
            cOpenFileDialog.Filter += "CRC files (*.crc)|*.crc";
            // A dialog that is cancelled or closed returns false or null, and in that case the
            // stored bytes stay as they were.
            bool? result = cOpenFileDialog.ShowDialog();

            //Input ok.
            if(result == true)
            {
                // Read errors are shown to the user. The previous CRC bytes and the Ok state are
                // then left unchanged.
                try
                {
                    //Set the bytes in the database member.
                    _cSQLBootproject.BootprojectCRC = File.ReadAllBytes(cOpenFileDialog.FileName);

                    //Inform the UI.
                    PropChanged("IsProjectCRCLoaded");

                    //Reevaluate all commands.
                    Command_Ok.OnCanExecuteChanged();
                }
                catch (Exception UnexpectedException)
                {
                    //Message text with error description for the user.
                    var msgText = "Error while reading the CRC project file: " + UnexpectedException.Message;

                    //Message box for the user.
                    MessageBox.Show(msgText, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Command for loading the boot project.
        /// </summary>
        /// <param name="obj">Null</param>
        private void ProjectLoad(object obj)
        {
            //Create dialog.
            OpenFileDialog cOpenFileDialog = new OpenFileDialog();

            //Set file fileer.
            cOpenFileDialog.Filter += "Application files (*.app)|*.app";
            // A dialog that is cancelled leaves any application file loaded before in place.
            bool? result = cOpenFileDialog.ShowDialog();

            //Input ok.
            if (result == true)
            {
                // When the read fails, nothing is assigned, so IsProjectLoaded keeps its old
                // value.
                try
                {
                    //Set the bytes in the database member.
                    _cSQLBootproject.Bootproject = File.ReadAllBytes(cOpenFileDialog.FileName);

                    //Inform the UI.
                    PropChanged("IsProjectLoaded");

                    //Reevaluate all commands.
                    Command_Ok.OnCanExecuteChanged();
                }
                catch (Exception UnexpectedException)
                {
                    //Message text with error description for the user.
                    var msgText = "Error while reading the project file: " + UnexpectedException.Message;

                    //Message box for the user.
                    MessageBox.Show(msgText, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        #endregion Command
    }
}
