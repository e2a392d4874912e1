using System;
using System.Windows;
using TelecontrolCore.Data;
using TelecontrolCore.View;

namespace TelecontrolCore
{
    /// <summary>
    /// The standalone program: runs the shared start-up, shows the main window and saves the
    /// application settings when it ends.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            // The application comes first, so pack URIs of the resources can be resolved while the
            // property model and the views are loaded.
            App cApp = new App();

            CDataManager.StartUp();

            MainWindow wndMain = new MainWindow();
            cApp.MainWindow = wndMain;
            cApp.Run(wndMain);

            CDataManager.ShutDown();
        }
    }
}
