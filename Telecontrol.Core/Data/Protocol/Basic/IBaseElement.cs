/*
 * Common contract for protocol tree elements. Each element can be cloned, links to Parent and
 * Subnodes, holds a property list that SetProperty changes by name and GetPropertyValueByName
 * reads as a typed value, and may be bound to a tree view member. TextChanged and PropertyChanged
 * notify observers. GetSupportedSubNode yields child elements for an option string, and
 * CheckPropertyForInvisible receives the property that raised a change.
 */
using System;
using System.Collections.Generic;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.ViewModel.TreeView;

namespace TelecontrolCore.Data.Protocol.Basic
{
    public interface IBaseElement : ICloneable
    {
        event Action TextChanged;
        event CProperty.ValueChangedEventHandler PropertyChanged;

        //sub Nodes
        List<IBaseElement> Subnodes { get; set; }
        IBaseElement Parent { get; set; }

        //for check a unique ObjectName
        CPropertyModel.Protocol Protocol { get; set; }


        bool IsTreeViewMember { get; set; }
        CTreeMember TreeViewMember { get; set; }

        string Text { get; set; }
        string Name { get; set; }
        /// <summary>
        /// ID is get-only here while IDParent and DeviceID can be set, so each element's own
        /// identity is fixed by its implementation.
        /// </summary>
        Guid ID { get; }
        Guid IDParent { get; set; }
        Guid DeviceID { get; set; }

        string ImageName { get; set; }
        bool CanDelete { get; set; }
        bool CanExportAsCSV { get; }
        bool HaveError { get; }

        List<CProperty> Properties { get; set; }
        List<CPropertyModel.CSubNode> SupportedSubmodules { get; set; }

        bool SetProperty(string sName, string sValue);
        T GetPropertyValueByName<T>(string sName);

        IEnumerable<IBaseElement> GetSupportedSubNode(string sOption);

        void CheckPropertyForInvisible(CProperty cRaiseProperty);
    }
}
