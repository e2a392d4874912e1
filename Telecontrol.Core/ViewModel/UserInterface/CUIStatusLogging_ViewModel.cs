using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using TelecontrolCore.Data;
using TelecontrolCore.ViewModel.MVVM;
using System.Windows.Threading;
using TelecontrolCore.Data.Status;

namespace TelecontrolCore.ViewModel.UserInterface
{
	/// <summary>
	/// Keeps the status message list shown in the grid, newest first.
	/// </summary>
	class CUIStatusLogging_ViewModel
	{

		#region Public Property

		/// <summary>
		/// statuslogging commands
		/// </summary>
		public CCommand Command_ClearAll { get; set; }

		//All available Logs containing all information.
		public ObservableCollection<CStatus> StatusLoggingList { get; set; } = new ObservableCollection<CStatus>();

		/// <summary>
		/// Lock for thread sync
		/// </summary>
		private readonly object _syncLock = new object();
		#endregion

		#region Construktion

		public CUIStatusLogging_ViewModel()
		{
			//inside the data
			CDataManager.StatusLogging.NewStatus += Event_NewStatusMessage;
			CDataManager.StatusLogging.Cleared += StatusLogging_Cleared;


			Command_ClearAll = new CCommand(new Action<object>(ClearAll));

			//binding locks
			BindingOperations.EnableCollectionSynchronization(StatusLoggingList, _syncLock);
		}
		#endregion

		#region Events
		private void StatusLogging_Cleared()
		{
			ClearAll(null);
		}

		//Receive Statuslogging messages from Data and add to ObservableCollection
		private void Event_NewStatusMessage(ENUM_MSG_TYPE eType, Object oSource, string sMessage)
		{
			// Unknown message types keep a null image, so the message is listed without an icon.
			string sImageFile = null;
			switch (eType)
			{
				case ENUM_MSG_TYPE.ENUM_MSG_ERROR:
					sImageFile = @"Status_Error.gif";
					break;
				case ENUM_MSG_TYPE.ENUM_MSG_WARNING:
					sImageFile = @"Status_Warning.gif";
					break;
				case ENUM_MSG_TYPE.ENUM_MSG_INFO:
					sImageFile = @"Status_Info.gif";
					break;
				default:
					break;
			}

			try
			{
				// The running number is the count before insertion plus one, so the first message
				// gets 1; after ClearAll numbering restarts at 1. The list is changed under the lock
				// that the view shares, since messages come from worker threads too.
				lock (_syncLock)
				{
					CStatus statuslog = new CStatus(StatusLoggingList.Count + 1, DateTime.Now.ToString("HH:mm:ss"), oSource, sImageFile, null, sMessage);

					//write logging data to grid
					StatusLoggingList.Insert(0, statuslog);
				}
			}
			catch (Exception)
			{

			}
		}
		#endregion

		#region Command

		public void ClearAll(object obj)
		{
			//data inside the grid
			lock (_syncLock)
				StatusLoggingList.Clear();
		}
		#endregion
	}
}
