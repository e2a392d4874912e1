/*
 * Keeps a password box and the view model's Password in step by hand, because a PasswordBox's
 * Password cannot be data-bound. It also switches the window's title, texts and image to download
 * mode when asked. The view model is the shared "_cViewModel" resource, and callers set Upload
 * after construction.
 */
using System;
using System.Windows;

namespace TelecontrolCore.View
{
    public partial class WindowUpDownload : Window 
	{
		public WindowUpDownload()
		{
			InitializeComponent();

			Data.Language.CLanguageModel.SetLanguage(this);

			ViewModel.CWindowUpDownload_ViewModel cViewModel = (ViewModel.CWindowUpDownload_ViewModel)FindResource("_cViewModel");
			// Subscribing before the first copy means later changes made by the view model also
			// reach the box.
			cViewModel.PasswordChanged += CViewModel_PasswordChanged;
			pwbxwinUpDownload_Password.Password = cViewModel.Password;
		}

		private void CViewModel_PasswordChanged(string obj)
		{
			pwbxwinUpDownload_Password.Password = obj;
		}

		public bool Upload 
		{
			set 
			{
				ViewModel.CWindowUpDownload_ViewModel cViewModel = (ViewModel.CWindowUpDownload_ViewModel)FindResource("_cViewModel");
				cViewModel.Upload = value;

				// Only the download case changes anything; with true the texts and image stay as
				// they already are.
				if (!cViewModel.Upload)
				{
					// Setup window for download

					Title = Data.Language.CLanguageModel.GetText("winUpDownload_Download");
					lblwinUpDownload_General.Content = Data.Language.CLanguageModel.GetText("lblwinUpDownload_General_Download");
					btnwinUpDownload_UpDownload.Content = Data.Language.CLanguageModel.GetText("btnwinUpDownload_UpDownload_Download");
					imgGeneral.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Telecontrol.Core;component/Resources/Ribbon_Download.png", UriKind.Relative));
				}
			}
		}

		/// <summary>
		/// Copies each edit of the box into the view model. This is the reverse direction of
		/// CViewModel_PasswordChanged.
		/// </summary>
		private void NewPassword_PasswordChanged(object sender, RoutedEventArgs e)
		{
			((ViewModel.CWindowUpDownload_ViewModel)FindResource("_cViewModel")).Password= pwbxwinUpDownload_Password.Password;
		}
	} 
}
