/*
 * Base for configuration tree nodes that load their property list, texts and allowed child types
 * from the property model for their runtime type and protocol. Changes to each owned property go
 * through Event_PropertyChangedEvent, which first re-evaluates the invisible and disabled flags of
 * dependent properties and then raises PropertyChanged again for listeners. Assigning Parent also
 * subscribes to the properties of each ancestor up to a CConfiguration, so an ancestor's value can
 * hide or disable properties here. Typed reads fall back to a property's default while it is
 * hidden or disabled, and a language change reloads the texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.ViewModel.TreeView;
using TelecontrolCore.Data.PropertyModel.SubClasses;

namespace TelecontrolCore.Data.Protocol.Basic
{
    /// <summary>
    /// Abstract BaseClass representing a ConfigDeviceNode
    /// </summary>
    internal abstract class CBaseElement : IBaseElement, ICloneable
    {
        #region public interface

        /// <summary>
        /// The subscription ties the element to the application-wide language event for as long as
        /// that event's source lives.
        /// </summary>
        public CBaseElement()
        {
            CDataManager.AppProperties.CurrentLanguageChanged += Event_CurrentLanguageChanged;
        }
        
        private void Event_CurrentLanguageChanged(object sender, EventArgs e)
        {
            // Only the three texts are refreshed; properties and other model data stay as they
            // are. Name and Description get the same localised text as Text, and assigning Text
            // raises TextChanged.
            CPropertyModel.CobjectDescription cObject = CPropertyModel.GetMyProperties(this.GetType(), this.Protocol);
            Text = cObject.Description.GetText();
            Name = cObject.Description.GetText();
            Description = cObject.Description.GetText();
        }

        private Guid _ID;
        /// <summary>
        /// The id is created on first read and kept afterwards; with no setter it is fixed from
        /// then on, and Clone(CBaseElement) does not copy it, so a copy gets its own id.
        /// </summary>
        public Guid ID
        {
            get 
            {
                if (_ID == Guid.Empty)
                {
                    _ID = Guid.NewGuid();
                }
                return _ID; 
            }
        }

        private string _Text;
        public string Text 
        { 
            get => _Text; 
            set
            { 
                // TextChanged fires on every assignment, even when the text is unchanged.
                _Text = value;
                TextChanged?.Invoke();
            } 
        }
        public bool CanDelete { get; set; }
        public string Name { get; set; }
        public Guid IDParent { get; set; }
        private IBaseElement _Parent;
        public IBaseElement Parent 
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
                RegisterParentEvents(_Parent);
            }
        }
        public CPropertyModel.Protocol Protocol { get; set; }
        public CTreeMember TreeViewMember { get; set; }
        public bool IsTreeViewMember { get; set; }
        public string ImageName { get; set; } 
        public string Description { get; set; }
        /// <summary>
        /// True when at least one property's value carries a non-empty error text.
        /// </summary>
        public bool HaveError => Properties.Exists(x => !string.IsNullOrEmpty(x.Value.Error));

        public List<IBaseElement> Subnodes { get; set; } = new List<IBaseElement>();
        public List<CProperty> Properties { get; set; } = new List<CProperty>();
        public List<CPropertyModel.CSubNode> SupportedSubmodules { get; set; } = new List<CPropertyModel.CSubNode>();
        public Guid DeviceID { get; set; }

        public abstract bool CanExportAsCSV { get; }

        public event Action TextChanged;
        public event CProperty.ValueChangedEventHandler PropertyChanged;
        public event Action<IBaseElement> ParentChanged;

        /// <summary>
        /// Get auf Attributes
        /// </summary>
        protected void GetMyProperties()
        {
            // Replaces the whole property list with the model's; each property is subscribed,
            // given this element as owner and used to evaluate its dependants, so the flags start
            // consistent with the loaded values.
            CPropertyModel.CobjectDescription cObject = CPropertyModel.GetMyProperties(this.GetType(), this.Protocol);
            Properties = cObject.Properties;
            Text = cObject.Description.GetText();
            Name = cObject.Description.GetText();
            Description = cObject.Description.GetText();
            CanDelete = cObject.CanDelete;
            SupportedSubmodules = cObject.Subnodes;
            Properties.ForEach(x => {
                x.PropertyChanged += Event_PropertyChangedEvent;
                x.IOwner = this;
                CheckPropertyForInvisible(x);
            });
        }
        /// <summary>
        /// Considers only supported types that implement IBaseElement and whose option matches; a
        /// null or empty option matches all. Option is upper-cased but sOption is not, so only
        /// upper-case text matches. For each object description the model returns, one new instance
        /// is created with the parameterless constructor, so two descriptions yield two instances;
        /// the description itself is not applied. The results are produced lazily as the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<IBaseElement> GetSupportedSubNode(string sOption)
        {
            foreach (CPropertyModel.CSubNode cSuppNode in SupportedSubmodules)
            {
                if (cSuppNode.Type.GetInterfaces().Contains(typeof(IBaseElement)))
                {
                    if (cSuppNode.Option.ToUpper() == sOption || string.IsNullOrEmpty(sOption))
                    {
                        List<CPropertyModel.CobjectDescription> lObjects = CPropertyModel.GetObjects(cSuppNode.Type, this.Protocol);
                        foreach (CPropertyModel.CobjectDescription cObject in lObjects)
                        {
                            yield return (IBaseElement)Activator.CreateInstance(cSuppNode.Type);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// schaut ob priority hohter oder tiefer ist und setzt die inacitve anhand mit econditions 
        /// </summary>
        public void CheckPropertyForInvisible(CProperty cRaiseProperty)
        {
            // Set Invisible
            foreach (CProperty Element in Properties.FindAll(x => x.VisualBehavior.InvisibleCondition.Exists(y => y.ObjectName == cRaiseProperty.Name)))
            {
                // Each dependent property is reset to visible, then hidden if any condition
                // matches. A condition's object is looked up by name here and falls back to the
                // raising property when no local property has that name, which lets a parent's
                // property drive this element. Example: a condition on Mode with values "A" and
                // "B" hides the element while Mode's value is "B".
                Element.VisualBehavior.IsInvisible = false;
                foreach (CBehavior cInvisBeh in Element.VisualBehavior.InvisibleCondition)
                {
                    CProperty cProperty = Properties.Find(x => x.Name == cInvisBeh.ObjectName);
                    if (cProperty == null)
                    {
                        cProperty = cRaiseProperty;
                    }
                    foreach (string sVar in cInvisBeh.Condition)
                    {
                        if (sVar == cProperty.Value.Value)
                        {
                            Element.VisualBehavior.IsInvisible = true;
                            // Only the value loop is left; later conditions are still checked but
                            // cannot make the element visible again.
                            break;
                        }
                    }
                }
            }
            // Set Disable
            foreach (CProperty Element in Properties.FindAll(x => x.VisualBehavior.DisableCondition.Exists(y => y.ObjectName == cRaiseProperty.Name)))
            {
                // Same evaluation as above, using DisableCondition for the disabled flag.
                Element.VisualBehavior.IsDisable = false;
                foreach (CBehavior cDisBeh in Element.VisualBehavior.DisableCondition)
                {
                    CProperty cProperty = Properties.Find(x => x.Name == cDisBeh.ObjectName);
                    if (cProperty == null)
                    {
                        cProperty = cRaiseProperty;
                    }
                    foreach (string sVar in cDisBeh.Condition)
                    {
                        if (sVar == cProperty.Value.Value)
                        {
                            Element.VisualBehavior.IsDisable = true;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// sucht nach einer property und setzt sie neu
        /// </summary>
        public bool SetProperty(string sName, string sValue)
        {
            // Returns false when no property has that name. Only a TextBox control is updated
            // directly; other controls keep their shown content.
            CProperty cProperty = Properties.Find(x => x.Name == sName);
            if (cProperty != null)
            {
                cProperty.Value.Value = sValue;
                if (cProperty.Control != null && cProperty.Control is System.Windows.Controls.TextBox)
                {
                    (cProperty.Control as System.Windows.Controls.TextBox).Text = sValue;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// gibt Value zurück mit NameProperty
        /// </summary>
        public T GetPropertyValueByName<T>(string sName)
        {
            // A missing property or any parse or conversion failure returns default(T), so a
            // result of 0 or null cannot be told apart from an error.
            CProperty cProperty = Properties.Find(x => x.Name == sName);
            try
            {
                if (cProperty != null)
                {
                    // Enums are parsed case-insensitively, so "on" becomes a member named On; a
                    // hidden or disabled property yields its default text instead of its current
                    // value.
                    if (typeof(T).IsEnum)
                    {
                        if (cProperty.VisualBehavior.IsDisable || cProperty.VisualBehavior.IsInvisible)
                        {
                            return (T)Enum.Parse(typeof(T), cProperty.Value.Default, true);
                        }
                        else
                        {
                            return (T)Enum.Parse(typeof(T), cProperty.Value.Value, true);
                        }
                    }
                    // For a nullable T the underlying type is used, so "5" read as int? becomes 5;
                    // Convert.ChangeType parses numbers with the current culture.
                    Type t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    if (cProperty.VisualBehavior.IsDisable || cProperty.VisualBehavior.IsInvisible)
                    {
                        return (T)Convert.ChangeType(cProperty.Value.Default, t);
                    }
                    else
                    {
                        return (T)Convert.ChangeType(cProperty.Value.Value, t);
                    }
                }
                return default(T);
            }
            catch(Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Fills an instance the caller created: the tree member and the supported-submodule list
        /// are shared references, while properties are cloned one by one and subscribed to the new
        /// element. Name, Description, CanDelete, Parent, Subnodes, DeviceID and ID are not copied,
        /// and the cloned properties' IOwner is not set.
        /// </summary>
        public CBaseElement Clone(CBaseElement cNew)
        {
            cNew.Protocol = this.Protocol;
            cNew.TreeViewMember = this.TreeViewMember;
            cNew.ImageName = this.ImageName;
            cNew.IDParent = this.IDParent;
            cNew.Text = this.Text;
            cNew.IsTreeViewMember = this.IsTreeViewMember;
            cNew.SupportedSubmodules = this.SupportedSubmodules;
            // Properties cNew already holds are discarded so that only the copies remain.
            cNew.Properties.Clear();
            foreach (CProperty cProperty in this.Properties)
            {
                CProperty cNewProperty = cProperty.Clone() as CProperty;
                cNew.Properties.Add(cNewProperty);
                // The copies are not run through the invisibility check; their flags come from the
                // cloned behaviour.
                cNewProperty.PropertyChanged += cNew.Event_PropertyChangedEvent;
            }
            return cNew;
        }
        #endregion

        #region private functions
        /// <summary>
        /// Dependents are re-evaluated before PropertyChanged fires, so listeners already see the
        /// updated flags.
        /// </summary>
        private void Event_PropertyChangedEvent(CProperty cProperty, string sNewValue, string sLastValue)
        {
            this.CheckPropertyForInvisible(cProperty);
            PropertyChanged?.Invoke(cProperty, sNewValue, sLastValue);

        }
        /// <summary>
        /// Walks up the parent chain, subscribing to each ancestor's properties and evaluating the
        /// dependants here; it stops at a null parent or a CConfiguration, whose properties are not
        /// watched. ParentChanged is raised once per level after the recursion returns: for
        /// this→A→B→configuration it fires with the configuration, then B, then A, and with a null
        /// parent it fires once with null.
        /// </summary>
        private void RegisterParentEvents(IBaseElement iParent)
        {
            if (iParent != null && iParent.GetType() != typeof(CConfiguration))
            {
                foreach (CProperty Element in iParent.Properties)
                {
                    Element.PropertyChanged += Event_PropertyChangedEvent;
                    CheckPropertyForInvisible(Element);
                }
                RegisterParentEvents(iParent.Parent);
            }
            this.ParentChanged?.Invoke(iParent);
        }
        /// <summary>
        /// Each concrete type supplies its own copy; the Clone(CBaseElement) overload copies the
        /// shared base state into a given instance.
        /// </summary>
        public abstract object Clone();
        #endregion
    }
}
