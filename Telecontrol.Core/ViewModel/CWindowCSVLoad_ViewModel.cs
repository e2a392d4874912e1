using System.Windows;
using TelecontrolCore.Data;
using TelecontrolCore.Data.CSV;
using TelecontrolCore.Data.Language;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel
{
    /// <summary>
    /// View model for the CSV load window.
    /// </summary>
    class CWindowCSVLoad_ViewModel
    {
        #region Property

        /// <summary>
        /// Result from the dialog.
        /// </summary>
        public Enum_LoadType Result { get; private set; }

        /// <summary>
        /// Command for cancel.
        /// </summary>
        public CCommand Command_Cancel { get; set; }

        /// <summary>
        /// Command for replace.
        /// </summary>
        public CCommand Command_Replace { get; set; }

        /// <summary>
        /// Command for suspend.
        /// </summary>
        public CCommand Command_Suspend { get; set; }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Ini view model.
        /// </summary>
        public CWindowCSVLoad_ViewModel()
        {
            // None of these commands has a can-execute check, so every button is always enabled.
            Command_Cancel =    new CCommand(Cancel);
            Command_Replace =   new CCommand(Replace);
            Command_Suspend =   new CCommand(Suspend);
        }

        #endregion Constructor

        #region Command

        /// <summary>
        /// Comamnd for cancel the selection.
        /// </summary>
        /// <param name="obj">The current window.</param>
        private void Cancel(object obj)
        { 
            // The Result is set before Close so that the caller can read it after the dialog
            // returns. Closing through the window frame leaves Result at the enum default.
            Result = Enum_LoadType.Cancel;
            ((Window)obj).Close();
        }

        /// <summary>
        /// Comamnd for replace the selection.
        /// </summary>
        /// <param name="obj">The current window.</param>
        private void Replace(object obj)
        {
            Result = Enum_LoadType.Replace;
            ((Window)obj).Close();
        }

        /// <summary>
        /// Comamnd for suspend the selection.
        /// </summary>
        /// <param name="obj">The current window.</param>
        private void Suspend(object obj)
        {
            Result = Enum_LoadType.Suspend;
            ((Window)obj).Close();
        }

        #endregion Command
    }
}
