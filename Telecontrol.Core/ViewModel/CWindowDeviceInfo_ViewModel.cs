using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.SSH;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel
{
    /// <summary>
    /// ViewModel for connection.
    /// </summary>
    class CWindowDeviceInfo_ViewModel : CBaseViewModel
    {
        #region Property

        /// <summary>
        /// IP-address of the device.
        /// </summary>
        public string IPAddess { get; set; }

        /// <summary>
        /// Device user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password of the device.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The device info object.
        /// </summary>
        public CDeviceInfo DeviceInfo { get; set; } = new CDeviceInfo();

        /// <summary>
        /// Command for the ok button..
        /// </summary>
        public CCommand Command_Ok { get; set; }

        /// <summary>
        /// Command for the app upload button
        /// </summary>
        public CCommand Command_AppUpload { get; set; }

        /// <summary>
        /// Command for setting the correct runtime.
        /// </summary>
        public CCommand Command_RuntimeChange { get; set; }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Ini the view model.
        /// </summary>
        public CWindowDeviceInfo_ViewModel()
        {
            //Ini the commands.
            Command_Ok =             new CCommand(OK);
            // Upload is allowed only while DeviceInfo reports no device error.
            Command_AppUpload =     new CCommand(AppUpload, CanAppUpload);
            Command_RuntimeChange = new CCommand(RuntimeChange);
        }

        #endregion Constructor

        #region Method

        /// <summary>
        /// Method for geting the correct device info.
        /// </summary>
        public void GetDeviceInfo()
        {
            //Get the device info.
            CSSHApplication cSSHApplication = new CSSHApplication(IPAddess, UserName, Password);
            // This replaces the whole object instead of updating it, so bindings need a change
            // notification for the property itself.
            DeviceInfo = cSSHApplication.GetDeviceInfo();

            //Inform ui.
            PropChanged(nameof(DeviceInfo));
            // nameof gives just "OrderNum", so this raises a change for a property of that name on
            // the view model.
            PropChanged(nameof(DeviceInfo.OrderNum));
        }

        #endregion Method

        #region Command 

        /// <summary>
        /// Command for ok button.
        /// </summary>
        /// <param name="obj">The parent as window.</param>
        private void OK(object obj)
        {
             ((Window)obj).Close();
        }

        /// <summary>
        /// Check if application upload can be performed.
        /// </summary>
        /// <param name="obj">Null.</param>
        /// <returns>Can performe app upload.</returns>
        private bool CanAppUpload(object obj)
        {
            //Check if we have a device info.
            return DeviceInfo.DeviceError == false;
        }

        /// <summary>
        /// Command for app upload button
        /// </summary>
        /// <param name="obj">The parent as window.</param>
        private void AppUpload(object obj)
        {
           //Change cursor.
            ((Window)obj).Cursor = Cursors.AppStarting;
  
            //Check user input.
            if (System.Windows.Forms.MessageBox.Show(
                CLanguageModel.GetText("msgDeviceBootprojectDownload", "", "", "", ""),
                CLanguageModel.GetText("msgWarning", "", "", "", ""),
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Warning
            ) == System.Windows.Forms.DialogResult.Yes)
            {
                //Upload bootporject to device.
                CSSHApplication cSSHApplication = new CSSHApplication(IPAddess, UserName, Password);
                // A new SSH helper is built with the current credentials for each upload. Nothing
                // is kept from GetDeviceInfo.
                cSSHApplication.SCPUploadApplication();
            }

            //Change cursor.
            ((Window)obj).Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Command for runtime change.
        /// </summary>
        /// <param name="obj">Null</param>
        private void RuntimeChange(object obj)
        {
            // The whole URL is handed to the browser as one quoted argument. The path and fragment
            // open the runtime configuration page.
            StartBrowser(GetDefaultWebBrowser(), "https://" + IPAddess + "/wbm/index.php#rts_configuration");
        }

        #endregion Command 
        #region Help Method

        /// <summary>
        /// Get the path of the default web browser.
        /// </summary>
        /// <returns>The browser path or null.</returns>
        private string GetDefaultWebBrowser()
        {
            // The default handler for http is read from HKEY_CLASSES_ROOT, using the unnamed
            // default value of the key.
            string browser = @"\http\shell\open\command"; // Browser path
            using(RegistryKey key = Registry.ClassesRoot.OpenSubKey(browser))
            {
                if(key != null)
                {
                    // A missing or empty value falls through to null.
                    string value = key.GetValue(string.Empty) as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        // A command that starts with a quote has a quoted exe path, which may
                        // contain spaces. For "C:\P F\b.exe" -1 -- "%1" the result is C:\P
                        // F\b.exe.
                        if (value.First() == '"')
                        {
                            return value.Split('"')[1];
                        }
                        else
                        {
                            // An unquoted command is cut at the first space. For b.exe %1 the
                            // result is b.exe.
                            return value.Split(' ')[0];
                        }
                    }
                }
            }
            // A null result makes Process.Start throw inside StartBrowser, and that turns into
            // false.
            return null;
        }

        /// <summary>
        /// Start the browser.
        /// </summary>
        /// <param name="FileName">File to open.</param>
        /// <param name="Args">Arguments.</param>
        /// <returns>Operation was successful.</returns>
        private bool StartBrowser(string FileName, string Args)
        {
            // Every failure, including a null FileName, is swallowed. The caller only gets false
            // back.
            try
            {
                //Quotes would end the quoted argument early.
                string sArgs = (Args ?? string.Empty).Replace("\"", string.Empty);

                // The argument is wrapped in quotes so that the browser receives the URL as a
                // single argument.
                System.Diagnostics.Process.Start(FileName, "\"" + sArgs + "\"");
                return true;
            }
            catch(Exception) { }

            return false;
        }

        #endregion Help Method
    }
}
