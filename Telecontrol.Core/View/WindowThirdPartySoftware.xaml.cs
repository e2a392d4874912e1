/*
 * Shows a window that only loads its layout and applies the current language.
 */
using System.Windows;

namespace TelecontrolCore.View
{
    public partial class WindowThirdPartySoftware : Window 
	{
		public WindowThirdPartySoftware()
		{
			InitializeComponent();

			Data.Language.CLanguageModel.SetLanguage(this);
		}
	}
}
