using System.Collections.Generic;
using System.Windows;
using TelecontrolCore.Data.SQL;
using TelecontrolCore.View;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel
{
    /// <summary>
    /// View model for the database management dialog.
    /// </summary>
    class CWindowDatabase_ViewModel : CBaseViewModel
    {
        #region Property

        /// <summary>
        /// List of all projects in table.
        /// </summary>
        public List<CSQLBootproject> Database { get; set; }

        /// <summary>
        /// Command for ok button..
        /// </summary>
        public CCommand Command_Ok { get; set; }
        
        /// <summary>
        /// Command for add button.
        /// </summary>
        public CCommand Command_Add { get; set; }

        /// <summary>
        /// Command for remove button.
        /// </summary>
        public CCommand Command_Remove { get; set; }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Ini the class
        /// </summary>
        public CWindowDatabase_ViewModel()
        {
            //Get the list.
            Database =  CDBConnector.Get_Overview();

            // Assign commands.
            Command_Ok =        new CCommand(Ok);
            // These commands have no can-execute checks. Remove guards its argument on its own.
            Command_Add =       new CCommand(Add);
            Command_Remove =    new CCommand(Remove);

        }

        #endregion Constructor

        #region Command

        /// <summary>
        /// Command for removing an entry from the database.
        /// </summary>
        /// <param name="obj">The selected item as CSQLBootproject..</param>
        private void Remove(object obj)
        {
            // Nothing happens for a null or foreign selection. After a delete the list is queried
            // again rather than edited in place.
            if (obj != null && obj is CSQLBootproject)
            {
                //Remove the entry.
                CDBConnector.Remove_ProjectEntry((CSQLBootproject)obj);

                //Info message.
                MessageBox.Show("The database entry is successful deleted!", "Info", MessageBoxButton.OK, MessageBoxImage.Information);

                //Update the list.
                Database = CDBConnector.Get_Overview();

                //Inform the ui.
                PropChanged(nameof(Database));
            }
        }

        /// <summary>
        /// Command for opening the add windows.
        /// </summary>
        /// <param name="obj">The owner as window object.</param>
        private void Add(object obj)
        {
            //Create add window.
            WindowAddDevice winAddDevice = new WindowAddDevice();

            //Set owner.
            winAddDevice.Owner = (Window)obj;

            //Open the dialog.
            winAddDevice.ShowDialog();

            //Update.
            Database = CDBConnector.Get_Overview();

            //Inform the ui.
            PropChanged(nameof(Database));
        }

        /// <summary>
        /// Command comand for the ok button.
        /// </summary>
        /// <param name="obj">The parentent as window</param>
        private void Ok(object obj)
        {
            ((Window)obj).DialogResult = true;
            ((Window)obj).Close();
        }

        #endregion Command
    }
}
