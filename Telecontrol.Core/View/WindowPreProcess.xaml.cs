using System.Windows;

namespace TelecontrolCore.View
{
    #region WindowPreProcess

    public partial class WindowPreProcess : Window 
	{
		public static readonly DependencyProperty SignalProperty = DependencyProperty.Register("Signal", typeof(ViewModel.CPreProcessProperties), typeof(WindowPreProcess));
		public ViewModel.CPreProcessProperties Signal
		{
			get { return (ViewModel.CPreProcessProperties)GetValue(SignalProperty); }
			// Assigning from code also pushes the value to the view model resource and to the
			// property box, which registers at once (an ElementName binding attaches only after the
			// caller has raised ShowFrameProperties); a binding that sets the dependency property
			// directly bypasses this setter and leaves both unchanged.
			set { SetValue(SignalProperty, value); ((ViewModel.CWindowPreProcess_ViewModel)FindResource("_cViewModel")).Signal = value; winPreProcess_PropertyBox.ListEvent = value; }
		}

		public WindowPreProcess()
		{
			InitializeComponent();
		
			Data.Language.CLanguageModel.SetLanguage(this);
		}
	} 
	#endregion
}
