using System.Windows;
using TelecontrolCore.Data.Language;

namespace TelecontrolCore.View
{
    /// <summary>
    /// Shows what a device reports about itself; opened by the device properties view model with
    /// the connection the user entered.
    /// </summary>
    public partial class WindowDeviceInfo : Window
    {
        public WindowDeviceInfo(string sIP, string sUser, string sPassword)
        {
            InitializeComponent();

            CLanguageModel.SetLanguage(this);

            ViewModel.CWindowDeviceInfo_ViewModel cViewModel = (ViewModel.CWindowDeviceInfo_ViewModel)FindResource("_cViewModel");
            cViewModel.IPAddess = sIP;
            cViewModel.UserName = sUser;
            cViewModel.Password = sPassword;
            // Reads the device over SSH before the window is shown; the caller shows the wait
            // cursor meanwhile.
            cViewModel.GetDeviceInfo();
        }
    }
}
