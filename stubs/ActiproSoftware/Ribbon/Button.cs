// Stand-in for the Actipro WPF ribbon controls (ActiproSoftware.Windows.Controls.Ribbon.Controls):
// only the types and members this project uses.
namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>A ribbon button.</summary>
    public class Button : System.Windows.Controls.Button
    {
    }
}
