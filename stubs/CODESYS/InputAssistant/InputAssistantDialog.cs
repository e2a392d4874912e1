// Stand-in for the CODESYS host's input assistant window: a plain Windows Forms list to pick from.
using System.Windows.Forms;

namespace _3S.CoDeSys.InputAssistant
{
    internal static class InputAssistantDialog
    {
        /// <summary>Returns the chosen entry, or null when the dialog is cancelled.</summary>
        public static string Choose(string sTitle, string[] aEntries, IWin32Window owner)
        {
            using (var form = new Form { Text = sTitle, Width = 360, Height = 400, StartPosition = FormStartPosition.CenterParent })
            {
                var list = new ListBox { Dock = DockStyle.Fill };
                list.Items.AddRange(aEntries);
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                list.DoubleClick += (s, e) => { if (list.SelectedItem != null) form.DialogResult = DialogResult.OK; };
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;

                return form.ShowDialog(owner) == DialogResult.OK ? list.SelectedItem as string : null;
            }
        }
    }
}
