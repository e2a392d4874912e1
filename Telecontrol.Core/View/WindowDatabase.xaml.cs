namespace TelecontrolCore.View {
    
    
    /// <summary>
    /// WindowDatabase
    /// </summary>
    public partial class WindowDatabase : System.Windows.Window {
        
        /// <summary>
        /// Grid columns bind Name, OrderNum, Version and Firmware, so the items need those
        /// properties.
        /// </summary>
        public WindowDatabase() {
            InitializeComponent();

            Data.Language.CLanguageModel.SetLanguage(this);

            // Grid columns are not controls, so SetLanguage does not reach their headers.
            dgDatabase_Name.Header = Data.Language.CLanguageModel.GetText("dgDatabase_Name");
            dgDatabase_OrderNum.Header = Data.Language.CLanguageModel.GetText("dgDatabase_OrderNum");
            dgDatabase_Version.Header = Data.Language.CLanguageModel.GetText("dgDatabase_Version");
            dgDatabase_Firmware.Header = Data.Language.CLanguageModel.GetText("dgDatabase_Firmware");
        }
    }
}
