/*
 * Builds the tree of CTreeMember nodes that mirrors a project's element hierarchy. Each element
 * and its node are linked through TreeViewMember, so nodes can later be added or removed by
 * element. The Selected event of each node is relayed as SelectionChanged, and the double-click
 * command raises DoubleClick with the last selected node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.IEC60870.DataObject;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.TreeView
{
    public class CTreeView
    {
        public delegate void SelectionChanged_EventHandler(CTreeMember cRaiseMember);

        public event SelectionChanged_EventHandler SelectionChanged;
        public event SelectionChanged_EventHandler DoubleClick;
        public CTreeMember CurrentElement { get; set; }

        public MTObservableCollection<CTreeMember> UITree { get; private set; } = new MTObservableCollection<CTreeMember>();

        public CCommand Command_MouseDoubleClick { get; set; }

        public CTreeView()
        {
            // The command forwards to MouseDoubleClick, which reports CurrentElement rather than
            // the clicked node.
            Command_MouseDoubleClick = new CCommand(MouseDoubleClick);
        }

        public void MouseDoubleClick(object obj)
        {
            DoubleClick?.Invoke(CurrentElement);
        }

        public void Show(CProject cProject)
        {
            // Rebuilds from scratch and selects the first root node.
            UITree.Clear();

            this.CreateNode(cProject.GetMainElement(), null);

            if (UITree.Count > 0)
                UITree[0].IsSelected = true;
        }

        /// <summary>
        /// Depth first: each node is attached to its parent before its children are created, so
        /// child order follows the element's Subnodes. Only root nodes are expanded.
        /// </summary>
        private void CreateNode(IBaseElement itfEle, CTreeMember cParent)
        {
            var cNewTreeMember = new CTreeMember(itfEle);
            cNewTreeMember.Selected += Event_TreeMember_Selected;
            cNewTreeMember.Text = itfEle.Text;
            itfEle.TreeViewMember = cNewTreeMember;
            if (cParent == null)
                UITree.Add(cNewTreeMember);
            else
                cParent.Subnodes.Add(cNewTreeMember);

            foreach (var element in itfEle.Subnodes)
            {
                this.CreateNode(element, cNewTreeMember);
            }

            if (cParent == null)
                cNewTreeMember.IsExpanded = true;

        }

        private void Event_TreeMember_Selected(CTreeMember cRaiseMember)
        {
            // Handlers run before CurrentElement changes, so during SelectionChanged it still
            // holds the previous node.
            SelectionChanged?.Invoke(cRaiseMember);
            CurrentElement = cRaiseMember;
        }

        /// <summary>
        /// Creates and links a node for one new element. If the parent has no node yet, the new
        /// node is linked but placed nowhere in the tree.
        /// </summary>
        public void AddObject(IBaseElement itfEle)
        {
            var cNewTreeMember = new CTreeMember(itfEle);
            cNewTreeMember.Selected += Event_TreeMember_Selected;
            cNewTreeMember.Text = itfEle.Text;
            itfEle.TreeViewMember = cNewTreeMember;

            if (itfEle.Parent == null)
                UITree.Add(cNewTreeMember);
            else if (itfEle.Parent.TreeViewMember != null)
            {
                if(itfEle is IInfoObjectServer)
                {
                    // Information objects are grouped by runtime type. For siblings [A1,B1,A2,B2],
                    // a new A goes after A2 at index 3, giving [A1,B1,A2,Anew,B2]. With no sibling
                    // of that type, it is appended.
                    var xMember = itfEle.Parent.TreeViewMember.Subnodes.LastOrDefault(x => x.RefElement.GetType() == itfEle.GetType());
                    if (xMember != null)
                    {
                        var nIndex = itfEle.Parent.TreeViewMember.Subnodes.IndexOf(xMember);
                        itfEle.Parent.TreeViewMember.Subnodes.Insert(nIndex + 1, cNewTreeMember);
                    }
                    else
                        itfEle.Parent.TreeViewMember.Subnodes.Add(cNewTreeMember);
                }
                else
                    itfEle.Parent.TreeViewMember.Subnodes.Add(cNewTreeMember);
            }

            cNewTreeMember.IsExpanded = true;
        }

        /// <summary>
        /// After a child is removed, the node that now sits at its old index is selected, or the
        /// last one if it was the last. For three children, removing index 2 leaves two and selects
        /// index 1. Removing index 0 selects the new index 0.
        /// </summary>
        public void RemoveObject(IBaseElement itfParent, IBaseElement itfEle)
        {
            if (itfParent == null)
                UITree.Remove(itfEle.TreeViewMember);
            else
            {
                var nIndex = itfParent.TreeViewMember.Subnodes.IndexOf(itfEle.TreeViewMember);
                itfParent.TreeViewMember.Subnodes.Remove(itfEle.TreeViewMember);
                if (itfParent.TreeViewMember.Subnodes.Count > 0)
                {
                    if (nIndex >= itfParent.TreeViewMember.Subnodes.Count)
                        itfParent.TreeViewMember.Subnodes.LastOrDefault().IsSelected = true;
                    else
                        itfParent.TreeViewMember.Subnodes[nIndex].IsSelected = true;
                }
            }
        }

        public void Clear()
        {
            // Unlike Show, this also forgets the current element.
            UITree.Clear();
            CurrentElement = null;
        }
    }
}
