using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System;
using System.Reflection;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data;

namespace TelecontrolCore.Data.Language
{
    /// <summary>
    /// access to language
    /// </summary>
    public static class CLanguageModel
    {
        #region Members

        /// <summary>
        /// list of language items
        /// </summary>
        private static List<CLanguageItem> _cLanguageItems = new List<CLanguageItem>();

        #endregion //Members

        #region Language Model méthods

        /// <summary>
        /// read language from the Language.xml file
        /// </summary>
        /// <param name="tnMainNode"></param>
        public static void ReadLanguage(XmlNode tnMainNode)
        {
            // Entries are appended on every call, so reading the same file twice gives duplicate
            // keys; the lookups return the first match.
            foreach (XmlNode xnLanguageNode in tnMainNode.ChildNodes)
            {
                // Element and attribute names are compared without regard to case.
                if (xnLanguageNode.Name.ToLower() == "Item".ToLower())
                {
                    // An item with no InternName attribute is stored with an empty key.
                    string sKey = "";
                    // If more than one attribute matches InternName, the last one wins.
                    foreach (XmlAttribute xaLanguageAttribute in xnLanguageNode.Attributes)
                    {
                        if (xaLanguageAttribute.Name.ToLower() == "InternName".ToLower())
                        {
                            sKey = xaLanguageAttribute.InnerText;
                        }
                    }

                    // Every child of an Item counts as a language, with its element name
                    // lowercased as the tag, so comment or text nodes also give entries.
                    foreach (XmlNode xnSubNode in xnLanguageNode.ChildNodes)
                    {
                        // A language node that has no Text child keeps Text as null, and this
                        // still counts as a found key in GetText.
                        CLanguageItem cLanguageItem = new CLanguageItem();
                        cLanguageItem.Key = sKey;
                        cLanguageItem.LanguageTag = xnSubNode.Name.ToLower();

                        foreach (XmlNode xnLanguageText in xnSubNode.ChildNodes)
                        {

                            if (xnLanguageText.Name.ToLower() == "Text".ToLower())
                            {
                                cLanguageItem.Text = xnLanguageText.InnerText;
                                // The two-character sequence backslash-n in the XML becomes a real
                                // line break.
                                if (cLanguageItem.Text.IndexOf("\\n") != -1)
                                {
                                    cLanguageItem.Text = cLanguageItem.Text.Replace("\\n", "\n");
                                }
                            }
                            if (xnLanguageText.Name.ToLower() == "Tooltip".ToLower())
                            {
                                cLanguageItem.ToolTip = xnLanguageText.InnerText;
                                if (cLanguageItem.ToolTip.IndexOf("\\n") != -1)
                                {
                                    cLanguageItem.ToolTip = cLanguageItem.ToolTip.Replace("\\n", "\n");
                                }
                            }
                        }
                        // The result is one entry per key and language pair.
                        _cLanguageItems.Add(cLanguageItem);
                    }
                }
            }
        }

        /// <summary>
        /// get a text with the key in the current language
        /// </summary>
        /// <param name="sElementName">is the key for get a language text</param>
        /// <returns>a text in the current language</returns>
        public static string GetText(string sElementName, string sAdd1 = "", string sAdd2 = "", string sAdd3 = "", string sAdd4 = "")
        {
            string sResult = string.Empty;
            // Until the property model has been read, every key returns an empty string and no
            // message is shown.
            if (CPropertyModel.ReadDone)
            {
                // The tag is compared without case, but the key must match exactly, case included.
                CLanguageItem cLanguageItem = _cLanguageItems.Find(x => x.LanguageTag.ToLower() == CDataManager.AppProperties.CurrentLangTag.ToLower() && x.Key == sElementName);

                if (cLanguageItem != null)
                {
                    sResult = cLanguageItem.Text;

                    // Placeholder one is replaced in the original text; the later placeholders
                    // then build on the result.
                    if (!string.IsNullOrEmpty(sAdd1))
                        sResult = cLanguageItem.Text?.Replace("###1", sAdd1);

                    if (!string.IsNullOrEmpty(sAdd2))
                        sResult = sResult?.Replace("###2", sAdd2);

                    if (!string.IsNullOrEmpty(sAdd3))
                        sResult = sResult?.Replace("###3", sAdd3);

                    if (!string.IsNullOrEmpty(sAdd4))
                        sResult = sResult?.Replace("###4", sAdd4);

                    return sResult;
                }
                else
                {
                    // The message box is shown inside a try so a missing key never throws,
                    // including when it is called while no window can show a message.
                    try
                    {
                        MessageBox.Show("Can not find the text of element with the key: '" + sElementName + "'", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }

                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// gets a tool tip text for a UIElement
        /// </summary>
        /// <param name="sElementName">key for tooltip search</param>
        /// <returns>a tool tip text in current language</returns>
        public static string GetToolTip(string sElementName, string sAdd1 = "", string sAdd2 = "")
        {
            string sResult = string.Empty;
            // Unlike GetText, this does not wait for ReadDone and does not report missing keys.
            CLanguageItem cLanguageItem = _cLanguageItems.Find(x => x.LanguageTag.ToLower() == CDataManager.AppProperties.CurrentLangTag.ToLower() && x.Key == sElementName);

            if (cLanguageItem != null)
            {
                sResult = cLanguageItem.ToolTip;

                // An item without a Tooltip node keeps a null ToolTip, also with placeholders.
                if (!string.IsNullOrEmpty(sAdd1))
                    sResult = cLanguageItem.ToolTip?.Replace("###1", sAdd1);

                if (!string.IsNullOrEmpty(sAdd2))
                    sResult = sResult?.Replace("###2", sAdd2);

                return sResult;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// check if the language element eqists
        /// </summary>
        /// <param name="sElementName">key for check</param>
        /// <returns>returns true if the key eqists</returns>
        public static bool ElementExist(string sElementName)
        {
            // Only the current language counts, as in GetText, so a key found only in another
            // language leaves the control's text as it is.
            return _cLanguageItems.Exists(x => x.LanguageTag.ToLower() == CDataManager.AppProperties.CurrentLangTag.ToLower() && x.Key == sElementName);
        }

        /// <summary>
        /// Set the language to all controls and windows
        /// </summary>
        /// <param name="depObj">is a dependency object (in most cases a gui item like window or control)</param>
        public static void SetLanguage(DependencyObject depObj)
        {
            // if parentObj is a window than set text direct (with method GetText)
            if (depObj is Window)
            {
                (depObj as Window).Title = GetText((depObj as Window).Name);
            }

            // Candidate properties are tried in order, Content, Header, Label,
            // ApplicationButtonLabel; a later one is taken only while the one before is missing or
            // does not hold a string.
            PropertyInfo pi = null;

            foreach (DependencyObject dpobj in GetAllObjects(depObj))
            {
                if (dpobj is Control)
                {
                    Control cControl = dpobj as Control;

                    // Reflection finds these names on any control type, so custom controls with
                    // these properties are covered too.
                    pi = cControl.GetType().GetProperties().Where(x => x.Name == "Content").FirstOrDefault();
                    if (CheckType(pi, cControl))
                    {
                        pi = cControl.GetType().GetProperties().Where(x => x.Name == "Header").FirstOrDefault();
                    }
                    if (CheckType(pi, cControl))
                    {
                        pi = cControl.GetType().GetProperties().Where(x => x.Name == "Label").FirstOrDefault();
                    }
                    if (CheckType(pi, cControl))
                    {
                        pi = cControl.GetType().GetProperties().Where(x => x.Name == "ApplicationButtonLabel").FirstOrDefault();
                    }

                    // pi can end up pointing at a property that does not hold a string; the text
                    // is then still written to it through ChangeType.
                    if (pi != null)
                    {
                        if (ElementExist(cControl.Name))
                        {
                            Type propType = pi.PropertyType;
                            if (propType.IsGenericType && propType.GetGenericTypeDefinition() == typeof(Nullable<>))
                            {
                                propType = propType.GetGenericArguments()[0];
                            }
                            // Convert.ChangeType throws if the string cannot be turned into the
                            // property type.
                            pi.SetValue(cControl, Convert.ChangeType(GetText(cControl.Name), propType), null);
                        }
                    }
                    // The tooltip is set only when the current language gives a non-empty tooltip,
                    // so tooltips already on the control stay otherwise.
                    if (!string.IsNullOrEmpty(cControl.Name) && !string.IsNullOrEmpty(GetToolTip(cControl.Name)))
                    {
                        cControl.ToolTip = GetToolTip(cControl.Name);
                    }
                }
                else if (dpobj is TextBlock)
                {
                    // TextBlocks are not controls, so they are handled here, and only their Text
                    // is set.
                    if (ElementExist((dpobj as TextBlock).Name))
                    {
                        (dpobj as TextBlock).Text = GetText((dpobj as TextBlock).Name);
                    }
                }
            }
        }

        #endregion //Language Model Methods

        #region Private methods

        /// <summary>
        /// check the type of property from control
        /// </summary>
        /// <param name="pi">the property</param>
        /// <param name="ctlControl">the control </param>
        /// <returns>returns true if the object has no value from type string</returns>
        private static bool CheckType(PropertyInfo pi, Control ctlControl)
        {
            // True means look at the next candidate property; false means this property already
            // holds a string and is used.
            if (pi == null)
            {
                return true;
            }
            else
            {
                if (pi.GetValue(ctlControl, null) == null || (pi.GetValue(ctlControl, null).GetType() != typeof(string) || pi.GetValue(ctlControl, null) == null))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// gets the all child object from a DependenyObject
        /// </summary>
        /// <param name="depObj">a dependency object (parent object of object tree)</param>
        /// <returns>list of all child objects</returns>
        private static List<DependencyObject> GetAllObjects(DependencyObject depObj)
        {
            List<DependencyObject> lObjectSet = new List<DependencyObject>();
            // DataGrid columns are not in the logical tree, so they are added here; they are not
            // controls or TextBlocks, so SetLanguage sets nothing on them.
            if (depObj is DataGrid)
            {
                lObjectSet.AddRange((depObj as DataGrid).Columns);
            }
            // Only the logical tree is walked, so items made from templates are not reached.
            foreach (object child in LogicalTreeHelper.GetChildren(depObj))
            {
                if (child is DependencyObject)
                {
                    DependencyObject childDO = (DependencyObject)child;

                    lObjectSet.Add(childDO);
                    // The walk is depth-first and recursive, with the parent listed before its
                    // children.
                    lObjectSet.AddRange(GetAllObjects(childDO));
                }
            }
            return lObjectSet;
        }

        #endregion //Private methods

        #region NesterClasses

        /// <summary>
        /// class for one language item
        /// </summary>
        internal class CLanguageItem
        {
            /// <summary>
            /// current language tag
            /// </summary>
            public string LanguageTag { get; set; }

            /// <summary>
            /// is the key to search in language model
            /// </summary>
            public string Key { get; set; }

            /// <summary>
            /// is the text to show
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// is the tooltip to show
            /// </summary>
            public string ToolTip { get; set; }

            /// <summary>
            /// constructor to init the language item
            /// </summary>
            /// <param name="sTag">is the language tag of the model</param>
            /// <param name="sKey">is the search key to find the language item</param>
            /// <param name="sText">is the text to show</param>
            /// <param name="sToolTip">is the tooltip to show</param>
            public CLanguageItem(string sTag, string sKey, string sText, string sToolTip)
            {
                // Tags are stored as given here, while ReadLanguage stores them in lower case;
                // lookups compare without case, so both work.
                LanguageTag = sTag;
                Key = sKey;
                Text = sText;
                ToolTip = sToolTip;
            }

            public CLanguageItem() { }
        }


        /// <summary>
        /// class for languages that supported in application
        /// </summary>
        internal class CSupportedLanguage
        {
            /// <summary>
            /// is the language tag, for example de, en, ...
            /// </summary>
            public string Tag { get; set; }

            /// <summary>
            /// is the name of the language model
            /// </summary>
            public string Name { get; set; }

            public CSupportedLanguage() { }

            public CSupportedLanguage(string sTag, string sName)
            {
                Name = sName;
                Tag = sTag;
            }
        }
        #endregion //Nester Classes
    }
}
