using System.ComponentModel;
using System.Windows;
using TelecontrolCore.Data;

namespace TelecontrolCore.View
{
    /// <summary>
    /// Main window of the standalone program. The shared start-up must have run before it is
    /// created, because the views read the current project and mapping.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            Title = CDataManager.C_PRG_NAME;
            CDataManager.AppProperties.AppNameChanged += sName =>
                Title = string.IsNullOrEmpty(sName) ? CDataManager.C_PRG_NAME : CDataManager.C_PRG_NAME + " - " + sName;

            // Last position and size from the application settings.
            WindowStartupLocation = WindowStartupLocation.Manual;
            Top = CDataManager.AppProperties.WindowPos_Top;
            Left = CDataManager.AppProperties.WindowPos_Left;
            Height = CDataManager.AppProperties.WindowPos_Height;
            Width = CDataManager.AppProperties.WindowPos_Width;
            if (CDataManager.AppProperties.WindowPos_Maximized)
                WindowState = WindowState.Maximized;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A maximized window keeps its normal bounds in RestoreBounds.
            Rect rcBounds = WindowState == WindowState.Normal ? new Rect(Left, Top, Width, Height) : RestoreBounds;
            CDataManager.AppProperties.WindowPos_Top = rcBounds.Top;
            CDataManager.AppProperties.WindowPos_Left = rcBounds.Left;
            CDataManager.AppProperties.WindowPos_Height = rcBounds.Height;
            CDataManager.AppProperties.WindowPos_Width = rcBounds.Width;
            CDataManager.AppProperties.WindowPos_Maximized = WindowState == WindowState.Maximized;
        }
    }
}
