using System.Windows;
using TelecontrolCore.Data.CSV;
using TelecontrolCore.Data.Language;

namespace TelecontrolCore.View
{
    /// <summary>
    /// Asks how a CSV file is loaded into the project: replace, suspend or cancel.
    /// </summary>
    public partial class WindowCSVLoad : Window
    {
        public WindowCSVLoad()
        {
            InitializeComponent();

            CLanguageModel.SetLanguage(this);
        }

        /// <summary>
        /// The choice of the user; closing the window by its frame leaves Cancel.
        /// </summary>
        public Enum_LoadType Result
        {
            get { return ((ViewModel.CWindowCSVLoad_ViewModel)FindResource("_cViewModel")).Result; }
        }
    }
}
