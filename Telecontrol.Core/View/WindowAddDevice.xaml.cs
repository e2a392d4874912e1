/*
 * Window whose constructor builds its XAML content, then sets its texts through the shared
 * language model.
 */
namespace TelecontrolCore.View {
    
    
    /// <summary>
    /// WindowAddDevice
    /// </summary>
    public partial class WindowAddDevice : System.Windows.Window {
        
        public WindowAddDevice() {
            InitializeComponent();

            // Called after InitializeComponent, so the window's controls exist when their texts
            // are set.
            Data.Language.CLanguageModel.SetLanguage(this);
        }
    }
}
