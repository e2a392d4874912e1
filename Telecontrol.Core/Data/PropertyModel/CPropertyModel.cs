/*
 * Loads a configurator model from an XML resource embedded in the assembly and keeps it in static
 * lists that the rest of the program queries by class, protocol, name or ID. ReadPropertyModel
 * walks the root element once and hands each Protocol section to the Sort_ methods. Those methods
 * build property templates, object descriptions with their properties and allowed subnodes, and
 * enumerations, all tagged with that section's protocol. Object properties are resolved against
 * templates already read, so templates must come earlier in the document than the objects that use
 * them. The lookup methods then read these lists. GetMyProperties returns copies made by Clone,
 * while the template getters return the stored instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Editors;
using TelecontrolCore.Data.PropertyModel.SubClasses;
using Oblerio.DRAVABEX.Shared.Controls;
using Oblerio.DRAVABEX.Shared.Controls.StandardControls;

namespace TelecontrolCore.Data.PropertyModel
{
    public static class CPropertyModel
    {
        /// <summary>
        /// Protocol tag stored on every template, object description and enum read from a Protocol
        /// section. None is also what a section gets when its Name attribute is missing or does not
        /// parse. GetObjects and GetSubnodes treat None as matching any protocol.
        /// </summary>
        public enum Protocol
        {
            None = 0,
            DNP3 = 1,
            IEC60870 = 2
        }

        /// <summary>
        /// Time tag index of an IEC 60870 information object, as CBaseObjectServer stores it.
        /// </summary>
        public enum IndexTimeIEC60870
        {
            TimeIndex24BitNorm = 0,
            Time24BitIP = 1,
            TimeIndex56BitIP = 2
        }

        /// <summary>
        /// Measured value kind of an IEC 60870 information object (the ENUM_MeasuredValue IDs).
        /// </summary>
        public enum IndexMeasureIEC60870
        {
            Norm = 0,
            Scaled = 1,
            ShortInt = 2
        }

        /// <summary>
        /// Description of one configurable object class read from an Object element: its protocol,
        /// class name, optional ID, delete flag, localized description, the child types it allows
        /// and its properties.
        /// </summary>
        public class CobjectDescription
        {
            /// <summary>
            /// Builds a new description with Class, CanDelete and Description assigned from this
            /// one. Each property is cloned through CProperty.Clone, and each subnode is rebuilt
            /// from its type, bounds and option. The rebuilt subnodes start with empty Subnodes
            /// lists of their own, and Protocol and ID are left at their defaults.
            /// </summary>
            public object Clone()
            {
                var tReturn = new CobjectDescription();
                tReturn.Class = Class;
                tReturn.CanDelete = CanDelete;
                tReturn.Description = Description;
                // A fresh list, so adding clones never touches this description's own Properties
                // list.
                tReturn.Properties = new List<CProperty>();
                if (this.Properties != null)
                {
                    foreach (var prop in this.Properties)
                    {
                        tReturn.Properties.Add((CProperty) prop.Clone());
                    }
                }

                if (Subnodes != null)
                {
                    foreach (var prop in Subnodes)
                    {
                        tReturn.Subnodes.Add(new CSubNode(prop.Type, prop.Minimum, prop.Maximum, prop.Option));
                    }
                }

                return tReturn;
            }

            public Protocol Protocol { get; set; }
            public String Class { get; set; }
            public String ID { get; set; }
            public Boolean CanDelete { get; set; }
            public CDescriptionList Description { get; set; } = new CDescriptionList();
            public List<CSubNode> Subnodes { get; set; } = new List<CSubNode>();
            public List<CProperty> Properties { get; set; } = new List<CProperty>();
        }

        /// <summary>
        /// Child type allowed under an object, built by GetSubnodes from one element of a Subnodes
        /// block. Type is the class whose short name matched the element, Minimum and Maximum come
        /// from its Min and Max attributes, and Subnodes holds the same structure for that
        /// element's own children.
        /// </summary>
        public class CSubNode
        {
            public Type Type { get; set; }
            public Int32 Maximum { get; set; }
            public Int32 Minimum { get; set; }

            public String Option { get; set; } = "O";
            public List<CSubNode> Subnodes { get; set; } = new List<CSubNode>();


            public CSubNode(Type tType, Int32 iMin, Int32 iMax, String sOption)
            {
                Type = tType;
                Maximum = iMax;
                Minimum = iMin;
                Option = sOption;
            }
        }

        /// <summary>
        /// Named enumeration for one protocol, read from an ENUM element. Its entries keep XML
        /// order and are looked up by ID or by localized text.
        /// </summary>
        public class CEnum
        {
            public String Name { get; set; }
            public Protocol Protocol { get; set; }
            public List<CEnumItem> Entries { get; set; } = new List<CEnumItem>();
        }

        /// <summary>
        /// One enumeration entry: ID comes from the ID attribute, localized texts from its child
        /// elements, and an optional image and a DevProfileName are kept as read.
        /// </summary>
        public class CEnumItem
        {
            private String _Image;
            public Int32 ID { get; set; }
            public String Text => Description.GetText();
            public String DevProfileName { get; set; }
            public System.Windows.Media.ImageSource Image { get; set; }

            /// <summary>
            /// Setting a non-empty path also loads Image. A path without the /Resources/ prefix
            /// gets it added, so "icon.png" becomes "/Resources/icon.png", and the result is
            /// appended to this assembly's pack URI component path. Null or empty values are
            /// ignored, leaving both _Image and Image as they were.
            /// </summary>
            public String ImageString
            {
                get => _Image;
                set
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        _Image = (value.StartsWith("/Resources/")) ? value : "/Resources/" + value;
                        Image = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component" + _Image));
                    }
                }
            }
            /// <summary>
            /// Returns the localized text, so any control that displays the item through ToString
            /// shows that text rather than the type name.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }

            public CDescriptionList Description { get; set; } = new CDescriptionList();
        }

        /// <summary>
        /// Language offered by the configuration: Tag is the element name inside SupportedLanguages
        /// and Name is its inner text.
        /// </summary>
        public class CSupportedLanguage
        {
            public string Tag { get; set; }

            public string Name { get; set; }

            public CSupportedLanguage()
            {

            }
            public CSupportedLanguage(string sTag, string sName)
            {
                Name = sName;
                Tag = sTag;
            }
        }

        #region Fields

        private const string C_PROPERTY_FILE = "ConfiguratorProperties.xml";
        /// <summary>
        /// Parsed from the GUID element with Guid.Parse; a malformed value throws and ends the read
        /// in the catch block.
        /// </summary>
        private static Guid _VendorGuid;
        /// <summary>
        /// Set only after a read finishes without an exception. While it is true, ReadPropertyModel
        /// returns at once, so clearing it is what makes the next call reload everything.
        /// </summary>
        public static Boolean ReadDone = false;

        private static String _sPropertyFileVersion = "";
        private static List<CSupportedLanguage> _lSupportedLanguages = new List<CSupportedLanguage>();

        private static String _sVendor = "";

        /// <summary>
        /// Static stores filled by ReadPropertyModel and queried by the public getters; they are
        /// replaced with new lists at the start of each read.
        /// </summary>
        private static List<CEnum> _lEnums = new List<CEnum>();
        private static List<CobjectDescription> _lObjectDescriptions = new List<CobjectDescription>();
        private static List<CProperty> _lPropertyTemplates = new List<CProperty>();

        #endregion Fields

        #region Methods

        /// <summary>
        /// Loads the whole model once. All four lists are replaced first, then the embedded
        /// resource is parsed and each child of the root TelecontrolCore element is handled by
        /// name; unknown elements are ignored. Any exception, such as a malformed GUID or a
        /// non-numeric enum ID, shows a message box and leaves ReadDone false. What was read so far
        /// then stays in the lists until the next call clears them and tries again.
        /// </summary>
        public static void ReadPropertyModel()
        {
            if (ReadDone) return;
            
            _lSupportedLanguages = new List<CSupportedLanguage>();
            _lEnums = new List<CEnum>();
            _lObjectDescriptions = new List<CobjectDescription>();
            _lPropertyTemplates = new List<CProperty>();

            // GetManifestResourceStream returns null when no resource has exactly this name.
            var configXmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TelecontrolCore.Data.Files.TelecontrolConfigurator.xml");
            try
            {
                var doc = new XmlDocument();
                // The using block disposes the stream as soon as the document is loaded.
                using (configXmlStream)
                    doc.Load(configXmlStream);
                foreach (XmlNode tn0 in doc.ChildNodes)
                {
                    if (tn0.Name == "TelecontrolCore")
                    {
                        foreach (XmlNode tnMainNode in tn0.ChildNodes)
                        {
                            switch (tnMainNode.Name)
                            {
                                case "Version":
                                    _sPropertyFileVersion = tnMainNode.InnerText;
                                    break;
                                case "GUID":
                                    _VendorGuid = Guid.Parse(tnMainNode.InnerText);
                                    break;
                                case "Vendor":
                                    _sVendor = tnMainNode.InnerText;
                                    break;
                                case "SupportedLanguages":
                                    foreach (XmlNode tnNode1 in tnMainNode.ChildNodes)
                                    {
                                        _lSupportedLanguages.Add( new CSupportedLanguage( tnNode1.Name, tnNode1.InnerText));
                                    }

                                    // If the current language tag is not among the supported tags
                                    // (compared case-insensitively), it is switched to "en", but
                                    // only when "en" is itself supported; otherwise the current
                                    // tag is kept. Example: current "fr" with supported de and en
                                    // becomes "en".
                                    if (_lSupportedLanguages.Exists(x => x.Tag.ToLower() == CDataManager.AppProperties.CurrentLangTag.ToLower()) == false )
                                    {
                                        if (_lSupportedLanguages.Exists(x => x.Tag.ToLower() == "en" ) == true)
                                        {
                                            CDataManager.AppProperties.CurrentLangTag = "en";
                                        }
                                    }
                                    break;
                                case "Protocol":
                                    // Starts as None, and Enum.TryParse leaves it None when the
                                    // Name attribute is absent or does not match a member name, so
                                    // that section's entries are tagged None. The match is
                                    // case-sensitive, so "dnp3" also gives None.
                                    Protocol protocol = Protocol.None;
                                    foreach (XmlAttribute tnAtt in tnMainNode.Attributes)
                                    {
                                        if (tnAtt.Name.ToLower() == "Name".ToLower())
                                        {
                                            Enum.TryParse(tnAtt.InnerText, out protocol);
                                        }
                                    }

                                    // Children are handled in document order, and object
                                    // properties look up templates already in _lPropertyTemplates.
                                    // A PropertyTemplates block must therefore come before the
                                    // ObjectConfiguration that uses it.
                                    foreach (XmlNode tnNode1 in tnMainNode.ChildNodes)
                                    {
                                        switch (tnNode1.Name)
                                        {
                                            case "ObjectConfiguration":
                                                Sort_ObjectConfiguration(tnNode1, protocol);
                                                break;
                                            case "PropertyTemplates":
                                                Sort_PropertyTemplates(tnNode1, protocol);
                                                break;
                                            case "EnumList":
                                                Sort_EnumList(tnNode1, protocol);
                                                break;
                                        }
                                    }
                                    break;
                                case "LanguageList":
                                    // Language texts are handed to CLanguageModel, which reads
                                    // them from this node itself.
                                    TelecontrolCore.Data.Language.CLanguageModel.ReadLanguage(tnMainNode);
                                    break;
                            }
                        }
                    }
                }
                ReadDone = true;
                

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while reading 'ConfiguratorProperties.xml' file! DEBUG:\n" + ex.Message + "\n\n" + ex.StackTrace, "Error", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Builds one template per Property child, with the element name matched
        /// case-insensitively, and appends it. The Class attribute becomes OwnerClass and Name
        /// becomes TemplateName; both are compared case-insensitively in later lookups. Duplicate
        /// names are all kept, and lookups through List.Find return the first one added.
        /// </summary>
        private static void Sort_PropertyTemplates(XmlNode tnMainNode, Protocol eProto)
        {
            foreach (XmlNode tnNode1 in tnMainNode.ChildNodes)
            {
                if (tnNode1.Name.ToLower() == "Property".ToLower())
                {
                    var cNewProp = GetPropertyTemplate(tnNode1);
                    cNewProp.Protocol = eProto;
                    foreach (XmlAttribute tAtt in tnNode1.Attributes)
                    {
                        if (tAtt.Name.ToLower() == "Class".ToLower())
                        {
                            cNewProp.OwnerClass = tAtt.InnerText;
                        }
                        else if (tAtt.Name.ToLower() == "Name".ToLower())
                        {
                            cNewProp.TemplateName = tAtt.InnerText;
                        }
                    }

                    _lPropertyTemplates.Add(cNewProp);
                }
            }
        }

        /// <summary>
        /// Builds one CobjectDescription per Object child and appends it, even when it has no Class
        /// attribute. In that case Class stays empty and never matches a type name in GetObjects or
        /// GetMyProperties. Attribute and child names here are matched case-sensitively, unlike in
        /// the template parsing.
        /// </summary>
        private static void Sort_ObjectConfiguration(XmlNode tnMainNode, Protocol eProto)
        {
            foreach (XmlNode tnNode1 in tnMainNode.ChildNodes)
            {
                if (tnNode1.Name.ToLower() == "Object".ToLower())
                {
                    var cObject = new CobjectDescription();
                    cObject.Class = string.Empty;
                    cObject.Protocol = eProto;

                    foreach (XmlAttribute tAtt in tnNode1.Attributes)
                    {
                        if (tAtt.Name == "Class")
                        {
                            cObject.Class = tAtt.InnerText;
                        }
                        else if (tAtt.Name == "ID")
                        {
                            cObject.ID = tAtt.InnerText;
                        }
                        else if (tAtt.Name == "CanDetete")
                        {
                            // The attribute is read under the name CanDetete; any value other than
                            // "true" in any letter case sets CanDelete to false.
                            cObject.CanDelete = ((tAtt.InnerText.ToLower() == "true") ? true : false);
                        }
                    }

                    foreach (XmlNode tnNode2 in tnNode1.ChildNodes)
                    {
                        // Object descriptions use each child element's name as the language tag
                        // and its inner text as the text, whereas template descriptions read Label
                        // and Description attributes.
                        if (tnNode2.Name == "Description")
                        {
                            foreach (XmlNode tn3 in tnNode2.ChildNodes)
                            {
                                var cDescription = new CPropDescription();
                                cDescription.Tag = tn3.Name;
                                cDescription.Text = tn3.InnerText;
                                cObject.Description.Add(cDescription);
                            }
                        }
                        else if (tnNode2.Name == "Subnodes")
                        {
                            // Candidate types are the classes in the protocol namespaces of this
                            // assembly. GetSubnodes then narrows them by element name and by the
                            // protocol name appearing in the namespace.
                            List<Type> lClassList = System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3").ToList();
                            lClassList.AddRange(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.Group").ToList());
                            lClassList.AddRange(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject").ToList());
                            lClassList.AddRange(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870").ToList());
                            lClassList.AddRange(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870.DataObject").ToList());
                            cObject.Subnodes = GetSubnodes(tnNode2, lClassList, eProto);
                        }
                        else if (tnNode2.Name == "Property")
                        {
                            // GetProperty returns null when a template is not found; that
                            // property is left out.
                            var cProp = GetProperty(tnNode2, cObject.Class, eProto);
                            if (cProp != null)
                                cObject.Properties.Add(cProp);
                        }
                        else if (tnNode2.Name == "Window")
                        {
                            // A Window without a Name attribute, or with an empty one, contributes
                            // no properties at all.
                            String sWindow = String.Empty;
                            foreach (XmlAttribute tAtt in tnNode2.Attributes)
                            {
                                if (tAtt.Name == "Name")
                                {
                                    sWindow = tAtt.InnerText;
                                }
                            }

                            if (!String.IsNullOrEmpty(sWindow))
                            {
                                foreach (XmlNode tn4 in tnNode2.ChildNodes)
                                {
                                    if (tn4.Name == "Property")
                                    {
                                        var cProp = GetProperty(tn4, cObject.Class, eProto);
                                        // Properties inside a Window are tagged with that window
                                        // name. Properties placed directly under Object keep the
                                        // Window value they already had, for example one copied
                                        // from a template. A property whose template is not found
                                        // is left out.
                                        if (cProp == null)
                                            continue;
                                        cProp.Window = sWindow;

                                        cObject.Properties.Add(cProp);
                                    }
                                }
                            } 
                        }
                    }
                    _lObjectDescriptions.Add(cObject);
                }
            }
        }

        /// <summary>
        /// Builds one CEnum per ENUM child, and every child of an ENUM becomes an entry in document
        /// order. An entry's ID goes through Convert.ToInt32, so a non-numeric ID throws and aborts
        /// the whole read. Each child element of an entry becomes one localized description. An
        /// ENUM without a Name is built but not stored.
        /// </summary>
        private static void Sort_EnumList(XmlNode tnMainNode, Protocol eProto)
        {
            foreach (XmlNode tnNode1 in tnMainNode.ChildNodes)
            {
                CEnum eNum = new CEnum();
                eNum.Protocol = eProto;
                if (tnNode1.Name == "ENUM")
                {
                    foreach (XmlAttribute tAtt in tnNode1.Attributes)
                    {
                        if (tAtt.Name == "Name")
                        {
                            eNum.Name = tAtt.InnerText;
                        }
                    }

                    foreach (XmlNode tnNode2 in tnNode1.ChildNodes)
                    {
                        CEnumItem cEnumItem = new CEnumItem();

                        foreach (XmlAttribute tAtt in tnNode2.Attributes)
                        {
                            if (tAtt.Name == "ID")
                            {
                                cEnumItem.ID = Convert.ToInt32(tAtt.InnerText);
                            }
                            else if (tAtt.Name == "Image")
                            {
                                cEnumItem.ImageString = tAtt.InnerText;
                            }
                            else if (tAtt.Name == "DevProfileName")
                            {
                                cEnumItem.DevProfileName = tAtt.InnerText;
                            }
                        }

                        if (tnNode2.HasChildNodes)
                        {
                            foreach (XmlNode tn4 in tnNode2.ChildNodes)
                            {
                                var tPropDescription = new CPropDescription();
                                tPropDescription.Tag = tn4.Name;
                                foreach (XmlAttribute tAtt in tn4.Attributes)
                                {
                                    if (tAtt.Name.ToLower() == "Label".ToLower())
                                    {
                                        tPropDescription.Text = tAtt.InnerText;
                                    }
                                    else if (tAtt.Name.ToLower() == "Description".ToLower())
                                    {
                                        // The XML holds a literal backslash followed by n; it is
                                        // turned into a real line break, so the tooltip shows the
                                        // text on two lines.
                                        tPropDescription.Tooltip = tAtt.InnerText.Replace("\\n", "\n");
                                    }
                                }

                                cEnumItem.Description.Add(tPropDescription);
                            }

                        }

                        eNum.Entries.Add(cEnumItem);
                    }

                    if (!String.IsNullOrEmpty(eNum.Name))
                    {
                        _lEnums.Add(eNum);
                    }
                }
            }
        }


        /// <summary>
        /// Builds a CProperty from a template element. Description children give localized label
        /// and tooltip pairs keyed by element name, Value sets the value attributes, and Invisible
        /// and Disable each add one condition rule. Any other child element is ignored.
        /// Description, Invisible and Disable may repeat, each time adding more descriptions or
        /// rules.
        /// </summary>
        private static CProperty GetPropertyTemplate(XmlNode tnMainNode)
        {
            var cProperty = new CProperty();

            foreach (XmlNode tnNode1 in tnMainNode.ChildNodes)
            {
                switch (tnNode1.Name)
                {
                    case "Description":
                        foreach (XmlNode tn2 in tnNode1.ChildNodes)
                        {
                            var tPropDescription = new CPropDescription();
                            tPropDescription.Tag = tn2.Name;
                            foreach (XmlAttribute tAtt in tn2.Attributes)
                            {
                                if (tAtt.Name.ToLower() == "Label".ToLower())
                                {
                                    tPropDescription.Text = tAtt.InnerText;
                                }
                                else if (tAtt.Name.ToLower() == "Description".ToLower())
                                {
                                    tPropDescription.Tooltip = tAtt.InnerText.Replace("\\n", "\n");
                                }
                            }

                            cProperty.Description.Add(tPropDescription);
                        }

                        break;
                    case "Value":
                        // Attributes are matched case-sensitively. Save, IsVariable and IsEditable
                        // are true only for "true" in any letter case; anything else gives false.
                        foreach (XmlAttribute tAtt in tnNode1.Attributes)
                        {
                            if (tAtt.Name == "Default")
                            {
                                cProperty.Value.Value = tAtt.InnerText;
                                cProperty.Value.Default = tAtt.InnerText;
                            }
                            else if (tAtt.Name == "Type")
                            {
                                cProperty.Value.Type = tAtt.InnerText;
                            }
                            else if (tAtt.Name == "TypeDir")
                            {
                                cProperty.Value.TypeDir = tAtt.InnerText;
                            }
                            else if (tAtt.Name == "Min")
                            {
                                cProperty.Value.Min = tAtt.InnerText;
                            }
                            else if (tAtt.Name == "Max")
                            {
                                cProperty.Value.Max = tAtt.InnerText;
                            }
                            else if (tAtt.Name == "Save")
                            {
                                cProperty.Value.Save = ((tAtt.InnerText.ToUpper() == "TRUE") ? true : false);
                            }
                            else if (tAtt.Name == "IsVariable")
                            {
                                cProperty.Value.IsVariable = ((tAtt.InnerText.ToUpper() == "TRUE") ? true : false);
                            } else if (tAtt.Name == "IsEditable")
                            {
                                cProperty.Value.IsEditable = ((tAtt.InnerText.ToUpper() == "TRUE") ? true : false);
                            }
                        }

                        // Value is forced to Default after all attributes are read, so the current
                        // value starts equal to the default whatever the attribute order. Without
                        // a Default attribute it takes whatever Default already held.
                        cProperty.Value.Value = cProperty.Value.Default;
                        break;

                    // A rule is kept only when it has an ObjectName. Condition is split on '|', so
                    // "0|2" gives the list "0", "2".
                    case "Invisible":
                        var tBehaviorIN = new CBehavior();
                        foreach (XmlAttribute tAtt in tnNode1.Attributes)
                        {
                            if (tAtt.Name == "ObjectName")
                            {
                                tBehaviorIN.ObjectName = tAtt.InnerText;
                            }
                            else if (tAtt.Name == "Condition")
                            {
                                var tCondition = tAtt.InnerText.Split('|');
                                tBehaviorIN.Condition = tCondition.ToList();
                            }
                        }

                        if (!string.IsNullOrEmpty(tBehaviorIN.ObjectName))
                        {
                            cProperty.VisualBehavior.InvisibleCondition.Add(tBehaviorIN);
                        }

                        break;
                    // Built the same way as Invisible, but added to DisableCondition.
                    case "Disable":
                        var tBehaviorDIS = new CBehavior();
                        foreach (XmlAttribute tAtt in tnNode1.Attributes)
                        {
                            if (tAtt.Name == "ObjectName")
                            {
                                tBehaviorDIS.ObjectName = tAtt.InnerText;
                            }
                            else if (tAtt.Name == "Condition")
                            {
                                var tCondition = tAtt.InnerText.Split('|');
                                tBehaviorDIS.Condition = tCondition.ToList();
                            }
                        }

                        if (!string.IsNullOrEmpty(tBehaviorDIS.ObjectName))
                        {
                            cProperty.VisualBehavior.DisableCondition.Add(tBehaviorDIS);
                        }

                        break;
                }
            }

            return cProperty;
        }

        /// <summary>
        /// Builds one property for an object, and the order of attributes matters. Template
        /// replaces the property under construction with a clone of the template, so Name, CfgTag,
        /// X or Y given before Template are lost. X and Y only shift a Margin that already exists,
        /// which at that point can only come from the template, because child control elements are
        /// read after all attributes. Non-element nodes give an empty CProperty. Returns null when
        /// the Template attribute resolves to nothing.
        /// </summary>
        private static CProperty GetProperty(XmlNode tnMainNode, String sOwnerClass, Protocol eProto)
        {
            CProperty cNewProp = new CProperty();
            String sPropName = String.Empty;
            Int32 iXpos = 0;
            Int32 iYpos = 0;
            Int32 iOffsetX = 0;
            Int32 iOffsetY = 0;
            String sType = String.Empty;
            CProperty cPropTemplate = null;

            // Control
            if (tnMainNode.NodeType == XmlNodeType.Element)
            {
                sPropName = String.Empty;

                foreach (XmlAttribute tAtt in tnMainNode.Attributes)
                {
                    switch (tAtt.Name)
                    {
                        case "Template":
                            // The lookup prefers a template owned by this object class in the same
                            // protocol, then falls back to any template of that name in the
                            // protocol; names and classes compare case-insensitively.
                            cPropTemplate = _lPropertyTemplates.Find(x => x.OwnerClass.ToLower() == sOwnerClass.ToLower() && x.Protocol == eProto && x.TemplateName.ToLower() == tAtt.InnerText.ToLower());
                            if (cPropTemplate == null)
                            {
                                cPropTemplate = _lPropertyTemplates.Find(x => x.TemplateName.ToLower() == tAtt.InnerText.ToLower() && x.Protocol == eProto );
                            }

                            if (cPropTemplate == null)
                            {
                                // A Template attribute that resolves to nothing makes the whole
                                // property null, and callers leave it out.
                                return null; 
                            }

                            if (cPropTemplate != null)
                            {
                                cNewProp = (CProperty) cPropTemplate.Clone();
                            }

                            break;
                        case "Name":
                            cNewProp.Name = tAtt.InnerText;
                            break;
                        case "CfgTag":
                            cNewProp.CfgTag = tAtt.InnerText;
                            break;
                        // X adds to the first (left) margin value and Y to the second (top); see
                        // SetMargin for the arithmetic.
                        case "X":
                            iXpos = Convert.ToInt32(tAtt.InnerText);
                            SetMargin(cNewProp, iXpos, 0);
                            break;
                        case "Y":
                            iYpos = Convert.ToInt32(tAtt.InnerText);
                            SetMargin(cNewProp, iYpos, 1);
                            break;
                        case "OffsetX":
                            iOffsetX = Convert.ToInt32(tAtt.InnerText);
                            break;
                        case "OffsetY":
                            iOffsetY = Convert.ToInt32(tAtt.InnerText);
                            break;
                        case "Type":
                            sType = tAtt.InnerText;
                            break;
                        default:
                            break;
                    }
                }

                // Each child element names a control type. It is searched by short name in WPF's
                // System.Windows.Controls, this assembly's View.Controls, the Actipro editors and
                // the shared control namespaces, in that order, and the first match wins. A found
                // type becomes ControlType, and every attribute of the element is stored as a
                // control property.
                foreach (XmlNode tnNodeLevel1 in tnMainNode.ChildNodes)
                {
                    List<Type> lClassList = typeof(System.Windows.Controls.Control).Assembly.GetTypes().ToList().Where(t => t.Namespace == "System.Windows.Controls").ToList();
                    lClassList.AddRange(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.View.Controls").ToList());
                    Assembly actiproEditorsAssembly = Assembly.GetAssembly(typeof(Int32EditBox));
                    lClassList.AddRange(actiproEditorsAssembly.GetTypes().ToList().Where(t => t.Namespace == "ActiproSoftware.Windows.Controls.Editors"));
                    Assembly sharedControlsAssembly = Assembly.GetAssembly(typeof(FrameTextBox));
                    lClassList.AddRange(sharedControlsAssembly.GetTypes().ToList().Where(t => t.Namespace == "Oblerio.DRAVABEX.Shared.Controls.StandardControls"));
                    lClassList.AddRange(sharedControlsAssembly.GetTypes().ToList().Where(t => t.Namespace == "Oblerio.DRAVABEX.Shared.Controls"));

                    Type tType = lClassList.Find(x => x.Name == tnNodeLevel1.Name);
                    if (tType != null)
                    {
                        cNewProp.ControlType = tType;
                        foreach (XmlAttribute tAtt in tnNodeLevel1.Attributes)
                        {
                            // A leading x: prefix is removed from attribute names, so x:Name is
                            // stored as Name. Entries are appended to the existing list, not
                            // replacing entries of the same name.
                            CControlProperty cControlProp = new CControlProperty(tAtt.Name.Replace("x:", ""), tAtt.InnerText);
                                cNewProp.ListOfControlProp.Add(cControlProp);
                        }
                    }
                    else
                    {
                        // An unknown control name only shows a debug message box; the property is
                        // still returned, without a ControlType set by this element.
                        MessageBox.Show("DEBUG: Das Control '" + tnNodeLevel1.InnerText + "' kann nicht gefunden werden", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            return cNewProp;
        }

        /// <summary>
        /// Returns every description whose Class equals the type's short name, ignoring case;
        /// Protocol.None means any protocol. The stored objects themselves are returned, not
        /// clones.
        /// </summary>
        public static List<CobjectDescription> GetObjects(Type tType, Protocol eProto)
        {
            if (eProto == Protocol.None)
            {
                return _lObjectDescriptions.FindAll(x => x.Class.ToLower() == tType.Name.ToLower());
            }

            return _lObjectDescriptions.FindAll(x => x.Class.ToLower() == tType.Name.ToLower() && x.Protocol == eProto);
        }

        /// <summary>
        /// Finds the first description for the type's short name and protocol. When sID is given,
        /// the search is redone with ID included; if no description has that ID, the result is an
        /// empty CobjectDescription rather than the class-only match. A match is returned through
        /// Clone. Any exception, including a null tType, also yields an empty description.
        /// </summary>
        public static CobjectDescription GetMyProperties(Type tType, Protocol eProto, string sID = null)
        {
            try
            {
                CobjectDescription cObject = _lObjectDescriptions.Find(x => x.Class.ToLower() == tType.Name.ToLower() && x.Protocol == eProto);
                if (!string.IsNullOrEmpty(sID))
                {
                    cObject = _lObjectDescriptions.Find(x => x.Class.ToLower() == tType.Name.ToLower() && x.Protocol == eProto && x.ID == sID);
                }

                if (cObject != null)
                {
                    return (CobjectDescription) cObject.Clone();
                }

                return new CobjectDescription();
            }
            catch (Exception)
            {
                return new CobjectDescription();
            }
        }

        /// <summary>
        /// Looks up a template by owner class and name within the protocol, ignoring case. The
        /// stored template instance is returned, not a copy, so changing it changes what later
        /// lookups see. Returns null when neither search matches.
        /// </summary>
        public static CProperty GetProperty(Type tType, String sPropName, Protocol eProto)
        {
            var tReturn = _lPropertyTemplates.Find(x => x.OwnerClass.ToLower() == tType.Name.ToLower() && x.Protocol == eProto && x.TemplateName.ToLower() == sPropName.ToLower());
            if (tReturn == null)
            {
                // The fallback finds any template with that name in the same protocol.
                tReturn = _lPropertyTemplates.Find(x => x.TemplateName.ToLower() == sPropName.ToLower() && x.Protocol == eProto );
            }

            return tReturn;
        }

        /// <summary>
        /// Works like the Type overload, but the owner class is first resolved by exact short name
        /// among the protocol classes of this assembly. When no class has that name, only the
        /// template name and protocol are matched. The stored template is returned, or null.
        /// </summary>
        public static CProperty GetProperty(String sType, String sPropName, Protocol eProto)
        {
            CProperty tReturn = null;

            List<Type> lClassList = System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3").ToList();
            lClassList.AddRange(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.Group").ToList());
            lClassList.AddRange(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject").ToList());
            lClassList.AddRange(System.Reflection.Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870").ToList());
            var tType = lClassList.Find(x => x.Name == sType);
            if (tType != null)
            {
                tReturn = _lPropertyTemplates.Find(x => x.OwnerClass.ToLower() == tType.Name.ToLower() && x.Protocol == eProto && x.TemplateName.ToLower() == sPropName.ToLower());
                if(tReturn == null)
                {
                    //Find Property Without specific type:
                    tReturn = _lPropertyTemplates.Find(x => x.TemplateName.ToLower() == sPropName.ToLower() && x.Protocol == eProto);
                }
            } else
            {
                tReturn = _lPropertyTemplates.Find(x => x.TemplateName.ToLower() == sPropName.ToLower() && x.Protocol == eProto);
            }

            return tReturn;
        }

        /// <summary>
        /// Exact, case-sensitive match on both name and protocol; returns null when none matches.
        /// </summary>
        public static CEnum GetEnum(String sName, Protocol eProto)
        {
            return _lEnums.Find(x => x.Name == sName && x.Protocol == eProto);
        }

        /// <summary>
        /// Finds the entry whose Description.GetText() result equals sName exactly and returns its
        /// ID. A null enum, or no matching text, returns 0, the same value an entry with ID 0 would
        /// give, so callers cannot tell a miss from that match.
        /// </summary>
        public static Int32 GetEnumIndex(CEnum cEnum, String sName, String sEnum, String sCurrentLanguge)
        {
            if (cEnum != null)
            {
                CEnumItem tItem = cEnum.Entries.Find(x => x.Description.GetText() == sName);
                if (tItem != null)
                {
                    return tItem.ID;
                }

                return 0;
            }
            return 0;
            
        }

        /// <summary>
        /// Resolves the enum by exact name and protocol first, then matches the entry text the same
        /// way as the overload taking a CEnum, with the same 0 result on any miss.
        /// </summary>
        public static Int32 GetEnumIndex(String sName, String sEnum, Protocol eProto, String sCurrentLanguge)
        {
            CEnum cEnum = _lEnums.Find(x => x.Name == sEnum && x.Protocol == eProto);
            if (cEnum != null)
            {
                CEnumItem tItem = cEnum.Entries.Find(x => x.Description.GetText() == sName);
                if (tItem != null)
                {
                    return tItem.ID;
                }

                return 0;
            }

            return 0;
        }

        /// <summary>
        /// Adds iValue to one part of a comma-separated Margin control property: index 0 is the
        /// first value, index 1 the second. Example: Margin "10,20,0,0" with X=5 becomes
        /// "15,20,0,0". Nothing changes when there is no Margin entry, when it does not have
        /// exactly four parts, or when the index is outside 0 to 1. A part that is not an integer
        /// makes Convert.ToInt32 throw.
        /// </summary>
        private static void SetMargin(CProperty cNewProp, Int32 iValue, Int32 iMarginIx)
        {
            var tMargin = cNewProp.ListOfControlProp.Find(x => x.Name == "Margin");
            if (cNewProp.ListOfControlProp.Count > 0 && tMargin != null && iMarginIx >= 0 & iMarginIx <= 1)
            {
                var tMarginArray = tMargin.Value.Split(',');
                if (tMarginArray.Count() == 4)
                {
                    Int32 iNew = Convert.ToInt32(tMarginArray[iMarginIx]) + iValue;
                    tMarginArray[iMarginIx] = iNew.ToString();
                    tMargin.Value = String.Join(",", tMarginArray);
                }
            }
        }

        /// <summary>
        /// Turns each non-comment child into a CSubNode when a candidate type has the element's
        /// name and, unless the protocol is None, a namespace containing the protocol name, such as
        /// DNP3 in TelecontrolCore.Data.Protocol.DNP3.Group. The element's own children are read
        /// the same way, recursively. An element with no matching type is dropped along with all
        /// its children.
        /// </summary>
        private static List<CSubNode> GetSubnodes(XmlNode tnMainNode, List<Type> lClassList, Protocol eProto)
        {
            var tReturn = new List<CSubNode>();

            foreach (XmlNode tnNodeLevel1 in tnMainNode.ChildNodes)
            {
                if (tnNodeLevel1.NodeType != XmlNodeType.Comment)
                {
                    // These defaults apply when attributes are missing. Int32.TryParse sets its
                    // output to 0 on failure, so Max="abc" gives a maximum of 0, not 10000.
                    Int32 ixMax = 10000;
                    Int32 ixMin = 0;
                    String sOption = "O";
                    foreach (XmlAttribute tAtt in tnNodeLevel1.Attributes)
                    {
                        if (tAtt.Name == "Max")
                        {
                            Int32.TryParse(tAtt.InnerText, out ixMax);
                        }
                        else if (tAtt.Name == "Min")
                        {
                            Int32.TryParse(tAtt.InnerText, out ixMin);
                        }
                        else if (tAtt.Name == "Option")
                        {
                            sOption = tAtt.InnerText;
                        }
                    }

                    Type tType = lClassList.Find(x => x.Name == tnNodeLevel1.Name && (x.Namespace.Contains(eProto.ToString()) || eProto == Protocol.None));
                    if (tType != null)
                    {
                        var tNew = new CSubNode(tType, ixMin, ixMax, sOption);
                        tNew.Subnodes = GetSubnodes(tnNodeLevel1, lClassList, eProto);
                        tReturn.Add(tNew);
                    }
                }
            }
            return tReturn;
        }

        /// <summary>
        /// Returns the entry with this ID from the named enum of the protocol, or null when the
        /// enum or the ID is not there. The first entry wins if IDs repeat.
        /// </summary>
        public static CEnumItem GetEnumByIx(String sEnum, Protocol eProto, Int32 iIx)
        {
            var tReturn = _lEnums.Find(x => x.Name == sEnum && x.Protocol == eProto);
            if (tReturn != null)
            {
                return tReturn.Entries.Find(x => x.ID == iIx);
            }
            return null;
        }

        /// <summary>
        /// Returns the stored list itself, so changes by callers alter it until the next read
        /// replaces it.
        /// </summary>
        public static List<CSupportedLanguage> GetSuppLanguages()
        {
            return _lSupportedLanguages;
        }

        /// <summary>
        /// Tags compare case-insensitively, so "EN" finds "en"; an unknown tag gives an empty
        /// string.
        /// </summary>
        public static String GetSupportedLanguageName(String sTag)
        {
            var tReturn = _lSupportedLanguages.Find(x => x.Tag.ToUpper() == sTag.ToUpper());
            if (tReturn != null)
            {
                return tReturn.Name;
            }

            return String.Empty;
        }

        /// <summary>
        /// Reverse of GetSupportedLanguageName: a case-insensitive name match, or an empty string
        /// when none matches.
        /// </summary>
        public static String GetSupportedLanguageTag(String sName)
        {
            var tReturn = _lSupportedLanguages.Find(x => x.Name.ToUpper() == sName.ToUpper());
            if (tReturn != null)
            {
                return tReturn.Tag;
            }
            return String.Empty;
        }
        #endregion
    }
}
