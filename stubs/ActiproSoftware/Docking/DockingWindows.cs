// Stand-in for the Actipro WPF docking controls (ActiproSoftware.Windows.Controls.Docking):
// only the types and members this project uses.
using System;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking
{
    [Flags]
    public enum DockingWindowState
    {
        Docked = 1,
        Document = 2,
        Floating = 4
    }

    /// <summary>A tab that hosts a docking window.</summary>
    public class AdvancedTabItem : TabItem
    {
    }

    /// <summary>A docking window shown as a document; it can be floated.</summary>
    public class DocumentWindow : ContentControl
    {
        public DockingWindowState State { get; private set; } = DockingWindowState.Document;

        public void Float()
        {
            State = DockingWindowState.Floating;
        }
    }
}
