// Stand-in for the string resources of the Actipro WPF controls (ActiproSoftware.Products.Shared and
// ActiproSoftware.Products.Docking): only the types and members this project uses.
using System.Collections.Generic;

namespace ActiproSoftware.Products.Shared
{
    /// <summary>Names of the texts of the shared window commands.</summary>
    public enum SRName
    {
        UICommandCloseWindowText,
        UICommandMaximizeWindowText,
        UICommandMinimizeWindowText,
        UICommandRestoreWindowText
    }

    /// <summary>The shared texts that the application replaces, by name.</summary>
    public static class SR
    {
        private static readonly Dictionary<string, string> CustomStrings = new Dictionary<string, string>();

        public static void SetCustomString(string name, string value)
        {
            CustomStrings[name] = value;
        }
    }
}

namespace ActiproSoftware.Products.Docking
{
    /// <summary>Names of the texts of the docking window commands.</summary>
    public enum SRName
    {
        UICommandCloseWindowText,
        UICommandMakeDockedWindowText,
        UICommandMakeDocumentWindowText,
        UICommandMakeFloatingWindowText,
        UICommandToggleWindowAutoHideStateText,
        UIToolWindowContainerToggleAutoHideButtonToolTip
    }

    /// <summary>The docking texts that the application replaces, by name.</summary>
    public static class SR
    {
        private static readonly Dictionary<string, string> CustomStrings = new Dictionary<string, string>();

        public static void SetCustomString(string name, string value)
        {
            CustomStrings[name] = value;
        }
    }
}
