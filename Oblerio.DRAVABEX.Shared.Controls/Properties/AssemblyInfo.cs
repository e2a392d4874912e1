using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://standardcontrols.oblerio.com/wpf", "Oblerio.DRAVABEX.Shared.Controls.StandardControls")]
