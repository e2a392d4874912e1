namespace TelecontrolCore.View {
    
    
    /// <summary>
    /// WindowAddDevice
    /// </summary>
    public partial class WindowAddDevice : System.Windows.Window {
        
        /// <summary>
        /// InitializeComponent must run first: it builds the XAML tree and assigns the named fields
        /// like tbxwinAddDevice_Name.
        /// </summary>
        public WindowAddDevice() {
            InitializeComponent();
        }
    }
}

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
        }
    }
}
