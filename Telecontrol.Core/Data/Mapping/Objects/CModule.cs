/*
 * Represents an I/O module as a node in the mapping tree, with its catalog name, slot, channel
 * count, in/out addresses, signal type and child items in Subnodes. Members marked PropertySave
 * form its saved state, and slot changes are announced through SlotChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Mapping.Objects
{
    public class CModule : IMappingItem
    {
        #region events

        public event Action<int> SlotChanged;
        #endregion

        #region variables and constans

        private Guid _ID;
        private int _Slot;

        #endregion

        #region properties with ands
        public System.Guid DeviceID
        {
            get;
            set;
        }

        public System.Guid IDParent
        {
            get;
            set;
        }

        /// <summary>
        /// A read while the ID is Guid.Empty generates and keeps a new Guid, so assigning
        /// Guid.Empty makes the next read return a fresh one.
        /// </summary>
        public System.Guid ID
        {
            get
            {
                if (_ID == Guid.Empty)
                {
                    _ID = Guid.NewGuid();
                }
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        public IMappingItem Parent
        {
            get;
            set;
        }

        public string Image
        {
            get
            {
                return "IOModule.png";
            }
        }

        [PropertySave]
        public int Slot
        {
            get
            {
                return _Slot;
            }
            set
            {
                // The value is stored before SlotChanged fires, so handlers that read Slot see the
                // new value.
                _Slot = value;
                if (SlotChanged != null)
                {
                    SlotChanged(value);
                }
            }
        }

        [PropertySave]
        public string Name { get; set; }
        [PropertySave]
        public int Channels { get; set; }

        [PropertySave]
        public CAddress AddressIn { get; set; }

        [PropertySave]
        public CAddress AddressOut { get; set; }

        [PropertySave]
        public ENUM_SignalType SignalType { get; set; }

        #endregion

        public List<IMappingItem> Subnodes { get; set; } = new List<IMappingItem>();
        public List<CProperty> Properties { get; set; } = new List<CProperty>();

        /// <summary>
        /// Compares name, slot, signal type and only the number of subnodes; IDs and the subnodes
        /// themselves are ignored, so two modules alike in those fields with 8 different signals
        /// each count as equal.
        /// </summary>
        internal bool Equals(CModule cModule)
        {
            return ((Name == cModule.Name) && (Slot == cModule.Slot) && (Subnodes.Count == cModule.Subnodes.Count)&&(SignalType == cModule.SignalType));
        }
    }
}
