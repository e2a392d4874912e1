using ActiproSoftware.Windows.Controls.Grids;
using System;
using System.Windows.Controls;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Language;

namespace TelecontrolCore.View.UserInterface
{
    /// <summary>
    /// Interaction logic for UISignalMapping.xaml
    /// </summary>
    public partial class UISignalMapping : UserControl
    {
        #region Constructor & Destructor

        /// <summary>
        /// Initialize the ui object.
        /// </summary>
        public UISignalMapping()
        {
            //Initialize the component
            InitializeComponent();

            //Add event for setting the correct language.
            CDataManager.AppProperties.CurrentLanguageChanged += Event_CurrentLanguageChanged;

            //Set currenct language manual.
            Event_CurrentLanguageChanged(null, null);
        }

        #endregion Constructor & Destructor

        #region Method

        /// <summary>
        /// Event that the user have changed the current language.
        /// </summary>
        /// <param name="sender">The source that initialize the event.</param>
        /// <param name="e">Empty event args.</param>
        private void Event_CurrentLanguageChanged(object sender, EventArgs e)
        {
            //Column header names.
            tlcSignalMapping_Item.Header =          CLanguageModel.GetText("tlcSignalMapping_Item", "", "", "", "");
            // The header lookups pass empty strings for the four extra GetText arguments, because
            // these headers have no placeholders to fill.
            tlcSignalMapping_Variable.Header =      CLanguageModel.GetText("tlcSignalMapping_Variable", "", "", "", "");
            tlcSignalMapping_PreProcess.Header =    CLanguageModel.GetText("tlcSignalMapping_PreProcess", "", "", "", "");
            tlcSignalMapping_Type.Header =          CLanguageModel.GetText("tlcSignalMapping_Type", "", "", "", "");

            //Tool toops.
            tbtnSignalMapping_Filter_BI.ToolTip =       CLanguageModel.GetToolTip("tbtnSignalMapping_Filter_BI", "", "");
            // Tooltips use GetToolTip with two extra arguments, not GetText with four. Each key
            // matches the name of the x:Name of a filter button.
            tbtnSignalMapping_Filter_BO.ToolTip =       CLanguageModel.GetToolTip("tbtnSignalMapping_Filter_BO", "", "");
            tbtnSignalMapping_Filter_AI.ToolTip =       CLanguageModel.GetToolTip("tbtnSignalMapping_Filter_AI", "", "");
            tbtnSignalMapping_Filter_AO.ToolTip =       CLanguageModel.GetToolTip("tbtnSignalMapping_Filter_AO", "", "");
            tbtnSignalMapping_Filter_Local.ToolTip =    CLanguageModel.GetToolTip("tbtnSignalMapping_Filter_Local", "", "");

            #region Set Language

            // Last line of the event.
            // This will change all the language in the UI that is defined in xml file.
            CLanguageModel.SetLanguage(this);

            #endregion Set Language
        }

        #endregion Method
    }
}
