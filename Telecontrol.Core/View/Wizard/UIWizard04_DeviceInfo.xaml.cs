using System.Windows.Controls;

namespace TelecontrolCore.View.Wizard
{
    /// <summary>
    /// Fourth step of the wizard.
    /// </summary>
    public partial class UIWizard04_DeviceInfo : UserControl
	{
		public UIWizard04_DeviceInfo()
		{
			InitializeComponent();

			Data.Language.CLanguageModel.SetLanguage(this);
		}

		#region Properties

		/// <summary>
		/// View model of this control.
		/// </summary>
		public ViewModel.MVVM.IWizard ViewModel
		{
			get
			{
				// The cast means "_cViewModel" must resolve to CUIWizard04_DeviceInfo_ViewModel
				// here, or an InvalidCastException is thrown.
				return (ViewModel.Wizard.CUIWizard04_DeviceInfo_ViewModel)FindResource("_cViewModel");
			}
		}

		#endregion
	}
}
