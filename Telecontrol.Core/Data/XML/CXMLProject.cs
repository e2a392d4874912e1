/*
 * Turns a project tree and a mapping tree into one XML document and rebuilds both from such a
 * document. Saving writes the XML into a string with XmlWriter in SaveProject, then reparses it
 * into an XmlDocument to set the declaration's encoding before writing to a file or a memory
 * stream. Loading parses a file or stream and clears both structures. It then recreates each
 * element by matching the XML element name against type names of the executing assembly in fixed
 * namespaces, and restores values from Property and ClassProperty children. Afterwards, signals
 * referenced by GUID-valued project properties have their linked objects updated; Save and both
 * Load overloads catch exceptions and report them through IStatusLogging.
 */
using System;
using System.Windows;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Linq;
using System.ComponentModel;

using Oblerio.DRAVABEX.Shared.Controls;

using TelecontrolCore.Data.Status;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Mapping;
using TelecontrolCore.Data.Mapping.Objects;

namespace TelecontrolCore.Data.XML
{
  /// <summary>
  /// Provides methods for loading and saving of WAGOTLC xml-project files.
  /// </summary>
  public static class CXMLProject
  {
    /// <summary>
    /// Root element name. LoadProject only processes a top-level node with exactly this name, so a
    /// file with any other root is read without error but loads nothing.
    /// </summary>
    private const string C_XML_START_ELEMENT = "WAGOTLC_ProjectDescription";

    /// <summary>Gets a stream with the project definitions of the currently loaded project and its slaves.</summary>
    /// <returns>The "stream" contains the complete project definition(s) in an xml format.</returns>
    /// <param name="cProject">Project structure to retrieve information from.</param>
    /// <param name="cMappingList">Mapping structure to retrieve information from.</param>
    /// <param name="itfStatus">ItfStatus to write logging information to.</param>
    public static Stream GetProjectStream(CProject cProject, CMapping cMappingList, IStatusLogging itfStatus)
    {
      // No try/catch here, so exceptions from SaveProject or the reparse reach the caller instead
      // of the status log.
      var doc = new XmlDocument();
      // Keeps the indentation SaveProject produced; without it the reparsed document drops
      // whitespace nodes and OuterXml comes out on one line.
      doc.PreserveWhitespace = true;
      // An XmlWriter over a StringBuilder declares utf-16 whatever settings.Encoding says, so the
      // declaration is rewritten to utf-8 on the next line to match the bytes produced below.
      doc.LoadXml(SaveProject(cProject, cMappingList));
      ((XmlDeclaration)doc.FirstChild).Encoding = System.Text.Encoding.UTF8.WebName;

      // Encoding.GetBytes writes no byte-order mark; the stream starts at position 0 and the
      // caller owns its disposal.
      return new MemoryStream(Encoding.UTF8.GetBytes(doc.OuterXml));
    }

    /// <summary>Saves the currently loaded project, and its slaves, to an xml-file.</summary>
    /// <param name="sFileName">The full path of the xml-file to save the current project to.</param>
    /// <param name="cProject">Project structure to retrieve information from.</param>
    /// <param name="cMappingList">Mapping structure to retrieve information from.</param>
    /// <param name="itfStatus">ItfStatus to write logging information to.</param>
    public static void Save(string sFileName, CProject cProject, CMapping cMappingList, IStatusLogging itfStatus)
    {
      // Same reparse as GetProjectStream, so XmlDocument.Save below writes the file in the
      // encoding named by the rewritten declaration.
      XmlDocument docProject = new XmlDocument();
      docProject.PreserveWhitespace = true;

      try
      {
        docProject.LoadXml(SaveProject(cProject, cMappingList));
        ((XmlDeclaration)docProject.FirstChild).Encoding = System.Text.Encoding.UTF8.WebName;
        docProject.Save(sFileName);
        // On success only the file name, not the full path, goes into the info message.
        itfStatus.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgXML_ExportOk"), Path.GetFileName(sFileName));
      }
      catch (Exception ex)
      {
        // Any failure, from building the XML or from writing the file, is logged with the
        // exception message and not rethrown.
        itfStatus.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgXML_ExportNotOk"), ex.Message);
      }
    }

    /// <summary>
    /// Builds the complete document as a string: root with Version, Guid and Generated attributes,
    /// then the project tree, then a MappingList element holding every top-level mapping item.
    /// </summary>
    private static String SaveProject(CProject cProject, CMapping cMappingList)
    {
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Encoding = System.Text.Encoding.UTF8;
      settings.Indent = true;

      StringBuilder sb = new StringBuilder();
      XmlWriter xmlWriter = XmlWriter.Create(sb, settings);
      xmlWriter.WriteStartDocument();
      xmlWriter.WriteStartElement(C_XML_START_ELEMENT);
      xmlWriter.WriteAttributeString("Version", CDataManager.C_PRG_VERSION);
      xmlWriter.WriteAttributeString("Guid", CDataManager.C_PRG_GUID);
      // Uses the current culture's date format; LoadProject only echoes this text into the log and
      // never parses it.
      xmlWriter.WriteAttributeString("Generated", DateTime.Now.ToString());

      // The project tree is written recursively from its main element; LoadProject expects that
      // element's type name to be CConfiguration.
      SaveProjectElement(cProject.GetMainElement(), xmlWriter);

      //Create the top node

      xmlWriter.WriteStartElement("MappingList");

      foreach (var item in cMappingList.GetMainElements())
      {
        SaveMappingElement(item, xmlWriter);
      }

      xmlWriter.WriteEndElement();

      xmlWriter.WriteEndElement(); //for the closing of Element C_XML_START_ELEMENT
      // Close flushes the writer into sb; reading sb before it could return an incomplete
      // document.
      xmlWriter.Close();
      return sb.ToString();
    }

    /// <summary>
    /// Writes one element named after the runtime type, then its saved properties, then all
    /// subnodes depth-first. ReadProjectElement resolves the type again by this simple name, so
    /// renaming a class makes older files unreadable for that element.
    /// </summary>
    private static void SaveProjectElement(IBaseElement itfElement, XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement(itfElement.GetType().Name);
      xmlWriter.WriteStartAttribute("Text");
      xmlWriter.WriteValue(itfElement.Text);
      xmlWriter.WriteEndAttribute();

      foreach (var item in itfElement.Properties)
      {
        // Only properties with the Save flag are written; the others keep the defaults of a
        // freshly created instance when the file is loaded.
        if (item.Value.Save)
        {
          xmlWriter.WriteStartElement("Property");
          xmlWriter.WriteAttributeString("Name", item.Name);
          xmlWriter.WriteAttributeString("Val", item.Value.Value);
          xmlWriter.WriteEndElement();
        }
      }

      foreach (var item in itfElement.Subnodes)
      {
        SaveProjectElement(item, xmlWriter);
      }

      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Mapping items are written like project elements, with Name and ID attributes and an extra
    /// set of ClassProperty children taken from reflected .NET properties.
    /// </summary>
    private static void SaveMappingElement(IMappingItem itfMappingElement, XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement(itfMappingElement.GetType().Name);
      xmlWriter.WriteAttributeString("Name", itfMappingElement.Name);
      // On load this text is read back with Guid.TryParse and assigned as the new object's ID.
      xmlWriter.WriteAttributeString("ID", itfMappingElement.ID.ToString());

      // DeclaredOnly limits this to public instance properties declared on the concrete type
      // itself, so inherited ones are not written even if they carry PropertySaveAttribute.
      foreach (var prop in itfMappingElement.GetType().GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance))
      {
        var val = prop.GetValue(itfMappingElement, null);
        if ((val != null) && (prop.GetCustomAttributes(typeof(PropertySaveAttribute), true).Count() != 0))
        {
          // Null and empty string values produce no ClassProperty, so on load such properties keep
          // the value the constructor gives them.
          if (prop.PropertyType == typeof(System.String) && string.IsNullOrEmpty(prop.GetValue(itfMappingElement, null).ToString()))
          {
            //do not save empty string they will not be saved after a deserialize 
          }
          else
          {
            xmlWriter.WriteStartElement("ClassProperty");
            xmlWriter.WriteAttributeString("Name", prop.Name);
            // Invariant culture keeps numbers portable, e.g. 1.5 is written "1.5" and not "1,5";
            // ChangeType reads with the same culture.
            xmlWriter.WriteAttributeString("Val", Convert.ToString(prop.GetValue(itfMappingElement, null), System.Globalization.CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();
          }
        }
      }

      //write all properties
      foreach (var item in itfMappingElement.Properties)
      {
        if (item.Value.Save)
        {
          xmlWriter.WriteStartElement("Property");
          xmlWriter.WriteAttributeString("Name", item.Name);
          xmlWriter.WriteAttributeString("Val", item.Value.Value);
          xmlWriter.WriteEndElement();
        }
      }

      //check for subnodes
      if (itfMappingElement != null)
      {
        // Subitems follow the element's own properties, which ReadMappingElement relies on only
        // through element names, not order.
        foreach (var item in itfMappingElement.Subnodes)
        {
          SaveMappingElement(item, xmlWriter);
        }
      }
      xmlWriter.WriteEndElement();
    }

    /// <summary>Loads the currently loaded project from an xml-file.</summary>
    /// <param name="sFileName">The full path of the xml-file to load the project from.</param>
    /// <param name="cProject">Project structure to retrieve information from.</param>
    /// <param name="cMappingList">Mapping structure to retrieve information from.</param>
    /// <param name="itfStatus">ItfStatus to write logging information to.</param>
    public static void Load(string sFileName, CProject cProject, CMapping cMappingList, IStatusLogging itfStatus)
    {
      try
      {
        var xmlProject = new XmlDocument();
        // With no resolver, external DTDs or entities referenced by the file are not fetched while
        // parsing.
        xmlProject.XmlResolver = null;
        xmlProject.Load(sFileName);
        LoadProject(xmlProject, cProject, cMappingList, itfStatus);
      }
      catch (Exception ex)
      {
        itfStatus.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgXML_ImportNotOk"), ex.Message);
        // Besides the log entry, the stack trace is shown in a message box for file loads only.
        MessageBox.Show(ex.StackTrace);
      }
    }

    /// <summary>Loads the currently loaded project from a stream.</summary>
    /// <param name="stStream">Stream containing the xml-project.</param>
    /// <param name="cProject">Project structure to retrieve information from.</param>
    /// <param name="cMappingList">Mapping structure to retrieve information from.</param>
    /// <param name="itfStatus">ItfStatus to write logging information to.</param>
    public static void Load(Stream stStream, CProject cProject, CMapping cMappingList, IStatusLogging itfStatus)
    {
      try
      {
        // Rewinds so a stream that was just written, such as one from GetProjectStream, can be
        // read; a non-seekable stream throws here and the error is logged.
        stStream.Position = 0;
        var xmlProject = new XmlDocument();
        xmlProject.XmlResolver = null;
        xmlProject.Load(stStream);
        LoadProject(xmlProject, cProject, cMappingList, itfStatus);
      }
      catch (Exception ex)
      {
        itfStatus.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgXML_ImportNotOk"), ex.Message);
      }
    }

    #region Load Methods
    /// <summary>
    /// Only the node named C_XML_START_ELEMENT among the document's children is processed; the
    /// declaration and any other nodes are skipped.
    /// </summary>
    private static void LoadProject(XmlDocument docXmlProject, CProject cProject, CMapping cMappingList, IStatusLogging itfStatus)
    {
      foreach (XmlNode xmlNode in docXmlProject.ChildNodes)
      {
        if (xmlNode.Name == C_XML_START_ELEMENT)
        {
          //check for attributes

          foreach (XmlAttribute xmlAtt in xmlNode.Attributes)
          {
            // Attribute names are compared case-insensitively here, unlike everywhere else in the
            // load code.
            if (xmlAtt.Name.ToLower() == "Version".ToLower())
            {
              itfStatus.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgXML_ImportInfoVersion"), xmlAtt.InnerText);
            }
            else if (xmlAtt.Name.ToLower() == "Generated".ToLower())
            {
              itfStatus.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgXML_ImportInfoDate"), xmlAtt.InnerText);
            }
          }

          // Both structures are cleared only once a valid root is found, so a file without it
          // leaves the previous content in place. If a later step throws, the structures stay
          // partly filled.
          cProject.Clear();
          cMappingList.Clear();
          foreach (XmlNode xmlNodeChild in xmlNode.ChildNodes)
          {
            // The project root is read into the existing main element instead of creating a new
            // instance.
            if (xmlNodeChild.Name == typeof(CConfiguration).Name)
            {
              ReadProjectElement(cProject.GetMainElement(), xmlNodeChild, itfStatus, cProject);
            }
            else if (xmlNodeChild.Name == "MappingList")
            {
              ReadMappingList(xmlNodeChild, itfStatus, cMappingList);
            }
          }

          // Called once after all mapping items have been added.
          cMappingList.ReadDone();
        }
      }

      // Runs even when no valid root was found, then working on whatever the structures still
      // contain.
      CreateSignalLinks(cProject, cMappingList);

      CDataManager.AppProperties.MappingViewIx = CDataManager.AppProperties.MappingViewIx;
    }

    /// <summary>
    /// Applies the Text attribute and Property children to itfElement. Every other child is treated
    /// as a subelement to create, register under itfElement's ID and read recursively.
    /// </summary>
    private static void ReadProjectElement(IBaseElement itfElement, XmlNode tnMainNode, IStatusLogging itfStatus, CProject cProject)
    {
      Assembly assembly = Assembly.GetExecutingAssembly();
      List<Type> lstType = assembly.GetTypes().ToList();
      List<Type> lstReturn;

      if (tnMainNode.Attributes.Count > 0)
      {
        foreach (XmlAttribute attribute in tnMainNode.Attributes)
        {
          if (attribute.Name == "Text")
          {
            itfElement.Text = attribute.InnerText;
          }
        }
      }

      foreach (XmlNode tnNodeEbene1 in tnMainNode.ChildNodes)
      {
        if (tnNodeEbene1.Name == "Property")
        {
          string sKey = "";
          string sValue = "";
          foreach (XmlAttribute attribute in tnNodeEbene1.Attributes)
          {
            if (attribute.Name == "Name")
            {
              sKey = attribute.InnerText;
            }
            else if (attribute.Name == "Val")
            {
              sValue = attribute.InnerText;
            }
          }

          // Property names not found on the element are ignored; properties missing from the file
          // keep their current values.
          var cProp = itfElement.Properties.Find(x => x.Name == sKey);
          if (cProp != null)
          {
            cProp.Value.Value = sValue;
            
            //Update the visibility of the sub-properties
            itfElement.CheckPropertyForInvisible(cProp);
          }
        }
        else
        {
          // Child element names are resolved only among types of these five namespaces, searched
          // in this order; the first type with a matching simple name wins.
          lstReturn = lstType.Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3").ToList();
          lstReturn.AddRange(lstType.Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.Group").ToList());
          lstReturn.AddRange(lstType.Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject").ToList());
          lstReturn.AddRange(lstType.Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870").ToList());
          lstReturn.AddRange(lstType.Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870.DataObject").ToList());

          var objType = lstReturn.Find(x => x.Name == tnNodeEbene1.Name);
          if (objType != null)
          {
            var obj = (IBaseElement)Activator.CreateInstance(objType);
            // The new child is registered under its parent's ID before its own children are read,
            // so they can in turn be added under it.
            cProject.Add(itfElement.ID, obj);
            ReadProjectElement(obj, tnNodeEbene1, itfStatus, cProject);
          }
          else
          {
            // An unknown element name shows an error box and skips that whole subtree, while
            // reading continues with the next sibling.
            MessageBox.Show("Error, File reading: Can not find the class '" + tnNodeEbene1.Name + "'", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
          }
        }
      }
    }

    private static void ReadMappingList(XmlNode tnMainNode, IStatusLogging itfStatus, CMapping cMappingList)
    {
      Assembly assembly = Assembly.GetExecutingAssembly();
      List<Type> lstType = assembly.GetTypes().ToList();
      lstType = lstType.Where(t => t.Namespace == "TelecontrolCore.Data.Mapping.Objects").ToList();

      foreach (XmlNode tnNodeLevel1 in tnMainNode.ChildNodes)
      {
        // A missing or unparseable ID leaves Guid.Empty, and the new object then keeps the ID its
        // constructor gave it.
        var guid = Guid.Empty;
        foreach (XmlAttribute attribute in tnNodeLevel1.Attributes)
        {
          if (attribute.Name == "ID")
          {
            Guid.TryParse(attribute.InnerText, out guid);
          }
        }

        var objType = lstType.Find(x => x.Name == tnNodeLevel1.Name);

        if (objType != null)
        {
          var obj = (IMappingItem)Activator.CreateInstance(objType);
          if (guid != Guid.Empty)
          {
            obj.ID = guid;
          }
          // Top-level items are added with Guid.Empty as parent ID.
          cMappingList.Add(System.Guid.Empty, obj);
          ReadMappingElement(obj, tnNodeLevel1, itfStatus, cMappingList);
        }
        else
        {
          MessageBox.Show("Error, File reading: Can not find the class '" + tnNodeLevel1.Name + "'", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
      }
    }

    /// <summary>
    /// Children named ClassProperty set reflected .NET properties and children named Property set
    /// model properties; every other child is a subitem created from the mapping object types.
    /// </summary>
    private static void ReadMappingElement(IMappingItem itfElement, XmlNode tnMainNode, IStatusLogging itfStatus, CMapping cMappingList)
    {
      Assembly assembly = Assembly.GetExecutingAssembly();
      var lstType = assembly.GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Mapping.Objects").ToList();

      foreach (XmlNode tnNodeEbene1 in tnMainNode.ChildNodes)
      {
        if (tnNodeEbene1.Name == "ClassProperty")
        {
          ReadMappingProperty(itfElement, tnNodeEbene1);
        }
        else if (tnNodeEbene1.Name == "Property")
        {
          string sKey = "";
          string sValue = "";
          foreach (XmlAttribute attribute in tnNodeEbene1.Attributes)
          {
            if (attribute.Name == "Name")
            {
              sKey = attribute.InnerText;
            }
            else if (attribute.Name == "Val")
            {
              sValue = attribute.InnerText;
            }
          }

          //Set the property-value (if available)
          var cProp = itfElement.Properties.Find(x => x.Name == sKey);
          if (cProp != null)
          {
            cProp.Value.Value = sValue;
          }

          //Set the visibility of sub-properties
          if ((itfElement is CSignal) && (cProp != null))
          {
            ((CSignal)itfElement).CheckPropertyForInvisible(cProp);
          }
        }
        else
        {
          var guid = Guid.Empty;
          foreach (XmlAttribute attribute in tnNodeEbene1.Attributes)
          {
            if (attribute.Name == "ID")
            {
              Guid.TryParse(attribute.InnerText, out guid);
            }
          }

          var objType = lstType.Find(x => x.Name == tnNodeEbene1.Name);
          if (objType != null)
          {
            var obj = (IMappingItem)Activator.CreateInstance(objType);
            if (guid != Guid.Empty)
            {
              obj.ID = guid;
            }
            // Subitems are registered under the parent's ID before recursing, as in
            // ReadProjectElement.
            cMappingList.Add(itfElement.ID, obj);
            ReadMappingElement(obj, tnNodeEbene1, itfStatus, cMappingList);
          }
          else
          {
            MessageBox.Show("Error, File reading: Can not find the class '" + tnNodeEbene1.Name + "'", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
          }
        }
      }
    }

    /// <summary>
    /// Restores one reflected property from its Name and Val attributes; an unknown name is skipped
    /// silently.
    /// </summary>
    private static void ReadMappingProperty(IMappingItem itfElement, XmlNode tnMainNode)
    {
      Assembly assembly = Assembly.GetExecutingAssembly();
      List<Type> lstTypes = assembly.GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Mapping.Objects").ToList();

      string strPropName = "";
      string strPropVal = "";

      foreach (XmlAttribute attribute in tnMainNode.Attributes)
      {
        if (attribute.Name == "Name")
        {
          strPropName = attribute.InnerText;
        }
        else if (attribute.Name == "Val")
        {
          strPropVal = attribute.InnerText;
        }
      }

      PropertyInfo prop = itfElement.GetType().GetProperty(strPropName);
      if (prop != null)
      {
        // A property typed with a class from the mapping objects namespace is rebuilt by creating
        // an instance and calling its FromString with the stored text; all other types go through
        // ChangeType.
        if (!prop.PropertyType.IsEnum && (lstTypes.Contains(prop.PropertyType)))
        {
          Type objType = lstTypes.Find(x => x.Name == prop.PropertyType.Name);
          if (objType != null)
          {
            object obj = Activator.CreateInstance(objType);
            // If the type has no FromString method, the property keeps its current value.
            var mthd = prop.PropertyType.GetMethods().FirstOrDefault(x => x.Name == "FromString");
            if (mthd != null)
            {
              mthd.Invoke(obj, new object[] { strPropVal });
              prop.SetValue(itfElement, Convert.ChangeType(obj, prop.PropertyType), null);
            }
          }
          else
          {
            MessageBox.Show("Error, File reading: Can not find the class '" + prop.PropertyType.Name + "'", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
          }
        }
        else
        {
          prop.SetValue(itfElement, ChangeType(strPropVal, prop.PropertyType), null);
        }
      }
    }

    /// <summary>
    /// Changes the type of a value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="type">The type.</param>
    /// <returns>The converted value.</returns>
    private static object ChangeType(object value, Type type)
    {
      // Null is turned into a default instance for generic types and into null otherwise; from
      // ReadMappingProperty the value is always a non-null string.
      if (value == null && type.IsGenericType) return Activator.CreateInstance(type);
      if (value == null)
      {
        return null;
      }

      // String targets come back unchanged, so text such as "abc" needs no conversion.
      if (type == value.GetType())
        return value;

      if (type.IsEnum)
      {
        if (value is string)
        {
          // With a string, IsDefined only accepts an exact, case-sensitive member name. So "Low"
          // parses, while "low" or "2" give the enum's zero value through Activator.
          if (Enum.IsDefined(type, value))
            return Enum.Parse(type, value as string);
          else
            return Activator.CreateInstance(type);
        }
        // Non-string values, such as an int, are mapped to the enum member with that number.
        return Enum.ToObject(type, value);
      }

      // Covers generics like Nullable<int>: "7" is first converted to the int 7 and then passed to
      // the generic type's one-argument constructor.
      if (!type.IsInterface && type.IsGenericType)
      {
        Type innerType = type.GetGenericArguments()[0];
        object innerValue = ChangeType(value, innerType);
        return Activator.CreateInstance(type, new object[] { innerValue });
      }

      // Guid and Version have their own parsing; malformed text throws, which Load catches and
      // logs, ending the load after both structures were cleared.
      if (value is string && type == typeof(Guid))
        return new Guid(value as string);
      if (value is string && type == typeof(Version))
        return new Version(value as string);

      // Values that are not IConvertible are returned as they are, and SetValue then fails if the
      // types do not fit.
      if (!(value is IConvertible))
        return value;

      // Parsing does not depend on the culture, as the text written when saving does not.
      return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture); 
    }

    /// <summary>
    /// Create links from properties for preprocessing CSignals
    /// </summary>
    private static void CreateSignalLinks(CProject cProject, CMapping cMappingList)
    {
      // After a load, finds project properties whose value is the ID or PreProcessID of a signal
      // and updates that signal's linked object.
      List<CSignal> lstSignals = cMappingList.GetSignals(); //Get all signals

      List<CProperty> lstProps = new List<CProperty>();

      foreach (IBaseElement element in cProject)
      {
        // Only properties with a non-empty value can hold a reference, so empty ones are dropped
        // here.
        lstProps.AddRange(element.Properties.FindAll(x => !String.IsNullOrEmpty(x.Value.Value)));
      }

      //process all properties
      foreach (var cProp in lstProps)
      {
        Guid guid;

        // Values that do not parse as a GUID are skipped; parsing only filters, since matching
        // below compares text.
        if (Guid.TryParse(cProp.Value.Value, out guid))
        {
          // Matching compares against Guid.ToString output, which is lowercase with hyphens. A
          // value stored in uppercase or in braces parses above but matches no signal.
          if (lstSignals.Any(x => x.ID.ToString() == cProp.Value.Value))
          {
            // A match on ID is preferred; PreProcessID is checked only when no signal has that ID.
            lstSignals.FirstOrDefault(x => x.ID.ToString() == cProp.Value.Value).LinkedObject.Update();
          }
          else if (lstSignals.Any(x => x.PreProcessID.ToString() == cProp.Value.Value))
          {
            lstSignals.FirstOrDefault(x => x.PreProcessID.ToString() == cProp.Value.Value).LinkedObject.Update();
          }
        }
      }
    }
    #endregion
  }
}
