using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Protocol;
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
        /// Shows the current project: its tree follows the project's updates, and the selected
        /// node becomes the project's selected element. A host may still set another TreeView.
        /// </summary>
        public UIProjectTree()
        {
            this.InitializeComponent();

            CProject cProject = CDataManager.ProjectList.Current;
            CTreeView cTreeView = new CTreeView();

            cTreeView.SelectionChanged += cMember =>
            {
                if (cMember.IsSelected)
                    cProject.SelectedElement = cMember.RefElement;
            };

            cProject.ProjectUpdated += (eEvent, itfElement) =>
            {
                switch (eEvent)
                {
                    case CProject.ENUM_Event.Add:
                        cTreeView.AddObject(itfElement);
                        break;
                    case CProject.ENUM_Event.Remove:
                        cTreeView.RemoveObject(itfElement.Parent, itfElement);
                        break;
                    case CProject.ENUM_Event.Clear:
                        cTreeView.Clear();
                        break;
                }
            };

            // The Delete key removes the selected element, as far as CProject allows it; the tree
            // follows through ProjectUpdated.
            tvMain.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Delete && CDataManager.ProjectList.Current.SelectedElement != null)
                {
                    CDataManager.ProjectList.Current.Remove(CDataManager.ProjectList.Current.SelectedElement);
                    CDataManager.IsDirty();
                }
            };

            cTreeView.Show(cProject);
            this.TreeView = cTreeView;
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
