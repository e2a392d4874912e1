/*
 * Password-change step that keeps two boxes, the new password and its repetition, in step with the
 * view model's Password and PasswordRepeat. Edits flow from each box into its own property. The
 * starting values are copied in once by the constructor, and afterwards only the view model's
 * InitEvent writes to the boxes, clearing both.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelecontrolCore.View.Wizard
{
    /// <summary>
    /// Third step of the wizard.
    /// </summary>
    public partial class UIWizard03_ChangePassword : UserControl
	{
		public UIWizard03_ChangePassword()
		{
			InitializeComponent();

			Data.Language.CLanguageModel.SetLanguage(this);

			ViewModel.Wizard.CUIWizard03_ChangePassword_ViewModel cViewModel = (ViewModel.Wizard.CUIWizard03_ChangePassword_ViewModel)FindResource("_cViewModel");
			// There is no per-value change event here, so InitEvent is the only way the view model
			// can change the boxes after construction.
			cViewModel.InitEvent += CViewModel_InitEvent;
			pwbxwinWizard03_ChangePassword_Password.Password = cViewModel.Password;
			pwbxwinWizard03_ChangePassword_RepeatPassword.Password = cViewModel.PasswordRepeat;
		}

		#region Properties

		/// <summary>
		/// Only the boxes are cleared here; the view model's Password and PasswordRepeat are not
		/// assigned.
		/// </summary>
		private void CViewModel_InitEvent()
		{
			pwbxwinWizard03_ChangePassword_Password.Password = string.Empty;
			pwbxwinWizard03_ChangePassword_RepeatPassword.Password = string.Empty;
		}

		/// <summary>
		/// View model of this control.
		/// </summary>
		public ViewModel.MVVM.IWizard ViewModel
		{
			get
			{
				return (ViewModel.Wizard.CUIWizard03_ChangePassword_ViewModel)FindResource("_cViewModel");
			}
		}

		#endregion

		/// <summary>
		/// Each box writes only its own property, and the repeat box is handled separately by
		/// NewPassword_RepeatPasswordChanged.
		/// </summary>
		private void NewPassword_PasswordChanged(object sender, RoutedEventArgs e)
		{
			((ViewModel.Wizard.CUIWizard03_ChangePassword_ViewModel)FindResource("_cViewModel")).Password = pwbxwinWizard03_ChangePassword_Password.Password;
		}

		private void NewPassword_RepeatPasswordChanged(object sender, RoutedEventArgs e)
		{
			((ViewModel.Wizard.CUIWizard03_ChangePassword_ViewModel)FindResource("_cViewModel")).PasswordRepeat = pwbxwinWizard03_ChangePassword_RepeatPassword.Password;
		}
	}
}
