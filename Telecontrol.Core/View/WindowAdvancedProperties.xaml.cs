using System.Windows;

namespace TelecontrolCore.View
{
    /// <summary>
    /// Edits the properties that an element lists under a named window (for example
    /// AdvancedIEC60870Properties), which the property box itself does not show. Opened by the
    /// property box's FrameButton.
    /// </summary>
    public partial class WindowAdvancedProperties : Window
    {
        public static readonly DependencyProperty AdvancedPropertiesProperty = DependencyProperty.Register("AdvancedProperties", typeof(ViewModel.CAdvancedProperties), typeof(WindowAdvancedProperties));
        public ViewModel.CAdvancedProperties AdvancedProperties
        {
            get { return (ViewModel.CAdvancedProperties)GetValue(AdvancedPropertiesProperty); }
            // Also handed to the view model, whose OK writes the copy back to the element, and to
            // the property box, which registers at once (an ElementName binding attaches only after
            // the caller has raised ShowFrameProperties).
            set { SetValue(AdvancedPropertiesProperty, value); ((ViewModel.CWindowAdvancedProperties_ViewModel)FindResource("_cViewModel")).AdvancedProperties = value; winAdvancedProperties_PropertyBox.ListEvent = value; }
        }

        public WindowAdvancedProperties()
        {
            InitializeComponent();

            Data.Language.CLanguageModel.SetLanguage(this);
        }
    }
}
