using System.Windows;
using TelecontrolCore.Data.Language;

namespace TelecontrolCore.View
{
    /// <summary>
    /// Program information with the changelog, opened by the ribbon's Info button.
    /// </summary>
    public partial class WindowInfo : Window
    {
        public WindowInfo()
        {
            InitializeComponent();

            CLanguageModel.SetLanguage(this);

            // Grid columns are not controls, so SetLanguage does not reach their headers.
            dgwinInfo_Number.Header = CLanguageModel.GetText("dgwinInfo_Number");
            dgwinInfo_Version.Header = CLanguageModel.GetText("dgwinInfo_Version");
            dgwinInfo_Date.Header = CLanguageModel.GetText("dgwinInfo_Date");
            dgwinInfo_Author.Header = CLanguageModel.GetText("dgwinInfo_Author");
            dgwinInfo_Description.Header = CLanguageModel.GetText("dgwinInfo_Description");
        }
    }
}
