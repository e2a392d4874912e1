using System.Windows;
using System.Windows.Controls;
using TelecontrolCore.ViewModel.TreeView;

namespace TelecontrolCore.View.UserInterface
{
    /// <summary>
    /// Interaction logic for UIProjectTree.xaml
    /// </summary>
    public partial class UIProjectTree : UserControl
    {
        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="TreeView"/> data context.
        /// </summary>
        public static readonly DependencyProperty TreeViewProperty =
            DependencyProperty.Register("TreeView", typeof(TelecontrolCore.ViewModel.TreeView.CTreeView), typeof(UIProjectTree));

        /// <summary>
        /// The TreeView dependency property is registered without metadata, so its default value is
        /// null and changing it runs no callback; the panel shows nothing until a host sets or
        /// binds it.
        /// </summary>
        public UIProjectTree()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Instance of the Treeview
        /// </summary>
        public TelecontrolCore.ViewModel.TreeView.CTreeView TreeView
        {
            get
            {
                // The cast assumes the stored value is a CTreeView or null, which the property
                // registration enforces.
                return (TelecontrolCore.ViewModel.TreeView.CTreeView)this.GetValue(TreeViewProperty);
            }
            set
            {
                this.SetValue(TreeViewProperty, value);
            }
        }
    }
}
