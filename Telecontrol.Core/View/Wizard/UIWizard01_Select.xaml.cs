using System.Windows.Controls;

namespace TelecontrolCore.View.Wizard
{
    /// <summary>
    /// First step of the wizard.
    /// </summary>
    public partial class UIWizard01_Select : UserControl
	{
		public UIWizard01_Select()
		{
			InitializeComponent();

			Data.Language.CLanguageModel.SetLanguage(this);
		}

		/// <summary>
		/// View model of this control.
		/// </summary>
		public ViewModel.MVVM.IWizard ViewModel
		{
			// Resolves "_cViewModel" through the resource lookup, so the result depends on which
			// resource that key reaches from this control.
			get { return (ViewModel.Wizard.CUIWizard01_Select_ViewModel)FindResource("_cViewModel"); }
		}
	}
}
