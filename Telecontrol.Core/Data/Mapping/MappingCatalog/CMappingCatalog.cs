namespace TelecontrolCore.Data.Mapping.MappingCatalog
{
    using global::TelecontrolCore.Data.Mapping.Objects;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class for mapping catalog
    /// </summary>
    internal class CMappingCatalog : IMappingCatalog
    {
        #region Private Member

        /// <summary>
        /// mapping item list
        /// </summary>
        private List<IMappingItem> _SignalEntries;

        /// <summary>
        /// current selected module (undeleted in mapping catalog) from user interface
        /// </summary>
        private CModule _CurrentModule;
        #endregion //Private Member

        #region Constructor

        public CMappingCatalog(List<IMappingItem> lSignalEntries)
        {
            // The list is held by reference, so every add, move and delete here changes the
            // caller's list directly.
            this._SignalEntries = lSignalEntries;
        }
        #endregion

        #region Interface Members

        /// <summary>
        /// Add a new module
        /// </summary>
        /// <param name="iElement">The mapping item which should add as new module</param>
        public void AddModule(IMappingItem iElement)
        {
            // set the mapping id
            iElement.IDParent = Guid.Empty;

            // current module is the last element of mapping catalog
            if (_CurrentModule == null || !_SignalEntries.Contains(_CurrentModule) || _SignalEntries.FindAll(x => x is CModule).Last() == _CurrentModule)
            {
                // add mapping item to last entry of mapping catalog
                this.AddLast(iElement);
            }
            // if current module is not the last element of mapping catalog
            else if (_CurrentModule != null)
            {
                // add mapping item on the position after current selected module
                this.AddAfter(iElement);
            }

            // update module index
            this.SetModuleIndex();
            // update IO address of mapping catalog - insert entries
            this.CalculateIOAddress();
        }

        /// <summary>
        /// Set the current module
        /// </summary>
        /// <param name="cModule">The new module</param>
        public void SetCurrentModule(CModule cModule)
        {
            // Passing null makes ShiftUp, ShiftDown and Delete do nothing, and makes AddModule
            // append at the end.
            this._CurrentModule = cModule;
        }

        /// <summary>
        /// Shifts the current module one position up
        /// </summary>
        public void ShiftUp()
        {
            // Each move removes the module entry itself and reinserts it before the neighbour
            // module's list position, then renumbers slots and recalculates addresses even when
            // nothing moved.
            if (this._CurrentModule != null)
            {
                // get a list with index and cModule tuple
                List<Tuple<int, CModule>> lCModules = new List<Tuple<int, CModule>>();
                // The tuples pair each module with its position in the flat list, where signals
                // sit between modules, so module order and list index differ.
                foreach (CModule _CModule in _SignalEntries.FindAll(x => x is CModule))
                {
                    // IndexOf is a linear search per module, so building this table costs
                    // quadratic time in the list length.
                    lCModules.Add(new Tuple<int, CModule>(_SignalEntries.IndexOf(_CModule), _CModule));
                }

                // search index form cModule
                int index = lCModules.FindIndex(x => x.Item2 == _CurrentModule);

                // no check of range because imposible to shift up the top entry
                if (index > 1)
                {
                    // remove the selection module
                    this._SignalEntries.RemoveAt(lCModules.Find(x => x.Item2 == _CurrentModule).Item1);

                    // add the moved module on new position in mapping catalog
                    this._SignalEntries.Insert(lCModules[index - 1].Item1, this._CurrentModule);
                }

                // update module index
                this.SetModuleIndex();
                // update IO address of mapping catalog - insert entries
                this.CalculateIOAddress();
            }
        }

        /// <summary>
        /// Shifts the current module one position down
        /// </summary>
        public void ShiftDown()
        {
            // Moving down inserts the module at the next module's old index, which after the
            // removal falls just behind that module's first signal entry rather than after its
            // signals.
            if (this._CurrentModule != null)
            {
                //get a list with index and cModule tuple
                List<Tuple<int, CModule>> lCModules = new List<Tuple<int, CModule>>();
                foreach (CModule _CModule in _SignalEntries.FindAll(x => x is CModule))
                {
                    // Indices are taken before the RemoveAt below, so every index after the
                    // removed entry is one too high once it is gone.
                    lCModules.Add(new Tuple<int, CModule>(_SignalEntries.IndexOf(_CModule), _CModule));
                }

                // search index form cModule
                int index = lCModules.FindIndex(x => x.Item2 == _CurrentModule);

                // impossible to shift down the bottom entry, or a module no longer in the catalog
                if (index >= 0 && index < lCModules.Count - 1)
                {
                    // remove the selection module
                    this._SignalEntries.RemoveAt(lCModules.Find(x => x.Item2 == _CurrentModule).Item1);

                    // add the moved module on new position in mapping catalog
                    this._SignalEntries.Insert(lCModules[index + 1].Item1, this._CurrentModule);
                }

                // update module index
                this.SetModuleIndex();
                // update IO address of mapping catalog - insert entries
                this.CalculateIOAddress();
            }
        }

        /// <summary>
        /// Delete a mapping item
        /// </summary>
        public void Delete()
        {
            // Signals are removed before their module; a module that is not in the list only has
            // its signals removed, and slots and addresses are still recalculated.
            if (this._CurrentModule != null)
            {
                // remove the mapping entries
                foreach (CSignal _CSignal in this._CurrentModule.Subnodes)
                {
                    // Remove takes the first matching entry and ignores entries that are not in
                    // the list.
                    this._SignalEntries.Remove(_CSignal);
                }
                this._SignalEntries.Remove(this._CurrentModule);

                // update module index
                this.SetModuleIndex();
                // update IO address of mapping catalog - insert entries
                this.CalculateIOAddress();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// add new module as last in mapping catalog
        /// </summary>
        /// <param name="iElement">The mapping item that should add</param>
        private void AddLast(IMappingItem iElement)
        {
            // add mapping item as last in mapping catalog
            this._SignalEntries.Add(iElement);

            // Signals go straight after the module, so a module is always followed by its own
            // signals in the flat list.
            foreach (IMappingItem _IMappingItem in iElement.Subnodes)
            {
                // set the parent of entry
                _IMappingItem.Parent = iElement;
                // set the id of the parent of entry
                _IMappingItem.IDParent = iElement.ID;
                // add the entry
                this._SignalEntries.Add(_IMappingItem);
            }
        }

        /// <summary>
        /// add new module after the current module
        /// </summary>
        /// <param name="iElement">The mapping item that should add</param>
        private void AddAfter(IMappingItem iElement)
        {
            // get the index of the current module
            int index = this._SignalEntries.IndexOf(_CurrentModule);

            // insert the module right after the current module
            this._SignalEntries.Insert(1 + index, iElement);

            // get index of inserted mapping entry
            index = this._SignalEntries.IndexOf(iElement);

            // Each signal is inserted after the one before it, so the signals keep their Subnodes
            // order; for a module with signals A, B the list reads module, A, B.
            foreach (IMappingItem _IMappingItem in iElement.Subnodes)
            {
                // set the parent of entry
                _IMappingItem.Parent = iElement;
                // set the id of the parent of entry
                _IMappingItem.IDParent = iElement.ID;
                // add the entry after the module
                this._SignalEntries.Insert(1 + index, _IMappingItem);

                // get index of inserted mapping entry
                index = this._SignalEntries.IndexOf(_IMappingItem);
            }
        }

        /// <summary>
        /// Sets the index all modules (slot numbers).
        /// </summary>
        private void SetModuleIndex()
        {
            // Slots start at 0 and follow list order; a module of type Local still uses up a slot
            // number.
            int iCounter = 0;
            // Only modules are numbered; signal entries are skipped, so slots stay continuous
            // after a delete or move.
            foreach (CModule _CModule in _SignalEntries.FindAll(x => x is CModule))
            {
                _CModule.Slot = iCounter++;
            }
        }

        /// <summary>
        /// Calculates the io address of all modules and mapping items.
        /// </summary>
        private void CalculateIOAddress()
        {
            // IX counter - start address 8
            int iIX = 8;
            // QX counter - start address 0
            int iQX = 0;

            // iterate through all modules
            foreach (CModule _CModule in _SignalEntries.FindAll(x => x is CModule && !(x.SignalType == ENUM_SignalType.Local)))
            {
                // set the start address of the module
                SetStartAddress(ref iIX, ref iQX, _CModule);

                // Signal types or data types not handled below get no new Address, and Text is set
                // to whatever Address already held.
                foreach (CSignal _CSignal in _CModule.Subnodes)
                {
                    // DI is Boolean - count by bit; Example: %IX1.2; X=bit; 1=byte; 2=bit position in byte
                    if (_CSignal.SignalType == ENUM_SignalType.DI)
                    {
                        // define the io address (string)
                        _CSignal.Address = "%IX" + (iIX / 8).ToString() + "." + (iIX % 8).ToString("D2");
                        // increase the counter
                        iIX++;
                    }
                    // AI
                    else if (_CSignal.SignalType == ENUM_SignalType.AI)
                    {
                        // Byte or Sint is Bytewise Result; Example %IB2
                        if (_CSignal.DataType == ENUM_DataType.BYTE || _CSignal.DataType == ENUM_DataType.SINT)
                        {
                            // define the io address (string)
                            _CSignal.Address = "%IB" + (iIX / 8);
                            // increase counter
                            iIX += 8;
                        }
                        // Word or int is True Wordwise; Example %IW4
                        else if (_CSignal.DataType == ENUM_DataType.WORD || _CSignal.DataType == ENUM_DataType.INT)
                        {
                            // check if current address is a word address - there shouldnt be an address with 2 digits (%IB)!
                            iIX = (iIX % 16 == 0) ? iIX : iIX + 16 - (iIX % 16);
                            // define the io address (string)
                            _CSignal.Address = "%IW" + (iIX / 16);
                            // increase counter
                            iIX += 16;
                        }
                        // Double word or dint is True Doubleword; Example %ID1
                        else if (_CSignal.DataType == ENUM_DataType.DWORD || _CSignal.DataType == ENUM_DataType.DINT)
                        {
                            // check if current address is a dword address - there shouldnt be an address with 3 digits (%IB, %IW)!
                            iIX = (iIX % 32 == 0) ? iIX : iIX + 32 - (iIX % 32);
                            // define the io address (string)
                            _CSignal.Address = "%ID" + (iIX / 32);
                            // increase counter
                            iIX += 32;
                        }
                    }
                    // DO is Boolean - count by bit; Example: %QX3.4
                    else if (_CSignal.SignalType == ENUM_SignalType.DO)
                    {
                        // define the io address (string) - X=bit; 3=byte; 4=bit position in byte
                        _CSignal.Address = "%QX" + (iQX / 8).ToString() + "." + (iQX % 8).ToString("D2");
                        // increase counter
                        iQX++;
                    }
                    // AO
                    else if (_CSignal.SignalType == ENUM_SignalType.AO)
                    {
                        // Byte or Sint is Bytewise Result; Example %QB2
                        if (_CSignal.DataType == ENUM_DataType.BYTE || _CSignal.DataType == ENUM_DataType.SINT)
                        {
                            // define the io address (string)
                            _CSignal.Address = "%QB" + (iQX / 8);
                            // increase counter
                            iQX += 8;
                        }
                        // Word or int is True Wordwise; Example %QW4
                        else if (_CSignal.DataType == ENUM_DataType.WORD || _CSignal.DataType == ENUM_DataType.INT)
                        {
                            // check if current address is a word address - there shouldnt be an address with 2 digits (%QB)!
                            iQX = (iQX % 16 == 0) ? iQX : iQX + 16 - (iQX % 16);
                            // define the io address (string)
                            _CSignal.Address = "%QW" + (iQX / 16);
                            // increase counter
                            iQX += 16;
                        }
                        // Double word or dint is True Doubleword; Example %QD1
                        else if (_CSignal.DataType == ENUM_DataType.DWORD || _CSignal.DataType == ENUM_DataType.DINT)
                        {
                            // check if current address is a dword address - there shouldnt be an address with 3 digits (%QB, %QW)!
                            iQX = (iQX % 32 == 0) ? iQX : iQX + 32 - (iQX % 32);
                            // define the io address (string)
                            _CSignal.Address = "%QD" + (iQX / 32);
                            // increase counter
                            iQX += 32;
                        }
                    }
                    // set the string io address as header
                    _CSignal.Text = _CSignal.Address;
                }

                // check if current address is a byte address - byte can count 0,1,2,..,7 in the end - next address should start with next byte; never start in middle of a byte!
                iIX = (iIX % 8 == 0) ? iIX : iIX + 8 - (iIX % 8);
                // Each module ends on a whole byte. Example: with DI addresses from bit 8, three
                // DIs end the counter at 11, so the next module starts at 16, or %IX2.00.
                iQX = (iQX % 8 == 0) ? iQX : iQX + 8 - (iQX % 8);
            }
        }

        /// <summary>
        /// Sets the new io addresses for the module
        /// </summary>
        /// <param name="iIX">Is the index to start.</param>
        /// <param name="iQX">Is the index to start.</param>
        /// <param name="cModule">Is the module whose mapping items should get a new io address.</param>
        private void SetStartAddress(ref int iIX, ref int iQX, CModule cModule)
        {
            // Modules with 16 or more DIs start on a word boundary, e.g. a counter of 24 becomes
            // 32.
            if (cModule.Subnodes.Count(x => x.SignalType == ENUM_SignalType.DI) >= 16)
            {
                // check if current address for DI is a word address - beginning with a word address for the start
                iIX = (iIX % 16 == 0) ? iIX : iIX + 16 - (iIX % 16);
            }
            // Same rule for outputs: 16 or more DOs start on a word boundary.
            if (cModule.Subnodes.Count(x => x.SignalType == ENUM_SignalType.DO) >= 16)
            {
                // check if current address for DO is a word address - beginning with a word address for the start
                iQX = (iQX % 16 == 0) ? iQX : iQX + 16 - (iQX % 16);
            }

            // Doubleword alignment comes before word alignment; a 32-bit boundary is also a 16-bit
            // one, so the word check below then changes nothing.
            if (cModule.Subnodes.Exists(x => x.SignalType == ENUM_SignalType.AI && x is CSignal && (((CSignal)x).DataType == ENUM_DataType.DWORD || ((CSignal)x).DataType == ENUM_DataType.DINT)))
            {
                // check if current address is a dword address - there shouldnt be an address with 3 digits (%IB, %IW)!
                // beginning with a dword address for the start
                iIX = (iIX % 32 == 0) ? iIX : iIX + 32 - (iIX % 32);
            }
            // Example: an output counter of 40 with a DWORD or DINT AO in the module becomes 64,
            // and that AO is written as %QD2.
            if (cModule.Subnodes.Exists(x => x.SignalType == ENUM_SignalType.AO && x is CSignal && (((CSignal)x).DataType == ENUM_DataType.DWORD || ((CSignal)x).DataType == ENUM_DataType.DINT)))
            {
                // check if current address is a dword address - there shouldnt be an address with 3 digits (%QB, %QW)!
                // beginning with a dword address for the start
                iQX = (iQX % 32 == 0) ? iQX : iQX + 32 - (iQX % 32);
            }

            // A module whose first signals are DIs still starts on a word boundary here when it
            // holds a WORD or INT AI.
            if (cModule.Subnodes.Exists(x => x.SignalType == ENUM_SignalType.AI && x is CSignal && (((CSignal)x).DataType == ENUM_DataType.WORD || ((CSignal)x).DataType == ENUM_DataType.INT)))
            {
                // check if current address is a word address - there shouldnt be an address with 2 digits (%IB)!
                // beginning with a word address for the start
                iIX = (iIX % 16 == 0) ? iIX : iIX + 16 - (iIX % 16);
            }
            // This only sets the starting address; each AO in the loop is still aligned again to
            // its own size.
            if (cModule.Subnodes.Exists(x => x.SignalType == ENUM_SignalType.AO && x is CSignal && (((CSignal)x).DataType == ENUM_DataType.WORD || ((CSignal)x).DataType == ENUM_DataType.INT)))
            {
                // check if current address is a word address - there shouldnt be an address with 2 digits (%QB)!
                // beginning with a word address for the start
                iQX = (iQX % 16 == 0) ? iQX : iQX + 16 - (iQX % 16);
            }
        }
        #endregion //Private Methods
    }
}
