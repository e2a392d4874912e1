/*
 * Node of the mapping tree: each item links down through Subnodes and up through Parent, and
 * carries Guids for itself, its device and its parent, a name, a property list and a signal type.
 * Image can only be read through this interface.
 */
using System;
using System.Collections.Generic;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Mapping.Objects
{
    public interface IMappingItem
    {
        //sub Nodes
        List<IMappingItem> Subnodes { get; set; }
        IMappingItem Parent { get; set; }

        Guid ID { get; set; }
        Guid DeviceID { get; set; }
        Guid IDParent { get; set; }
        string Image { get; }
        string Name { get; set; }
        List<CProperty> Properties { get; set; }
        ENUM_SignalType SignalType { get; set; }
    }
}
