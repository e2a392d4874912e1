/*
 * Keeps a device's signal mapping as one flat list of modules and signals, with parent/child links
 * held in each item's IDParent, Parent and Subnodes. Entries arrive through Add, the CSV/XML
 * readers or Update, which carries IDs, variables and property values from the current entries
 * over to a freshly read mapping. A single local module (Slot 0) holds user-defined local
 * variables. AddLocal, DeleteUnusedLocalVariables and UpdateLocalAddress keep their four-digit
 * names and "LV…" addresses numbered in sequence. Most changes raise ListUpdate; adding or
 * deleting a local variable also raises LocalsUpdated.
 */
namespace TelecontrolCore.Data.Mapping
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using TelecontrolCore.Data.Language;
    using TelecontrolCore.Data.Mapping.MappingCatalog;
    using TelecontrolCore.Data.Mapping.Objects;
    using TelecontrolCore.Data.Mapping.Read;
    using TelecontrolCore.Data.Protocol;
    using TelecontrolCore.Data.PropertyModel.SubClasses;
    using TelecontrolCore.Data.Status;

    /// <summary>
    /// Implements IList over the backing list explicitly, so the list members below bypass the
    /// parent linking and events of the public methods.
    /// </summary>
    public class CMapping : IList<IMappingItem>
    {
        /// <summary>
        /// Flat store of every module and signal; children appear here as well as in their parent's
        /// Subnodes.
        /// </summary>
        readonly List<IMappingItem> _SignalEntries = new List<IMappingItem>();

        public string DeviceIP { get; set; }
        public string DeviceArticleNo { get; set; }

        /// <summary>
        /// Raised with this mapping after most structural changes and after successful reads.
        /// </summary>
        public event Action<CMapping> ListUpdate;

        /// <summary>
        /// Raised only when a local variable is added by AddLocal or removed by
        /// DeleteUnusedLocalVariables.
        /// </summary>
        public event Action<UpdateReason, CSignal> LocalsUpdated;

        public Guid DeviceID { get; set; }
        public IMappingCatalog MappingCatalog { get; set; }

        /// <summary>
        /// The local module is created before the catalog, so the list handed to CMappingCatalog
        /// already holds it; ListUpdate has no subscribers yet at this point.
        /// </summary>
        public CMapping()
        {
            Create_LocalModule();
            MappingCatalog = new CMappingCatalog(this._SignalEntries);
        }

        /// <summary>
        /// Appends the element first and then links it to its parent; if no entry has ID IDParent
        /// (for example Guid.Empty for roots), the element stays unlinked but still listed.
        /// </summary>
        public Guid Add(Guid IDParent, IMappingItem iElement)
        {
            iElement.IDParent = IDParent;
            _SignalEntries.Add(iElement);

            IMappingItem iParentElement = _SignalEntries.Find(x => x.ID == IDParent);
            if (iParentElement != null)
            {
                iParentElement.Subnodes.Add(iElement);
                iElement.Parent = iParentElement;
            }

            return iElement.ID;
        }

        /// <summary>
        /// Returns Guid.Empty when there is no local module, when cPropVal.Type is not an
        /// ENUM_DataType name, or when sName is null or empty.
        /// </summary>
        public Guid AddLocal(string sName, CPropValue cPropVal, bool IsGVLVariable)
        {
            Guid guidRetVal = Guid.Empty;
            bool bConvert;
            ENUM_DataType eDataType;
            bConvert = Enum.TryParse(cPropVal.Type, out eDataType);

            IMappingItem iElement = this.FirstOrDefault(x => x is CModule && x.SignalType == ENUM_SignalType.Local);
            if (iElement != null && bConvert && !string.IsNullOrEmpty(sName))
            {
                // The next sequence number comes from the current count of local signals, e.g.
                // three existing locals give ix = 4 and Name "0004".
                int ix = 1 + iElement.Subnodes.Count(x => x is CSignal && ((CSignal)x).SignalType == ENUM_SignalType.Local);

                var cVar = new CSignal
                {
                    DataType = eDataType,
                    SignalType = ENUM_SignalType.Local,
                    Variable = sName,
                    IsGVLVariable = IsGVLVariable,
                    Name = ix.ToString("D4"),
                };

                cVar.DataTypeDir = ENUM_DataTypeDir.O;

                // Variable names are unique within the local module; a repeated name raises no
                // events and returns the ID of the signal already there.
                if (!iElement.Subnodes.Exists(x => x is CSignal && ((CSignal)x).Variable == sName))
                {
                    guidRetVal = Add(iElement.ID, cVar);
                    ListUpdate?.Invoke(this);
                    LocalsUpdated?.Invoke(UpdateReason.Add, cVar);
                }
                else
                {
                    guidRetVal = iElement.Subnodes.Find(x => x is CSignal && ((CSignal)x).Variable == sName).ID;
                }

                // Runs on both the new and the duplicate path, so addresses are renumbered
                // whenever a valid request arrives.
                UpdateLocalAddress();
            }

            return guidRetVal;
        }

        /// <summary>
        /// Pairs modules by position: module ix of this mapping is compared with each incoming
        /// module in turn, and ix only advances on a match, so unmatched incoming modules are
        /// skipped.
        /// </summary>
        public void Update(CMapping cMappingList)
        {
            List<CModule> lstModules = this.GetAllModules();
            int ix = 0;

            foreach (var itfUpdateModule in cMappingList.GetAllModules())
            {
                // Stops once every current module has been matched; later incoming modules are
                // kept without carried-over data.
                if (ix >= lstModules.Count)
                {
                    break;
                }

                // Same name and same child count means the children correspond by index, so each
                // signal keeps its old ID, PreProcessID and Variable, which other data refers to
                // by ID.
                if (itfUpdateModule.Name == lstModules[ix].Name && itfUpdateModule.Subnodes.Count == lstModules[ix].Subnodes.Count)
                {
                    for (int jx = 0; jx < itfUpdateModule.Subnodes.Count; jx++)
                    {
                        if (lstModules[ix].Subnodes[jx] is CSignal && itfUpdateModule.Subnodes[jx] is CSignal)
                        {
                            ((CSignal)itfUpdateModule.Subnodes[jx]).ID = ((CSignal)lstModules[ix].Subnodes[jx]).ID;
                            ((CSignal)itfUpdateModule.Subnodes[jx]).PreProcessID = ((CSignal)lstModules[ix].Subnodes[jx]).PreProcessID;
                            ((CSignal)itfUpdateModule.Subnodes[jx]).Variable = ((CSignal)lstModules[ix].Subnodes[jx]).Variable;

                            // Only property values whose names exist on the incoming signal are
                            // copied; other properties keep the values that were read.
                            foreach (var cProperty in lstModules[ix].Subnodes[jx].Properties)
                            {
                                if (itfUpdateModule.Subnodes[jx].Properties.Exists(x => x.Name == cProperty.Name))
                                {
                                    itfUpdateModule.Subnodes[jx].Properties.Find(x => x.Name == cProperty.Name).Value.Value = cProperty.Value.Value;
                                }
                            }
                        }
                    }

                    ix++;
                }
                else if (itfUpdateModule.Name == lstModules[ix].Name && itfUpdateModule.SignalType == ENUM_SignalType.Local)
                {
                    // A local module whose child count differs receives the current local signals;
                    // Add relinks each one to the incoming module and appends it to cMappingList,
                    // so it survives the copy below.
                    foreach (CSignal signal in lstModules[ix].Subnodes)
                    {
                        cMappingList.Add(itfUpdateModule.ID, signal);
                    }

                    ix++;
                }
            }

            // Clear and AddRange refill the same list object that was passed to MappingCatalog in
            // the constructor, instead of replacing it.
            _SignalEntries.Clear();
            _SignalEntries.AddRange(cMappingList);

            ListUpdate?.Invoke(this);

            // Mappings in der View aktuallisieren, Irgendwie klappt's nicht anders
            CDataManager.AppProperties.MappingViewIx = CDataManager.AppProperties.MappingViewIx;
        }

        public void Remove(IMappingItem iElement)
        {
            _SignalEntries.Remove(iElement);
            if (iElement.Parent != null)
            {
                iElement.Parent.Subnodes.Remove(iElement);
            }

            ListUpdate?.Invoke(this);
        }

        public void Clear()
        {
            _SignalEntries.Clear();
            ListUpdate?.Invoke(this);
        }

        /// <summary>
        /// Keeps the local module and its local signals; Subnodes of the kept entries are not
        /// touched.
        /// </summary>
        public void Clear_WihoutLocals()
        {
            _SignalEntries.RemoveAll(x => x.SignalType != ENUM_SignalType.Local);

            ListUpdate?.Invoke(this);
        }

        /// <summary>
        /// Lets a caller that filled the mapping through other members announce the change in one
        /// event.
        /// </summary>
        public void ReadDone()
        {
            ListUpdate?.Invoke(this);
        }

        #region GetList

        public List<CModule> GetAllModules()
        {
            return _SignalEntries.FindAll(x => x is CModule).Cast<CModule>().ToList();
        }

        /// <summary>
        /// Roots are entries added with IDParent Guid.Empty, such as the local module.
        /// </summary>
        public List<IMappingItem> GetMainElements()
        {
            return _SignalEntries.FindAll(x => x.IDParent == Guid.Empty);
        }

        public List<CSignal> GetSignals()
        {
            return _SignalEntries.FindAll(x => x is CSignal).Cast<CSignal>().ToList();
        }

        /// <summary>
        /// Locals come first, ordered by their ToString text, followed by the matching non-local
        /// signals in list order; a signal matches on its own data type or on its preprocess data
        /// type.
        /// </summary>
        public List<CSignal> GetSignalsSorted(string sType, string sTypeDir)
        {
            var retVal = GetSignals().FindAll(x => x.SignalType != ENUM_SignalType.Local && x.IsDataTypeDir(sTypeDir) && (x.IsDataType(sType) || x.IsPreProcessDataType(sType)));
            var locals = GetLocals().FindAll(x => x.IsDataTypeDir(sTypeDir) && (x.IsDataType(sType) || x.IsPreProcessDataType(sType)));
            locals = locals.OrderBy(x => x.ToString()).ToList();

            retVal.InsertRange(0, locals);

            return retVal;
        }

        public List<CSignal> GetLocals()
        {
            return GetSignals().FindAll(x => x.SignalType == ENUM_SignalType.Local);
        }

        public IMappingItem GetElement(Guid guidID)
        {
            return _SignalEntries.Find(x => x.ID == guidID);
        }

        /// <summary>
        /// An address starting with "#" is looked up with every "#" replaced by "%" and only among
        /// signals whose preprocessing is active, e.g. "#A1" matches a preprocessed signal with
        /// address "%A1".
        /// </summary>
        public IMappingItem GetElement(string sAddress)
        {
            if (sAddress.StartsWith("#"))
            {
                return this.GetSignals().Find(x => x.Address == sAddress.Replace("#", "%") && x.IsPreProcessActive);
            }
            else
            {
                return this.GetSignals().Find(x => x.Address == sAddress);
            }
        }
        #endregion

        /// <summary>
        /// Ignores local entries: the non-local counts must be equal and each non-local module here
        /// needs an Equals match among the other mapping's modules.
        /// </summary>
        public bool Equals(CMapping cMappingList)
        {
            if (cMappingList.Count(x => x.SignalType != ENUM_SignalType.Local) != this.Count(x => x.SignalType != ENUM_SignalType.Local))
            {
                return false;
            }
            var lstModules = cMappingList.GetAllModules();
            foreach (var tcModule in this.GetAllModules().FindAll(x => x.SignalType != ENUM_SignalType.Local))
            {
                if (!lstModules.Exists(x => x.Equals(tcModule)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Also succeeds when the ID is a signal's PreProcessID rather than an entry ID.
        /// </summary>
        public bool Exists(Guid ID)
        {
            bool bRetVal = false;
            bRetVal = this._SignalEntries.Exists(x => x.ID == ID);

            if (!bRetVal)
            {
                bRetVal = this.GetSignals().Exists(x => x.PreProcessID == ID);
            }

            return bRetVal;
        }

        public bool ExistsSignal(string sAddress)
        {
            if (sAddress.StartsWith("#"))
            {
                return this.GetSignals().Exists(x => x.Address == sAddress.Replace("#", "%") && x.IsPreProcessActive);
            }
            else
            {
                return this.GetSignals().Exists(x => x.Address == sAddress);
            }
        }

        /// <summary>
        /// Creates the local module only when none exists, but raises ListUpdate on every call.
        /// </summary>
        public void Create_LocalModule()
        {
            if (!_SignalEntries.Exists(x => x is CModule && x.SignalType == ENUM_SignalType.Local))
            {
                var localModule = new CModule
                {
                    SignalType = ENUM_SignalType.Local,
                    Slot = 0,
                    Name = CLanguageModel.GetText("msgGlobalVar"),
                };

                Add(Guid.Empty, localModule);
            }

            this.ListUpdate?.Invoke(this);
        }

        /// <summary>
        /// A local variable counts as used when any property value of any project element equals
        /// its ID as a string.
        /// </summary>
        public void DeleteUnusedLocalVariables(CProject cProject)
        {
            var lstAllProp = new List<PropertyModel.CProperty>();
            foreach (var cElement in cProject)
            {
                lstAllProp.AddRange(cElement.Properties);
            }

            int ix = 1;

            var lstLocal = this.GetLocals();
            // GetLocals returns a new list, so Remove inside the loop does not disturb this
            // iteration.
            foreach (var iVarDefinition in lstLocal)
            {
                // Every local is renamed before the check, but ix only advances for kept ones, so
                // survivors end up numbered without gaps: with locals A, B, C and B unused, A
                // becomes "0001" and C becomes "0002".
                iVarDefinition.Name = ix.ToString("D4");

                if (!lstAllProp.Exists(x => x.Value.Value == iVarDefinition.ID.ToString()))
                {
                    this.Remove(iVarDefinition);
                    LocalsUpdated?.Invoke(UpdateReason.Delete, iVarDefinition);
                }
                else
                {
                    ix++;
                }
            }

            UpdateLocalAddress();
        }

        /// <summary>
        /// Numbers the local signals in their Subnodes order with one counter shared by all types,
        /// so addresses stay unique even where prefixes coincide.
        /// </summary>
        private void UpdateLocalAddress()
        {
            // Update der Adresse
            IMappingItem localModule = this.FirstOrDefault(x => x is CModule && x.SignalType == ENUM_SignalType.Local);
            if (localModule != null)
            {
                var lstVar = localModule.Subnodes.FindAll(x => x is CSignal && ((CSignal)x).SignalType == ENUM_SignalType.Local).Cast<CSignal>().ToList();

                // For example, locals of type INT, BOOL and REAL get LVi1, LVx2 and LVr3; a type
                // without a case keeps its old address but still uses up a number.
                int ix = 1;
                foreach (var cVar in lstVar)
                {
                    switch (cVar.DataType)
                    {
                        case ENUM_DataType.INT:
                            cVar.Address = "LVi" + ix;
                            break;

                        case ENUM_DataType.DINT:
                            cVar.Address = "LVd" + ix;
                            break;

                        case ENUM_DataType.REAL:
                            cVar.Address = "LVr" + ix;
                            break;

                        case ENUM_DataType.BOOL:
                            cVar.Address = "LVx" + ix;
                            break;

                        case ENUM_DataType.BYTE:
                            cVar.Address = "LVb" + ix;
                            break;

                        case ENUM_DataType.WORD:
                            cVar.Address = "LVw" + ix;
                            break;

                        // DWORD shares the "LVd" prefix with DINT; the shared counter keeps their
                        // numbers apart.
                        case ENUM_DataType.DWORD:
                            cVar.Address = "LVd" + ix;
                            break;

                        case ENUM_DataType.SINT:
                            cVar.Address = "LVs" + ix;
                            break;

                        default:
                            break;
                    }

                    ix++;
                }
            }
        }

        #region IO
        /// <summary>
        /// The reader fills this mapping itself; ListUpdate fires only when Read reports success.
        /// </summary>
        public void ReadFromCSV(System.IO.Stream stStream, IStatusLogging itfStatus)
        {
            var cReadFromCSV = new CReadFromCSV();

            if (cReadFromCSV.Read(stStream, itfStatus, this))
            {
                this.ListUpdate?.Invoke(this);
            }
        }

        public void ReadFromXML(string sStream, IStatusLogging itfStatus)
        {
            var cReadFromXML = new CReadFromXML();

            if (cReadFromXML.Read(sStream, itfStatus, this))
            {
                this.ListUpdate?.Invoke(this);
            }
        }
        #endregion


        #region List
        /// <summary>
        /// Count is explicit, so calls such as this.Count(predicate) inside the class resolve to
        /// the LINQ extension.
        /// </summary>
        int ICollection<IMappingItem>.Count => _SignalEntries.Count;
        bool ICollection<IMappingItem>.IsReadOnly => false;
        /// <summary>
        /// The indexer setter replaces the slot directly and does not touch IDParent, Parent or
        /// Subnodes.
        /// </summary>
        IMappingItem IList<IMappingItem>.this[int index] { get => _SignalEntries[index]; set => _SignalEntries[index] = value; }

        int IList<IMappingItem>.IndexOf(IMappingItem item)
        {
            return _SignalEntries.IndexOf(item);
        }
        void IList<IMappingItem>.Insert(int index, IMappingItem item)
        {
            _SignalEntries.Insert(index, item);
        }
        void IList<IMappingItem>.RemoveAt(int index)
        {
            _SignalEntries.RemoveAt(index);
        }
        /// <summary>
        /// Unlike the public Add, this appends without setting parent links and without raising
        /// ListUpdate.
        /// </summary>
        void ICollection<IMappingItem>.Add(IMappingItem item)
        {
            _SignalEntries.Add(item);
        }
        void ICollection<IMappingItem>.Clear()
        {
            _SignalEntries.Clear();
        }

        bool ICollection<IMappingItem>.Contains(IMappingItem item)
        {
            return _SignalEntries.Contains(item);
        }

        void ICollection<IMappingItem>.CopyTo(IMappingItem[] array, int arrayIndex)
        {
            _SignalEntries.CopyTo(array, arrayIndex);
        }

        bool ICollection<IMappingItem>.Remove(IMappingItem item)
        {
            return _SignalEntries.Remove(item);
        }

        IEnumerator<IMappingItem> IEnumerable<IMappingItem>.GetEnumerator()
        {
            return _SignalEntries.GetEnumerator();
        }

        /// <summary>
        /// A foreach over a CMapping variable binds to this public non-generic method and yields
        /// object-typed items, while LINQ and AddRange use the generic explicit enumerator above.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _SignalEntries.GetEnumerator();
        }
        #endregion
    }
}
