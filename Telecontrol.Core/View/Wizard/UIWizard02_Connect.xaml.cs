/*
 * Connection step of the wizard. Its password box and the view model's Password are mirrored by
 * hand in both directions, because the box's Password cannot be bound. The view model is fetched
 * from the "_cViewModel" resource and is also exposed through the IWizard property.
 */
using System.Windows.Controls;

namespace TelecontrolCore.View.Wizard
{
    /// <summary>
    /// Second step of the wizard.
    /// </summary>
    public partial class UIWizard02_Connect : UserControl
	{
		public UIWizard02_Connect()
		{
			InitializeComponent();

			Data.Language.CLanguageModel.SetLanguage(this);

			ViewModel.Wizard.CUIWizard02_Connect_ViewModel cViewModel = (ViewModel.Wizard.CUIWizard02_Connect_ViewModel)FindResource("_cViewModel");
			// Hooked before the initial copy so that changes the view model makes after
			// construction also update the box.
			cViewModel.PasswordChanged += CViewModel_PasswordChanged;
			pwbxwinWizard02_Connect_Password.Password = cViewModel.Password;
		}

		#region Properties

		private void CViewModel_PasswordChanged(string obj)
		{
			pwbxwinWizard02_Connect_Password.Password = obj;
		}

		/// <summary>
		/// View model of this control.
		/// </summary>
		public ViewModel.MVVM.IWizard ViewModel
		{
			get
			{
				return (ViewModel.Wizard.CUIWizard02_Connect_ViewModel)FindResource("_cViewModel");
			}
		}

		#endregion

		/// <summary>
		/// Writes each edit of the box back into the view model's Password.
		/// </summary>
		private void NewPassword_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			((ViewModel.Wizard.CUIWizard02_Connect_ViewModel)FindResource("_cViewModel")).Password = pwbxwinWizard02_Connect_Password.Password;
		}
	}
}
