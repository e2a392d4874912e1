/*
 * Holds a telecontrol project as a flat list of elements that are also linked into a parent/child
 * tree through Parent and Subnodes. AddObject finds an element type by class name with reflection
 * and picks a parent for it. It then checks per-parent and project-wide limits and inserts the
 * element with its mandatory children. Add, Remove and Clear keep the flat list and the tree links
 * in step, raise ProjectUpdated, and renumber DNP3 data objects of the same type. SelectedElement
 * and the ShowProperties event push the selected element's properties whose Window is empty to any
 * subscribed viewer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.DataObject;
using TelecontrolCore.Data.PropertyModel;
namespace TelecontrolCore.Data.Protocol
{
    public class CProject : IList<IBaseElement>, IPropertyListEvent
    {
        #region Events
        public event CProperty.ValueChangedEventHandler PropertyChanged;
        public event ProjectUpdated_EventHandler ProjectUpdated;
        /// <summary>
        /// Receives the kind of change and the element concerned; for Clear the element is null.
        /// </summary>
        public delegate void ProjectUpdated_EventHandler(ENUM_Event eEvent, IBaseElement itfIElement);
        public enum ENUM_Event
        {
            Add,
            Remove,
            Clear,
            ProjectChanged
        }

        /// <summary>
        /// Custom accessors skip a handler that is already subscribed, so one viewer is not called
        /// twice per update.
        /// </summary>
        public event Action<List<CProperty>> ShowProperties
        {
            add
            {
                if (_ShowProperties != null && _ShowProperties.GetInvocationList().Contains(value))
                {
                    return;
                }
                else
                {
                    // A new subscriber at once gets the current selection's properties, but the
                    // whole multicast delegate runs, so existing subscribers are called again too.
                    _ShowProperties += value;

                    if (_SelectedElement != null)
                    {
                        _ShowProperties?.Invoke(_SelectedElement.Properties.FindAll(x => { return string.IsNullOrEmpty(x.Window); }));
                    }                  
                }               
            }
            remove
            {
                _ShowProperties -= value;
            }
        }
        #endregion

        #region Definitions
        /// <summary>
        /// Backing field for the selection; GetPossibleParent also reads it to decide where a new
        /// object goes when several parents qualify.
        /// </summary>
        private IBaseElement _SelectedElement;
        private Action<List<CProperty>> _ShowProperties;

        public Guid DeviceID { get; set; }

        /// <summary>
        /// Setting the selection always notifies ShowProperties; null sends an empty list so
        /// viewers clear their display.
        /// </summary>
        public IBaseElement SelectedElement
        {
            get
            {
                return _SelectedElement;
            }
            set
            {
                _SelectedElement = value;

                if (_SelectedElement != null)
                {
                    _ShowProperties?.Invoke(_SelectedElement.Properties.FindAll(x => { return string.IsNullOrEmpty(x.Window); }));
                }
                else
                {
                    _ShowProperties?.Invoke(new List<CProperty>());
                }
            }
        }
        #endregion

        #region Membervariables
        /// <summary>
        /// The flat store of every element; tree order lives in each element's Subnodes, while
        /// index numbering follows the order in this list.
        /// </summary>
        private readonly List<IBaseElement> _ProjectEntries = new List<IBaseElement>();
        #endregion

        public CProject()
        {
            // The root configuration gets Guid.Empty as its parent ID, which is how GetMainElement
            // finds it later.
            Add(Guid.Empty, new CConfiguration());
            CDataManager.AppProperties.CurrentLanguageChanged += Event_CurrentLanguageChanged;
        }

        private void Event_CurrentLanguageChanged(object sender, EventArgs e)
        {
            // A count of one means only the root configuration exists, so the project is rebuilt
            // through Clear; a project with more content is kept as it is.
            if (_ProjectEntries.Count == 1)
            {
                Clear();
            }

            if (_SelectedElement != null)
            {
                _ShowProperties?.Invoke(_SelectedElement.Properties.FindAll(x => { return string.IsNullOrEmpty(x.Window); }));                
            }
        }

        #region Public Members
        /// <summary>
        /// Returns the new element, or null when the class name is unknown, when no single parent
        /// can be chosen or when a limit is reached; limit failures also show a message box.
        /// </summary>
        public IBaseElement AddObject(string sObjectName)
        {
            // Only classes in these five namespaces can be created by name; the first class whose
            // simple Name matches is used.
            List<Type> lClassList = (from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                     where t.Namespace == "TelecontrolCore.Data.Protocol.DNP3"
                                     select t).ToList();
            lClassList.AddRange((from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                 where t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.Group"
                                 select t).ToList());
            lClassList.AddRange((from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                 where t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject"
                                 select t).ToList());
            lClassList.AddRange((from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                 where t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870"
                                 select t).ToList());
            lClassList.AddRange((from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                 where t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870.DataObject"
                                 select t).ToList());

            Type tType = lClassList.Find(x => x.Name == sObjectName);
            if (tType == null)
            {
                return null;
            }
            // Needs a public parameterless constructor; the instance is created before the checks,
            // so it is simply dropped when a check fails.
            IBaseElement itfNewElement = (IBaseElement)Activator.CreateInstance(tType);

            IBaseElement itfPossibleParent = GetPossibleParent(tType);
            if (itfPossibleParent != null)
            {
                var tSubNode = itfPossibleParent.SupportedSubmodules.Find(x => x.Type == tType);

                // Per-parent limit: with Maximum 2 and two children of this type already under the
                // parent, 2 < 2 fails and the max-type message is shown.
                if (GetSubnodeCount(itfPossibleParent.ID, tSubNode.Type) < tSubNode.Maximum)
                {
                    // Project-wide limits follow in order: data objects, DNP3 connectors, then
                    // servers.
                    if (IsDataObject(tType) && GetObjectCount() >= CDataManager.C_MAX_OBJECTS)
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgCanAddMaxObjects", CDataManager.C_MAX_OBJECTS.ToString()), CLanguageModel.GetText("msgInfo"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return null;
                    }
                    if (IsConnector(tType) && GetDNP3ConnectorCount() >= CDataManager.C_MAX_CONNECTIONS)
                    {
                        MessageBox.Show(CLanguageModel.GetText("msgCanAddMaxConnectors", CDataManager.C_MAX_CONNECTIONS.ToString()), CLanguageModel.GetText("msgInfo"), MessageBoxButton.OK, MessageBoxImage.Hand);
                        return null;
                    }
                    if (IsServer(tType) && GetServerCount(tType) >= CDataManager.C_MAX_SERVER)
                    {
                        // The server limit is skipped when one command-line argument is exactly
                        // "debug".
                        if (!Environment.GetCommandLineArgs().Contains("debug"))
                        {
                            MessageBox.Show(CLanguageModel.GetText("msgCanAddMaxServer", CDataManager.C_MAX_SERVER.ToString()), CLanguageModel.GetText("msgInfo"), MessageBoxButton.OK, MessageBoxImage.Hand);
                            return null;
                        }
                    }
                    Guid NewElementID = Guid.Empty;
                    // IEC 60870 info objects go through Add_IEC60870 so that objects of the same
                    // type stay next to each other.
                    if (itfNewElement is IEC60870.DataObject.IInfoObjectServer)
                    {
                        NewElementID = CDataManager.ProjectList.Current.Add_IEC60870(itfPossibleParent.ID, itfNewElement);
                    }
                    else
                    {
                        NewElementID = CDataManager.ProjectList.Current.Add(itfPossibleParent.ID, itfNewElement);
                    }

                    // The element is looked up again by its returned ID, and required child
                    // elements are created under it before it is returned.
                    AddMandatoryNodes(CDataManager.ProjectList.Current.GetElement(NewElementID));
                    return GetElement(NewElementID);
                }
                else
                {
                    MessageBox.Show(CLanguageModel.GetText("msgCanAddMaxType", tSubNode.Maximum.ToString(), itfNewElement.Name), CLanguageModel.GetText("msgInfo"), MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            return null;
        }
        public void Clear()
        {
            // The Clear event fires before the new configuration is added, so listeners see Clear,
            // then Add for the fresh root, then the property push for the new selection.
            _ProjectEntries.Clear();
            ProjectUpdated?.Invoke(ENUM_Event.Clear, null);
            CConfiguration cConfiguration = new CConfiguration();
            Add(Guid.Empty, cConfiguration);
            SelectedElement = cConfiguration;
        }
        /// <summary>
        /// A refused removal (see CanRemove) does nothing and raises no event.
        /// </summary>
        public void Remove(IBaseElement iElement)
        {
            if (CanRemove(iElement))
            {
                _ProjectEntries.Remove(iElement);

                // Every descendant leaves the flat list, but only the removed element is unlinked
                // from its parent; the descendants keep their own Subnodes and Parent links.
                foreach (IBaseElement tChild in GetAllSubnodes(iElement))
                {
                    _ProjectEntries.Remove(tChild);
                }
                ProjectUpdated?.Invoke(ENUM_Event.Remove, iElement);

                if (iElement.Parent != null)
                {
                    iElement.Parent.Subnodes.Remove(iElement);
                }
                // Renumbers the remaining data objects of the removed element's type, for example
                // three objects numbered 0, 1 and 2 become 0 and 1 after the middle one is
                // removed.
                UpdateObjectIndex(iElement);
            }
        }
        /// <summary>
        /// Each matching child goes through Remove, then all children of that type are dropped from
        /// the parent's Subnodes even if CanRemove kept one in the flat list.
        /// </summary>
        public void RemoveSubnodes(IBaseElement itfParent, Type tTargetType)
        {
            foreach (IBaseElement subelement in itfParent.Subnodes.FindAll(x => x.GetType() == tTargetType))
            {
                Remove(subelement);
            }
            itfParent.Subnodes.RemoveAll(x => x.GetType() == tTargetType);
        }
        public IBaseElement GetMainElement()
        {
            return _ProjectEntries.FirstOrDefault(x => x.IDParent == Guid.Empty);
        }
        public IBaseElement GetElement(Guid ID)
        {
            return _ProjectEntries.Find(x => x.ID == ID);
        }
        public IBaseElement GetElement(Type tType)
        {
            return _ProjectEntries.Find(x => x.GetType() == tType);
        }
        /// <summary>
        /// Matches the exact runtime type first; only when nothing matches are elements
        /// implementing tType as an interface returned. Cast throws InvalidCastException if an
        /// element is not a T.
        /// </summary>
        public List<T> GetElements<T>(Type tType) where T : IBaseElement
        {
            List<T> lReturnValue = _ProjectEntries.FindAll(x => x.GetType() == tType).Cast<T>().ToList();
            if (lReturnValue.Count == 0)
            {
                lReturnValue = _ProjectEntries.FindAll(x => x.GetType().GetInterfaces().Contains(tType)).Cast<T>().ToList();
            }
            return lReturnValue;
        }
        public IBaseElement GetParent(Guid ParentID)
        {
            return _ProjectEntries.Find(x => x.ID == ParentID);
        }
        /// <summary>
        /// The result holds the direct children first, then each child's descendants in turn, with
        /// the element itself left out.
        /// </summary>
        public List<IBaseElement> GetAllSubnodes(IBaseElement iElement)
        {
            List<IBaseElement> lSubElements = new List<IBaseElement>();
            lSubElements.AddRange(iElement.Subnodes);
            
            foreach (IBaseElement itfBaseElement in iElement.Subnodes)
            {
                if (itfBaseElement.Subnodes.Count > 0)
                {
                    lSubElements.AddRange(GetAllSubnodes(itfBaseElement));
                }
            }
            return lSubElements;
        }
        /// <summary>
        /// Matches are collected first, scanning backwards, so the list is not changed while it is
        /// read. The count returned is the number of matches, which can be higher than the number
        /// that Remove actually deleted.
        /// </summary>
        public int RemoveAll<T>(Predicate<IBaseElement> match)
        {
            int iReturnValue = 0;
            List<IBaseElement> lTemp = new List<IBaseElement>();

            for (int i = _ProjectEntries.Count - 1; i >= 0; i--)
            {
                if (match(_ProjectEntries[i]))
                {
                    iReturnValue++;
                    lTemp.Add(_ProjectEntries[i]);
                }
            }

            foreach (IBaseElement itfDataPoint in lTemp)
            {
                Remove(itfDataPoint);
            }

            return iReturnValue;
        }

        /// <summary>
        /// Only these two exact types count as connectors; subclasses do not.
        /// </summary>
        public bool IsConnector(Type tType)
        {
            return tType == typeof(DNP3.CConnectorSerial)
                || tType == typeof(DNP3.CConnectorEthernet);
        }
        /// <summary>
        /// Each call scans every type in the assembly; membership is by exact Type in the two
        /// data-object namespaces.
        /// </summary>
        public bool IsDataObject(Type tType)
        {
            List<Type> lClassList = (from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                     where t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject"
                                     select t).ToList();
            lClassList.AddRange((from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                 where t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870.DataObject"
                                 select t).ToList());
            return lClassList.Contains(tType);
        }
        public bool IsDataObject_DNP3(Type tType)
        {
            List<Type> lClassList = (from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                     where t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject"
                                     select t).ToList();
            return lClassList.Contains(tType);
        }
        public bool IsDataObject_IEC60870(Type tType)
        {
            List<Type> lClassList = (from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                     where t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870.DataObject"
                                     select t).ToList();
            return lClassList.Contains(tType);
        }
        public bool IsServer(Type tType)
        {
            return tType == typeof(DNP3.CServerDNP3)
                || tType == typeof(IEC60870.CServer60870_101)
                || tType == typeof(IEC60870.CServer60870_104E1)
                || tType == typeof(IEC60870.CServer60870_104E2);
        }
        /// <summary>
        /// Counts only direct children whose exact type equals tType; an unknown parent ID gives 0.
        /// </summary>
        public int GetSubnodeCount(Guid IDParent, Type tType)
        {
            IBaseElement itfParent = GetElement(IDParent);
            if (itfParent != null)
            {
                return itfParent.Subnodes.Count(x => x.GetType() == tType);
            }
            return 0;
        }
        /// <summary>
        /// Counts across the project that CDataManager.ProjectList.Current returns, not necessarily
        /// this instance.
        /// </summary>
        public int GetDNP3ConnectorCount()
        {
            return CDataManager.ProjectList.Current.Count(x => x is DNP3.CConnectorSerial
                                                            || x is DNP3.CConnectorEthernet);
        }
        public int GetObjectCount()
        {
            List<Type> lClassList = (from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                     where t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject"
                                     select t).ToList();
            lClassList.AddRange((from t in Assembly.GetExecutingAssembly().GetTypes().ToList()
                                 where t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870.DataObject"
                                 select t).ToList());

            return CDataManager.ProjectList.Current.Count(x => lClassList.Contains(x.GetType()));
        }
        /// <summary>
        /// The DNP3 count includes Ethernet connectors together with DNP3 servers; any other type
        /// gets the count of all three IEC 60870 server types.
        /// </summary>
        public int GetServerCount(Type tType)
        {
            if (tType == typeof(DNP3.CServerDNP3))
            {
                return CDataManager.ProjectList.Current.Count(x => x is DNP3.CServerDNP3
                                                               || x is DNP3.CConnectorEthernet);
            }
            else
            {
                return CDataManager.ProjectList.Current.Count(x => x is IEC60870.CServer60870_101
                                                               || x is IEC60870.CServer60870_104E1
                                                               || x is IEC60870.CServer60870_104E2);
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// For info objects the new element goes right after the last entry of the same type, both
        /// in the flat list and in the parent's Subnodes; an element of a new type is appended at
        /// the end.
        /// </summary>
        internal Guid Add_IEC60870(Guid IDParent, IBaseElement iElement)
        {
            iElement.IDParent = IDParent;

            if (iElement is IEC60870.DataObject.IInfoObjectServer)
            {
                IBaseElement itfSameElement = _ProjectEntries.LastOrDefault(x => x.GetType() == iElement.GetType());
                if (itfSameElement != null)
                {
                    int iIndex = _ProjectEntries.LastIndexOf(itfSameElement);
                    _ProjectEntries.Insert(iIndex + 1, iElement);
                }
                else
                {
                    _ProjectEntries.Add(iElement);
                }
            }
            else
            {
                _ProjectEntries.Add(iElement);
            }
            // If no element has IDParent as its ID, the element stays in the flat list without a
            // parent link.
            IBaseElement tParent = _ProjectEntries.Find(x => x.ID == IDParent);
            if (tParent != null)
            {
                if (iElement is IEC60870.DataObject.IInfoObjectServer)
                {
                    IBaseElement itfSameElement = tParent.Subnodes.LastOrDefault(x => x.GetType() == iElement.GetType());
                    if (itfSameElement != null)
                    {
                        int iIndex = tParent.Subnodes.LastIndexOf(itfSameElement);
                        tParent.Subnodes.Insert(iIndex + 1, iElement);
                    }
                    else
                    {
                        tParent.Subnodes.Add(iElement);
                    }
                }
                else
                {
                    tParent.Subnodes.Add(iElement);
                }
                iElement.Parent = tParent;
            }
            ProjectUpdated?.Invoke(ENUM_Event.Add, iElement);
            UpdateObjectIndex(iElement);

            return iElement.ID;
        }
        /// <summary>
        /// The element is appended before its parent is searched for, and its PropertyChanged is
        /// forwarded to this project's PropertyChanged.
        /// </summary>
        internal Guid Add(Guid IDParent, IBaseElement iElement)
        {
            iElement.IDParent = IDParent;
            _ProjectEntries.Add(iElement);
            IBaseElement tParent = _ProjectEntries.Find(x => x.ID == IDParent);
            if (tParent != null)
            {
                tParent.Subnodes.Add(iElement);
                iElement.Parent = tParent;
            }
            ProjectUpdated?.Invoke(ENUM_Event.Add, iElement);
            UpdateObjectIndex(iElement);

            iElement.PropertyChanged += IElement_PropertyChanged;

            return iElement.ID;
        }
        /// <summary>
        /// Only DNP3 data objects are renumbered: all elements of exactly this type get 0, 1, 2 and
        /// so on, in flat-list order.
        /// </summary>
        private void UpdateObjectIndex(IBaseElement iElement)
        {
            if (iElement is DNP3.DataObject.IDataObject)
            {
                List<IBaseElement> lItfDataObjects = GetElements<IBaseElement>(iElement.GetType());
                for (int i = 0; i < lItfDataObjects.Count; i++)
                {
                    ((DNP3.DataObject.IDataObject)lItfDataObjects[i]).UpdateIndex(i);
                }
            }
        }
        /// <summary>
        /// Recursive, so the mandatory children of each mandatory child are added as well, depth
        /// first.
        /// </summary>
        private void AddMandatoryNodes(IBaseElement itfParent)
        {
            foreach (IBaseElement itfBaseElement in itfParent.GetSupportedSubNode("M"))
            {
                CDataManager.ProjectList.Current.Add(itfParent.ID, itfBaseElement);
                AddMandatoryNodes(itfBaseElement);
            }
        }
        /// <summary>
        /// A removable element needs CanDelete and a parent; the root is never removable. If the
        /// parent defines a subnode rule for the type, more than Minimum siblings must exist, so
        /// with Minimum 1 and one sibling removal is refused, and with two it is allowed.
        /// </summary>
        private bool CanRemove(IBaseElement iElement)
        {
            if (iElement.CanDelete)
            {
                if (iElement.Parent != null)
                {
                    CPropertyModel.CSubNode cSubNode = iElement.Parent.SupportedSubmodules.Find(x => x.Type == iElement.GetType());
                    return cSubNode == null || iElement.Parent.Subnodes.Count(x => x.GetType() == iElement.GetType()) > cSubNode.Minimum;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// A single element that accepts the type is returned directly. With several candidates,
        /// the selection's subtree, the selection itself and its ancestors are searched for
        /// elements of the first candidate's type; exactly one hit is returned, otherwise null.
        /// </summary>
        private IBaseElement GetPossibleParent(Type type)
        {
            List<IBaseElement> lPossibleElements = _ProjectEntries.FindAll(x => x.SupportedSubmodules.Exists(y => y.Type == type));
            if (lPossibleElements.Count == 1)
            {
                return lPossibleElements[0];
            }
            else if (lPossibleElements.Count > 1 && _SelectedElement != null)
            {
                List<IBaseElement> lSubnodes = GetAllSubnodes(_SelectedElement);
                lSubnodes.Add(_SelectedElement);
                lSubnodes.AddRange(GetAllParentElements(_SelectedElement));

                if (lSubnodes.Count(x => x.GetType() == lPossibleElements[0].GetType()) == 1)
                {
                    return lSubnodes.Find(x => x.GetType() == lPossibleElements[0].GetType());
                }
            }
            return null;
        }
        /// <summary>
        /// The list runs from the nearest parent up to the root.
        /// </summary>
        private List<IBaseElement> GetAllParentElements(IBaseElement iElement)
        {
            List<IBaseElement> lParents = new List<IBaseElement>();
            if (iElement.Parent != null)
            {
                lParents.Add(iElement.Parent);
                lParents.AddRange(GetAllParentElements(iElement.Parent));
            }

            return lParents;
        }

        private void IElement_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            PropertyChanged?.Invoke(cProperty, sNewValue, sLastValue);
        }
        #endregion

        #region Interface implementation
        /// <summary>
        /// The explicit IList members below work directly on the flat list and skip events, parent
        /// links and index updates.
        /// </summary>
        int ICollection<IBaseElement>.Count => _ProjectEntries.Count;

        bool ICollection<IBaseElement>.IsReadOnly => false;

        IBaseElement IList<IBaseElement>.this[int index] { get => _ProjectEntries[index]; set => _ProjectEntries[index] = value; }

        int IList<IBaseElement>.IndexOf(IBaseElement item)
        {
            return _ProjectEntries.IndexOf(item);
        }
        void IList<IBaseElement>.Insert(int index, IBaseElement item)
        {
            _ProjectEntries.Insert(index, item);
        }
        void IList<IBaseElement>.RemoveAt(int index)
        {
            _ProjectEntries.RemoveAt(index);
        }
        void ICollection<IBaseElement>.Add(IBaseElement item)
        {
            _ProjectEntries.Add(item);
        }
        void ICollection<IBaseElement>.Clear()
        {
            _ProjectEntries.Clear();
        }
        bool ICollection<IBaseElement>.Contains(IBaseElement item)
        {
            return _ProjectEntries.Contains(item);
        }
        void ICollection<IBaseElement>.CopyTo(IBaseElement[] array, int arrayIndex)
        {
            _ProjectEntries.CopyTo(array, arrayIndex);
        }
        bool ICollection<IBaseElement>.Remove(IBaseElement item)
        {
            return _ProjectEntries.Remove(item);
        }
        System.Collections.Generic.IEnumerator<IBaseElement> System.Collections.Generic.IEnumerable<IBaseElement>.GetEnumerator()
        {
            return _ProjectEntries.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _ProjectEntries.GetEnumerator();
        }
        #endregion
    }
}
