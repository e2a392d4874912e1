using ActiproSoftware.Windows.Controls.Grids;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Status;

namespace TelecontrolCore.View.UserInterface
{
    /// <summary>
    /// Interaction logic for UIStatusLogging.xaml
    /// </summary>
    public partial class UIStatusLogging : UserControl
    {
        #region Constructor

        /// <summary>
        /// Ini the ui element.
        /// </summary>
        public UIStatusLogging()
        {
            //Initialize the ui.
            InitializeComponent();

            //Add event for setting the correct language.
            CDataManager.AppProperties.CurrentLanguageChanged += Event_CurrentLanguageChanged;

            //Set currenct language manual.
            Event_CurrentLanguageChanged(null, null);
        }

        #endregion Constructor

        #region ListViewEvent

        /// <summary>
        /// Event that the list view size has changed.
        /// </summary>
        /// <param name="sender">The list view.</param>
        /// <param name="e">Empty event.</param>
        private void lvStatusLoggingListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Sender is the list view.
            ListView cListView = sender as ListView;

            //Get the grid view for resizing the columns.
            GridView cGridView = cListView.View as GridView;

            //No we need the actual window size.
            double dGridWith = cListView.ActualWidth - SystemParameters.VerticalScrollBarWidth;

            //We don't want to change the width of the last
            //element in this grind view, because this have to show the error
            //description.
            for(int i = 0; i < cGridView.Columns.Count - 1; i++)
            {
                // Every column except the last keeps its own width. For example, with a 600 wide
                // list, a scroll bar of 17 and three columns of 50, 80 and 120, there are 333 left
                // over.
                dGridWith -= cGridView.Columns[i].ActualWidth;
            }

            //Set the width of the last column to the
            //avilable space.
            cGridView.Columns[cGridView.Columns.Count - 1].Width = dGridWith - 10;
        }

        /// <summary>
        /// Event that the user is double clicking the list view.
        /// </summary>
        /// <param name="sender">The list view.</param>
        /// <param name="e">Empty event.</param>
        private void lvStatusLoggingListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //Is there a selected element and is seleced element a status.
            if(lvStatusLoggingListView.SelectedItem != null && lvStatusLoggingListView.SelectedItem is CStatus)
            {
                //Get the status object.
                CStatus cStatus = lvStatusLoggingListView.SelectedItem as CStatus;

                //Is the error has a source and the source is a streaming element.
                if(cStatus.Source != null && cStatus.Source is IBaseElement)
                {
                    //Select the element in the tree view.
                    ((IBaseElement)cStatus.Source).TreeViewMember.IsSelected = true;
                }
            }
        }

        #endregion ListViewEvent

        #region Method

        /// <summary>
        /// Event that the user have changed the current language.
        /// </summary>
        /// <param name="sender">The source that initialize the event.</param>
        /// <param name="e">Empty event args.</param>
        private void Event_CurrentLanguageChanged(object sender, EventArgs e)
        {
            //Column header names.
            dgvColumn_StatusLogging_Nr.Header =             CLanguageModel.GetText("dgvColumn_StatusLogging_Nr", "", "", "", "");
            // These headers are set again on each language change. Only the columns named here get
            // a translated header.
            dgvColumn_StatusLogging_Description.Header =    CLanguageModel.GetText("dgvColumn_StatusLogging_Description", "", "", "", "");

            //Sontext menu entries.
            uiStatusLogging_Clear.Header = CLanguageModel.GetText("uiStatusLogging_Clear", "", "", "", "");

            // Keys are the x:Name values of the controls so the language file can be matched by
            // name.
            dgvColumn_StatusLogging_Time.Header = CLanguageModel.GetText("dgvColumn_StatusLogging_Time", "", "", "", "");
        }

        #endregion Method
    }
}
