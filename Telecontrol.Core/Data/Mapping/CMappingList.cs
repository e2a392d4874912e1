/*
 * Keeps a list of CMapping entries and a Current selection. Setting DeviceID points Current at the
 * stored mapping for that device, adding an item makes it Current, and Clear resets the list, the
 * selection and the ID.
 */
using System;
using System.Collections.Generic;

namespace TelecontrolCore.Data.Mapping
{
    public class CMappingList
    {
        public CMapping Current { get; private set; }
        public Guid DeviceID 
        { 
            get
            {
                return _DeviceID;
            }
            // An unknown ID yields a new empty CMapping that is not added to the list.
            set
            {
                if (_lMappingList.Exists(x => x.DeviceID == value))
                    Current = _lMappingList.Find(x => x.DeviceID == value);
                else
                    Current = new CMapping();

                _DeviceID = value;
            }
        }
        private Guid _DeviceID = Guid.Empty;

        private List<CMapping> _lMappingList { get; set; } = new List<CMapping>();

        public void AddMappingItem(CMapping cMappingItem)
        {
            _lMappingList.Add(cMappingItem);
            Current = cMappingItem;
        }

        /// <summary>
        /// Removes every entry with this ID and leaves Current unchanged, even if Current is one of
        /// them.
        /// </summary>
        public void RemoveMapping(Guid DeviceID)
        {
            if (_lMappingList.Exists(x => x.DeviceID == DeviceID))
            {
                _lMappingList.RemoveAll(x => x.DeviceID == DeviceID);
            }
        }

        public void Clear()
        {
            _lMappingList.Clear();
            Current = null;
            _DeviceID = Guid.Empty;
        }
    }
}
