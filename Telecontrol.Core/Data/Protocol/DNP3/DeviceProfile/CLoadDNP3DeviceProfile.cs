/*
 * Imports a DNP3 device profile XML file into the project by replacing any existing CServerDNP3
 * with a new one and filling its properties from the XML. Load first builds the server and its
 * mandatory subnodes, then validates the file against an embedded schema, then parses it into the
 * shared XmlDocument. After that it runs the GetValues_* readers in a fixed order. Each reader
 * finds elements through Get_InnerText or Get_SubnodeName and writes them through SetValue,
 * Get_EnumValue or Manipulate_DataPoint. All helpers rely on the static project, document and
 * logger fields that Load sets first. Problems are reported to the status log instead of stopping
 * the import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.DataObject;
using TelecontrolCore.Data.Protocol.DNP3.Group;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Status;

namespace TelecontrolCore.Data.Protocol.DNP3.DeviceProfile
{
    static internal class CLoadDNP3DeviceProfile
    {
        #region Members
        /// <summary>
        /// Static state shared by all helpers; it is only valid after Load has assigned it, so no
        /// helper may be called before Load.
        /// </summary>
        static private CProject _cProject = null;
        /// <summary>
        /// Reused for every import; Load replaces its contents with the current file before any
        /// GetValues_* method reads it.
        /// </summary>
        static XmlDocument _docXmlDeviceProfile = new XmlDocument();
        static private IStatusLogging _itfStatusLogging = null;
        #endregion

        /// <summary>
        /// Entry point. The steps run in this order because the readers look up the server's
        /// CLinkLayer and group subnodes, which must already exist when they run. Any exception
        /// ends the import and is logged as an error. Elements added before the exception stay in
        /// the project.
        /// </summary>
        static public void Load(string sFileName, CProject cProject, IStatusLogging itfStatusLogging)
        {
            _cProject = cProject;
            _itfStatusLogging = itfStatusLogging;



            try
            {
                // Removes one existing CServerDNP3 so the project holds a single DNP3 server after
                // the import.
                if (_cProject.Any(x => x.GetType() == typeof(CServerDNP3)))
                    _cProject.Remove(_cProject.FirstOrDefault(x => x.GetType() == typeof(CServerDNP3)));

                CServerDNP3 cServerDNP3 = new CServerDNP3();
                _cProject.Add(_cProject.GetMainElement().ID, cServerDNP3);
                // Creates the required subnode tree under the new server, which later steps search
                // for group and link-layer nodes.
                AddMandatoryNodes(cServerDNP3);

                XmlSchemaSet xSchemaSet = new XmlSchemaSet();
                Assembly assembly = Assembly.GetExecutingAssembly();
                // The schema comes from an embedded resource, and problems while reading it are
                // routed to the same warning handler.
                xSchemaSet.Add(XmlSchema.Read(assembly.GetManifestResourceStream("TelecontrolCore.Data.Files.DNP3.DNP3DeviceProfileNovember2014.xsd"), ValidationHandler));

                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.ValidationEventHandler += new ValidationEventHandler(ValidationHandler);

                // The file is parsed with line info so that validation messages can report the
                // line number of the offending element.
                XDocument xDocForValidation = System.Xml.Linq.XDocument.Load(sFileName, System.Xml.Linq.LoadOptions.SetLineInfo);
                // Schema errors are only logged as warnings through ValidationHandler and do not
                // stop the import.
                xDocForValidation.Validate(xSchemaSet, ValidationHandler);


                // The file is parsed a second time into the XmlDocument, because all value lookups
                // below use XmlDocument APIs.
                _docXmlDeviceProfile.Load(sFileName);

                // Read parameters from XmlNodes
                GetValues_Header();
                GetValues_Configuration_1(cServerDNP3);
                GetValues_Configuration_NetworkConfig_1_3(cServerDNP3);
                GetValues_Configuration_SerialConfig_1_2(cServerDNP3);
                GetValues_DefaultVariation(cServerDNP3);
                GetValues_DataPointList(cServerDNP3);
            }
            catch (Exception ex)
            {
                // The exception message is inserted into a localized error text.
                _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgDNP3DevDesc_ImportError", ex.Message), "", "", "");
            }
        }

        /// <summary>
        /// Logs each schema validation error or warning as one status warning, prefixed with the
        /// line number taken from the validation exception.
        /// </summary>
        static private void ValidationHandler(object sender, ValidationEventArgs args)
        {
            _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgLine") + args.Exception.LineNumber + ". " + args.Message, "", "", "");
        }

        static private void GetValues_Header()
        {

        }

        /// <summary>
        /// Copies device, application-layer, outstation, field and binary-output settings onto the
        /// server. Time values are wrapped as "t#&lt;n&gt;s" or "t#&lt;n&gt;ms". A missing element
        /// therefore yields "t#s" or "t#ms", which SetValue skips for properties of type time.
        /// Plain values that are missing come back as an empty string, and SetValue then leaves the
        /// property unchanged.
        /// </summary>
        static private void GetValues_Configuration_1(IBaseElement itfServer)
        {
            SetValue(itfServer, "HardwareVersion", Get_InnerText(new string[] { "deviceConfig", "hardwareVersion", "currentValue", "value" }), "hardwareVersion");
            SetValue(itfServer, "SoftwareVersion", Get_InnerText(new string[] { "deviceConfig", "softwareVersion", "currentValue", "value" }), "softwareVersion");

            SetValue(itfServer, "AppLayer_TxMaxFragment", Get_InnerText(new string[] { "applConfig", "maxTransmittedFragmentSize", "currentValue", "value" }), "maxTransmittedFragmentSize");
            SetValue(itfServer, "AppLayer_RxMaxFragment", Get_InnerText(new string[] { "applConfig", "maxReceivedFragmentSize", "currentValue" }), "maxReceivedFragmentSize");
            SetValue(itfServer, "AppLayer_MaxNumObjects", Get_InnerText(new string[] { "applConfig", "maxObjectsInCROBControlRequest", "currentValue", "value" }), "maxObjectsInCROBControlRequest");
            SetValue(itfServer, "AppLayer_MaxNumObjects", Get_InnerText(new string[] { "applConfig", "maxObjectsInAnalogOutputControlRequest", "currentValue", "value" }), "maxObjectsInAnalogOutputControlRequest");
            SetValue(itfServer, "TimeSync", "t#" + Get_InnerText(new string[] { "outstationConfig", "timeSyncRequired", "currentValue", "periodically" }) + "s", "timeSyncRequired");
            SetValue(itfServer, "ConfirmTimeout", "t#" + Get_InnerText(new string[] { "outstationConfig", "applicationLayerConfirmTimeout", "currentValue", "value" }) + "ms", "applicationLayerConfirmTimeout");
            SetValue(itfServer, "EventBufferSize", Get_InnerText(new string[] { "outstationConfig", "eventBufferOrganization", "currentValue", "singleBufferValue" }), "eventBufferOrganization");

            SetValue(itfServer, "UserLocationName", Get_InnerText(new string[] { "fieldConfig", "outstationLocation", "currentValue" }), "outstationLocation");
            SetValue(itfServer, "UserID", Get_InnerText(new string[] { "fieldConfig", "outstationId", "currentValue" }), "outstationId");
            SetValue(itfServer, "UserOutstationName", Get_InnerText(new string[] { "fieldConfig", "outstationName", "currentValue" }), "outstationName");
            SetValue(itfServer, "DeviceSerialNum", Get_InnerText(new string[] { "fieldConfig", "deviceSerialNumber", "currentValue" }), "deviceSerialNumber");

            SetValue(itfServer, "SelOperTimeout", "t#" + Get_InnerText(new string[] { "binaryOutputGroup", "configuration", "maxTimeBetweenSelectAndOperate", "currentValue", "value" }) + "ms", "maxTimeBetweenSelectAndOperate");
        }

        /// <summary>
        /// Runs only when the last child of connectionsSupported/currentValue is named "network",
        /// compared in lower case. It then adds an Ethernet connector under the server's first
        /// CLinkLayer subnode. The serial reader below checks the same element for "serial", so at
        /// most one connector is created for one profile.
        /// </summary>
        static private void GetValues_Configuration_NetworkConfig_1_3(IBaseElement itfServer)
        {
            if (Get_SubnodeName(new string[] { "connectionsSupported", "currentValue" }).ToLower() == "network")
            {
                CConnectorEthernet cConnectorEthernet = new CConnectorEthernet();
                _cProject.Add(itfServer.Subnodes.FirstOrDefault(x => x.GetType() == typeof(CLinkLayer)).ID, cConnectorEthernet);

                SetValue(cConnectorEthernet, "NetworkPort", Get_InnerText(new string[] { "networkConfig", "portName", "currentValue", "value" }), "portName");
                SetValue(cConnectorEthernet, "KeepAlive_LinkTest", Get_InnerText(new string[] { "networkConfig", "tcpKeepAliveTimer", "currentValue", "value" }), "tcpKeepAliveTimer");
                SetValue(cConnectorEthernet, "PermittedIP_1", Get_InnerText(new string[] { "networkConfig", "ipAddressOfRemoteDevice", "currentValue", "address" }), "ipAddressOfRemoteDevice");



                // The link address is stored on the server itself, not on the connector.
                SetValue(itfServer, "SourceAdr", Get_InnerText(new string[] { "linkConfig", "dataLinkAddress", "currentValue", "value" }), "dataLinkAddress");

                // The chosen element name must be exactly "on"; any other name leaves the
                // connector's Unsolicited property as it was.
                if (Get_SubnodeName(new string[] { "unsolicitedConfig", "supportsUnsolicitedReporting", "currentValue" }) == "on")
                    SetValue(cConnectorEthernet, "Unsolicited", "1", "supportsUnsolicitedReporting");

                long lValue;
                // The profile gives milliseconds, which are converted to whole seconds by integer
                // division. For example, 5000 becomes "t#5s" and 2500 becomes "t#2s". A value that
                // is not a number skips the property.
                if (long.TryParse(Get_InnerText(new string[] { "unsolicitedConfig", "unsolicitedResponseConfirmationTimeout", "currentValue", "value" }), out lValue))
                    SetValue(cConnectorEthernet, "Unsolicited_Timeout", "t#" + (lValue / 1000) + "s", "unsolicitedResponseConfirmationTimeout");

                SetValue(cConnectorEthernet, "Unsolicited_Retries", Get_InnerText(new string[] { "unsolicitedConfig", "maxUnsolicitedRetries", "currentValue", "value" }), "maxUnsolicitedRetries");
            }
        }

        /// <summary>
        /// Serial counterpart of the network reader. It adds a serial connector under the first
        /// CLinkLayer subnode and reads its port and baud rate from serialConfig. The link address
        /// and unsolicited settings are read the same way as in the network reader.
        /// </summary>
        static private void GetValues_Configuration_SerialConfig_1_2(IBaseElement itfServer)
        {
            if (Get_SubnodeName(new string[] { "connectionsSupported", "currentValue" }).ToLower() == "serial")
            {
                CConnectorSerial cConnectorSerial = new CConnectorSerial();
                _cProject.Add(itfServer.Subnodes.FirstOrDefault(x => x.GetType() == typeof(CLinkLayer)).ID, cConnectorSerial);

                SetValue(cConnectorSerial, "ComPort", Get_InnerText(new string[] { "serialConfig", "portName", "currentValue", "value" }), "portName");
                SetValue(cConnectorSerial, "Baudrate", Get_InnerText(new string[] { "serialConfig", "baudRate", "currentValue", "value" }), "baudRate");
                

                SetValue(itfServer, "SourceAdr", Get_InnerText(new string[] { "linkConfig", "dataLinkAddress", "currentValue", "value" }), "dataLinkAddress");

                if (Get_SubnodeName(new string[] { "unsolicitedConfig", "supportsUnsolicitedReporting", "currentValue" }) == "on")
                    SetValue(cConnectorSerial, "Unsolicited", "1", "supportsUnsolicitedReporting");

                long lValue;
                if (long.TryParse(Get_InnerText(new string[] { "unsolicitedConfig", "unsolicitedResponseConfirmationTimeout", "currentValue", "value" }), out lValue))
                    SetValue(cConnectorSerial, "Unsolicited_Timeout", "t#" + (lValue / 1000) + "s", "unsolicitedResponseConfirmationTimeout");

                SetValue(cConnectorSerial, "Unsolicited_Retries", Get_InnerText(new string[] { "unsolicitedConfig", "maxUnsolicitedRetries", "currentValue", "value" }), "maxUnsolicitedRetries");
            }
        }

        /// <summary>
        /// Looks up the binary input, double-bit input and binary output groups by exact type among
        /// all the server's subnodes. It then maps the default static and event variations named in
        /// the profile onto their enum properties.
        /// </summary>
        static private void GetValues_DefaultVariation(IBaseElement itfServer)
        {
            CGrpBinaryInput cGrpBinaryInput = _cProject.GetAllSubnodes(itfServer).Find(x => x.GetType() == typeof(CGrpBinaryInput)) as CGrpBinaryInput;
            CGrpDoubleBinInput cGrpDoubleBinInput = _cProject.GetAllSubnodes(itfServer).Find(x => x.GetType() == typeof(CGrpDoubleBinInput)) as CGrpDoubleBinInput;
            CGrpBinaryOutput cGrpBinaryOutput = _cProject.GetAllSubnodes(itfServer).Find(x => x.GetType() == typeof(CGrpBinaryOutput)) as CGrpBinaryOutput;


            Get_EnumValue(cGrpBinaryInput, "StaticDef", "ENUM_BinaryInput_Static", new string[] { "database", "binaryInputGroup", "configuration", "defaultStaticVariation", "currentValue" });
            Get_EnumValue(cGrpBinaryInput, "EventDef", "ENUM_BinaryInput_Event", new string[] { "database", "binaryInputGroup", "configuration", "defaultEventVariation", "currentValue" });

            Get_EnumValue(cGrpDoubleBinInput, "StaticDef", "ENUM_DoubleBinaryInput_Static", new string[] { "database", "doubleBitInputGroup", "configuration", "defaultStaticVariation", "currentValue" });
            Get_EnumValue(cGrpDoubleBinInput, "EventDef", "ENUM_DoubleBinaryInput_Event", new string[] { "database", "doubleBitInputGroup", "configuration", "defaultEventVariation", "currentValue" });

            Get_EnumValue(cGrpBinaryOutput, "ContDef", "ENUM_BinaryOutput_Continuous", new string[] { "database", "binaryOutputGroup", "configuration", "defaultStaticVariation", "currentValue" });
        }

        /// <summary>
        /// Walks dataPointsList, then each child container, then each child named dataPoints, and
        /// creates one data object for each data point element whose type can be resolved. Only the
        /// first dataPointsList in the document is used.
        /// </summary>
        static private void GetValues_DataPointList(IBaseElement itfServer)
        {
            XmlNodeList xmlNodeList = _docXmlDeviceProfile.GetElementsByTagName("dataPointsList");

            if (xmlNodeList[0] != null)
            {
                foreach (XmlNode tnNode in xmlNodeList[0].ChildNodes)
                {
          
                    foreach (XmlNode tnDataPoints in tnNode.ChildNodes)
                    {
                        if (tnDataPoints.Name == "dataPoints")
                        {
                            // Reset for each dataPoints block, so the group start index is taken
                            // from the data points up to and including the first one that creates
                            // an object in that block.
                            IDataObject itfLastDataObject = null;

                            foreach (XmlNode tnDataPoint in tnDataPoints.ChildNodes)
                            {
                                List<Type> atDataObjects = new List<Type>(Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject"));
                                List<Type> atGroup = new List<Type>(Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.Group"));

                                // The element name is matched case-insensitively as a substring of
                                // a type name. For example, "binaryInput" matches a type named
                                // CBinaryInput. If several types match, the first in reflection
                                // order wins.
                                Type tDataObject = atDataObjects.Find(x => x.Name.ToLower().IndexOf(tnDataPoint.Name.ToLower()) != -1);
                                Type tGrp = atGroup.Find(x => x.Name.ToLower().IndexOf(tnDataPoint.Name.ToLower()) != -1);

                                // No type name contains "doublebitinput", so this element name is
                                // mapped to the double-bit types explicitly.
                                if (tDataObject == null && tnDataPoint.Name == "doubleBitInput")
                                {
                                    tDataObject = typeof(CDoubleBinInput);
                                    tGrp = typeof(CGrpDoubleBinInput);

                                }

                                IBaseElement itfGrpParent = _cProject.GetAllSubnodes(itfServer).Find(x => x.GetType() == tGrp);
                                // Data points whose object type, group type or group node cannot
                                // be found are skipped without a message.
                                if (tDataObject != null && tGrp != null && itfGrpParent != null)
                                {
                                    if (itfLastDataObject == null)
                                        Set_StartIndex(tnDataPoint, tGrp);

                                    itfLastDataObject = (IDataObject)Activator.CreateInstance(tDataObject);
                                    // The new object is attached to the server's group node of the
                                    // matching type before its properties are filled.
                                    _cProject.Add(itfGrpParent.ID, itfLastDataObject);

                                    Manipulate_DataPoint(itfLastDataObject, tnDataPoint);
                                }
                                
                            }
                        }
                    }


                }
            }


        }

        /// <summary>
        /// Finds the first element named aTag[0] anywhere in the document, then descends through
        /// the direct child named by each later entry. For example, deviceConfig, hardwareVersion,
        /// currentValue and value leads to the text of that value element. If the path has fewer
        /// than two names or any step is missing, the result is an empty string.
        /// </summary>
        static private string Get_InnerText(string[] aTag)
        {
            string sValue = string.Empty;

            if (aTag.Length >= 2)
            {
                XmlNodeList xmlNodeList = _docXmlDeviceProfile.GetElementsByTagName(aTag[0]);

                if (xmlNodeList.Count > 0)
                {
                    XmlNode xmlNodeFirst = xmlNodeList[0];

                    for (int x = 1; x < aTag.Length; x++)
                    {
                        if (xmlNodeFirst != null)
                            xmlNodeFirst = GetNode(xmlNodeFirst.ChildNodes, aTag[x]);
                    }

                    if (xmlNodeFirst != null)
                        sValue = xmlNodeFirst.InnerText;
                }
            }

            return sValue;
        }

        /// <summary>
        /// Follows the same path as Get_InnerText but returns the name of the last child of the
        /// final node. The profile records choices as child element names, such as "network" or
        /// "on". If the node is missing or has no children, the result is an empty string.
        /// </summary>
        static private string Get_SubnodeName(string[] aTag)
        {
            string sValue = string.Empty;

            if (aTag.Length >= 2)
            {
                XmlNodeList xmlNodeList = _docXmlDeviceProfile.GetElementsByTagName(aTag[0]);

                if (xmlNodeList.Count > 0)
                {
                    XmlNode xmlNodeFirst = xmlNodeList[0];

                    for (int x = 1; x < aTag.Length; x++)
                    {
                        if (xmlNodeFirst != null)
                            xmlNodeFirst = GetNode(xmlNodeFirst.ChildNodes, aTag[x]);
                    }

                    if (xmlNodeFirst != null)
                    {
                        if (xmlNodeFirst.HasChildNodes == true)
                            sValue = xmlNodeFirst.LastChild.Name;
                    }
                }
            }

            return sValue;
        }

        /// <summary>
        /// Sets an enum property from a choice element. The element name is looked up among the
        /// enum entries by DevProfileName, and the entry ID is stored as text. If no entry matches,
        /// the property keeps its value. A warning then names the rejected value, the path entries
        /// 1 and 3, and the profile name of the entry at the property's current value.
        /// </summary>
        static private void Get_EnumValue(IBaseElement itfTarget, string sPropertyName, string sEnum, string[] aTag)
        {
            string sValue = Get_SubnodeName(aTag);

            if (!string.IsNullOrEmpty(sValue))
            {
                // An empty choice returns earlier, so this lookup only runs when the profile names
                // a value.
                CPropertyModel.CEnum cEnum = CPropertyModel.GetEnum(sEnum, CPropertyModel.Protocol.DNP3);

                // Entry name and profile value are compared without regard to case.
                if (cEnum.Entries.Exists(x => x.DevProfileName.ToLower() == sValue.ToLower()))
                {
                    itfTarget.SetProperty(sPropertyName, cEnum.Entries.Find(x => x.DevProfileName.ToLower() == sValue.ToLower()).ID.ToString());
                }
                else
                {
                    CPropertyModel.CEnumItem ceI = CPropertyModel.GetEnumByIx(sEnum, CPropertyModel.Protocol.DNP3, itfTarget.GetPropertyValueByName<int>(sPropertyName));

                    if (aTag.Length > 3 && ceI != null)
                        _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgDNP3DevDesc_ImportOutOfRange", sValue, aTag[1] + "-" + aTag[3], ceI.DevProfileName, ""), "", "", "");
                }
            }
        }

        /// <summary>
        /// Returns the first node in the list whose name matches exactly, comparing
        /// case-sensitively, or null when the list is null or has no match.
        /// </summary>
        static private XmlNode GetNode(XmlNodeList tnSearchedNode, string sNodeName)
        {
            XmlNode tnValue = null;

            if (tnSearchedNode != null)
            {
                List<XmlNode> atNodes = new List<XmlNode>(tnSearchedNode.Cast<XmlNode>());
                tnValue = atNodes.Find(x => x.Name == sNodeName);
            }

            return tnValue;
        }

        /// <summary>
        /// Writes one value to a property according to the property's declared type. An empty value
        /// or an unknown property name leaves the target unchanged. sDevDescName is used only to
        /// name the profile element in warnings.
        /// </summary>
        static private void SetValue(IBaseElement itfTarget, string sPropertyName, string sValue, string sDevDescName)
        {
            CProperty cProperty = itfTarget.Properties.Find(x => x.Name == sPropertyName);
            if (string.IsNullOrEmpty(sValue) == true)
                return;

            if (cProperty != null)
            {
                switch (cProperty.Value.Type.ToLower())
                {
                    // Integer types are clamped to the property's Min and Max. A Min, Max or value
                    // that does not parse counts as 0. For example, with Max 2048 the value "4096"
                    // logs a warning and stores "2048".
                    case "byte":
                    case "uint":
                    case "udint":
                    case "int":
                    case "dint":
                    case "word":

                        long lMin;
                        long.TryParse(cProperty.Value.Min, out lMin);

                        long lMax;
                        long.TryParse(cProperty.Value.Max, out lMax);

                        long lTmp;
                        long.TryParse(sValue, out lTmp);

                        if (lTmp > lMax)
                        {
                            _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgDNP3DevDesc_ImportOutOfRange", sValue, sDevDescName, lMax.ToString(), ""), "", "", "");
                            itfTarget.SetProperty(sPropertyName, lMax.ToString());
                            return;
                        }

                        if (lTmp < lMin)
                        {
                            _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgDNP3DevDesc_ImportOutOfRange", sValue, sDevDescName, lMin.ToString(), ""), "", "", "");
                            itfTarget.SetProperty(sPropertyName, lMin.ToString());
                            return;
                        }

                        itfTarget.SetProperty(sPropertyName, sValue);
                        break;

                    case "time":
                        // These two strings are what the callers build when the profile element is
                        // missing, so no time is stored.
                        if (sValue == "t#s" || sValue == "t#ms")
                            break;

                        itfTarget.SetProperty(sPropertyName, sValue);
                        break;

                    case "enum_com":
                        //has to be a number                       
                        CPropertyModel.CEnum cEnumCom = CPropertyModel.GetEnum(cProperty.Value.Type, CPropertyModel.Protocol.DNP3);
                        // Accepted only if the text equals the ID of an entry in the enum named by
                        // the property type.
                        if (cEnumCom != null && cEnumCom.Entries.Exists(x => x.ID.ToString() == sValue))
                            itfTarget.SetProperty(sPropertyName, sValue);
                        break;

                    case "enum_baudrate":
                        //has to be valid baudrate                  
                        CPropertyModel.CEnum cEnumBaud = CPropertyModel.GetEnum(cProperty.Value.Type, CPropertyModel.Protocol.DNP3);

                        if (cEnumBaud != null)
                        {
                            // The profile gives the baud rate as displayed text, such as "9600".
                            // That text is matched against entry Text, and the entry's ID is
                            // stored instead of the text.
                            CPropertyModel.CEnumItem itE = cEnumBaud.Entries.Find(x => x.Text == sValue);

                            if (itE != null)
                                itfTarget.SetProperty(sPropertyName, itE.ID.ToString());
                        }
                        break;

                    // Other types take the text unchanged.
                    default:
                        itfTarget.SetProperty(sPropertyName, sValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Sets GrpStartIx from each numeric "index" child of the data point. It is applied to the
        /// first element in the whole project whose type equals the group type.
        /// </summary>
        static private void Set_StartIndex(XmlNode tnDataPoint, Type tGrp)
        {
            foreach (XmlNode tnNode in tnDataPoint.ChildNodes)
            {
                if (tnNode.Name == "index" && IsNumeric(tnNode.InnerText))
                {
                    IBaseElement itfParent = _cProject.FirstOrDefault(x => x.GetType() == tGrp);
                    
                    if (itfParent != null)
                        itfParent.SetProperty("GrpStartIx", tnNode.InnerText);
                }
            }
        }

        /// <summary>
        /// Recursively adds every subnode that the parent reports as supported with "M", and then
        /// the mandatory subnodes of each of those.
        /// </summary>
        static private void AddMandatoryNodes(IBaseElement itfParent)
        {
            foreach (IBaseElement itfBase in itfParent.GetSupportedSubNode("M"))
            {
                CDataManager.ProjectList.Current.Add(itfParent.ID, itfBase);
                AddMandatoryNodes(itfBase);
            }
        }

        /// <summary>
        /// Uses invariant culture with NumberStyles.Any, so "12" and "1,000" count as numeric while
        /// "abc" does not.
        /// </summary>
        static private bool IsNumeric(object Expression)
        {
            double retNum;
            return Double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
        }

        /// <summary>
        /// Copies name, description and event class settings from the data point's child elements
        /// onto the data object. Event classes are matched to ENUM_EventClass entries by exact,
        /// case-sensitive DevProfileName, and unmatched classes are ignored.
        /// </summary>
        static void Manipulate_DataPoint(IDataObject itfDataObject, XmlNode tnTargetNode)
        {
            CPropertyModel.CEnum cEnumEventClass = CPropertyModel.GetEnum("ENUM_EventClass", CPropertyModel.Protocol.DNP3);

            foreach (XmlNode tnNode in tnTargetNode.ChildNodes)
            {

                // The changeEventClass branches differ only in the target property, which is
                // chosen by the runtime type of the data object.
                if (tnNode.Name == "name")
                {
                    itfDataObject.SetProperty("DatapointName", tnNode.InnerText);
                }
                else if (tnNode.Name == "description")
                {
                    itfDataObject.SetProperty("DatapointDescription", tnNode.InnerText);
                }
                else if (tnNode.Name == "changeEventClass" && itfDataObject is CAnalogInput)
                {
                    CPropertyModel.CEnumItem itE = cEnumEventClass.Entries.Find(x => x.DevProfileName == tnNode.InnerText);
                    if (itE != null)
                        itfDataObject.SetProperty("AnalogInput_Event", itE.ID.ToString());

                }
                else if (tnNode.Name == "changeEventClass" && itfDataObject is CBinaryInput)
                {
                    CPropertyModel.CEnumItem itE = cEnumEventClass.Entries.Find(x => x.DevProfileName == tnNode.InnerText);
                    if (itE != null)
                        itfDataObject.SetProperty("BinaryInput_Event", itE.ID.ToString());
                }
                else if (tnNode.Name == "changeEventClass" && itfDataObject is CDoubleBinInput)
                {
                    CPropertyModel.CEnumItem itE = cEnumEventClass.Entries.Find(x => x.DevProfileName == tnNode.InnerText);
                    if (itE != null)
                        itfDataObject.SetProperty("DoubleBinInput_Event", itE.ID.ToString());
                }
                else if (tnNode.Name == "frozenCounterEventClass")
                {
                    CPropertyModel.CEnumItem itE = cEnumEventClass.Entries.Find(x => x.DevProfileName == tnNode.InnerText);
                    if (itE != null)
                        itfDataObject.SetProperty("Counter_Event", itE.ID.ToString());
                }
            }
        }
    }
}
