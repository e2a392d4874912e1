/*
 * Fills an embedded DNP3 device profile XML template with values from the current project, writes
 * it to a file, then checks that file against an embedded schema. Save is the single entry point.
 * It stores the project, the logger and the loaded template in static fields that every helper
 * reads, then runs the header, configuration, database and data point steps in a fixed order. All
 * writes go through two path helpers: one replaces an element's text, the other appends an empty
 * child whose name is the chosen value. Any exception ends the export with one logged error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Linq;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.DataObject;
using TelecontrolCore.Data.Protocol.DNP3.Group;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Status;

namespace TelecontrolCore.Data.Protocol.DNP3.DeviceProfile
{
    /// <summary>
    /// Every member is static and the helpers share the fields at the end of the class. A Save call
    /// must therefore return before another one starts.
    /// </summary>
    static internal class CSaveDNP3DeviceProfile
    {
        /// <summary>
        /// Writes the profile to sFileName and reports the outcome through itfStatusLogging. When
        /// the project has no DNP3 server element, nothing is written and no message is logged.
        /// </summary>
        public static void Save(string sFileName, CProject cProject, IStatusLogging itfStatusLogging)
        {
            // These fields must be set first, because every Manipulate_ and EditNode_ helper reads
            // them instead of taking parameters.
            _cProject = cProject;
            _itfStatusLogging = itfStatusLogging;

            try
            {
                // The template and the schema are embedded resources of this assembly. If a
                // resource name does not match, the stream is null, loading fails, and the catch
                // below turns this into the export error message.
                Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                Stream sTemplate = assembly.GetManifestResourceStream("TelecontrolCore.Data.Files.DNP3.DNP3DeviceProfileTemplate.xml");

                //Read DNP3 Profile template
                _docXmlDeviceProfile = new XmlDocument();
                // Loading replaces the document created by the field initializer, so each export
                // starts from the template rather than from the previous run's edits.
                _docXmlDeviceProfile.Load(sTemplate);
                // The server is looked up by type. The null test below is the only guard, so a
                // project without a DNP3 server returns with no file and no message.
                _itfDNP3Server = _cProject.GetElement(typeof(CServerDNP3));

                if (_itfDNP3Server != null)
                {
                    // Serial settings are written before network settings. When both connectors
                    // exist, connectionsSupported gets a serial child followed by a network child,
                    // and the unsolicited settings come only from the Ethernet connector.
                    Manipulate_Header();
                    Manipulate_Configuration_1();
                    Manipulate_Configuration_SerialConfig_1_2();
                    Manipulate_Configuration_NetworkConfig_1_3();
                    Manipulate_Database_3();
                    Manipulate_Database_3_DefaultVariationList_Capabilities();           //tag 3
                    Manipulate_Database_3_DefaultVariationList_CurrentValue();
                    Manipulate_Database_3();
                    Manipulate_DataPointsList_5();                                      //tag 5

                    // The file is saved before validation, so it stays on disk even when the
                    // schema reports problems.
                    _docXmlDeviceProfile.Save(sFileName);

                    //Validate saved file
                    XmlSchemaSet schemaSet = new XmlSchemaSet();
                    // The schema comes from a second embedded resource. Problems while reading it
                    // go to the same ValidationHandler and become warnings, not exceptions.
                    schemaSet.Add(XmlSchema.Read(assembly.GetManifestResourceStream("TelecontrolCore.Data.Files.DNP3.DNP3DeviceProfileNovember2014.xsd"), ValidationHandler));

                    XmlReaderSettings xmlSettings = new XmlReaderSettings();
                    xmlSettings.ValidationType = ValidationType.Schema;
                    xmlSettings.ValidationFlags = xmlSettings.ValidationFlags | XmlSchemaValidationFlags.ReportValidationWarnings;                    
                    xmlSettings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(ValidationHandler);

                    // The saved file is reloaded with line info so ValidationHandler can report
                    // the line of each problem. Because a handler is passed, schema errors are
                    // reported through it instead of being thrown, and the success message below
                    // still follows.
                    XDocument.Load(sFileName, LoadOptions.SetLineInfo).Validate(schemaSet, ValidationHandler);

                    // Logged after validation whether or not any warnings were reported.
                    _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgDNP3DevDesc_ExportSuccessfully"));
                }
            }
            catch (Exception ex)
            {
                // Catches every failure of the export, such as a missing template, a missing
                // dataPointsList or an unparsable time string. Each is logged as one error
                // carrying the exception message.
                _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgDNP3DevDesc_ExportError", ex.Message));
            }
        }

        /// <summary>
        /// Receives both schema-read and validation events. Each one becomes a warning made of the
        /// localized line text, the line number taken from the event's exception, and the event
        /// message.
        /// </summary>
        private static void ValidationHandler(object sender, System.Xml.Schema.ValidationEventArgs args)
        {
            _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgLine") + args.Exception.LineNumber + ". " + args.Message);
        }

        #region Manipulate DeviceProfiles blocks
        /// <summary>
        /// Fills the header with a fixed document name, the current date in yyyy-MM-dd form and the
        /// name of the user running the export. Each single-tag path matches the first element of
        /// that name anywhere in the template.
        /// </summary>
        private static void Manipulate_Header()
        {
            EditNode_Text(new string[] { "documentName" }, "DNP3 Device Profile"); //Topic & Document
            EditNode_Text(new string[] { "date" }, DateTime.Now.ToString("yyyy-MM-dd"));
            EditNode_Text(new string[] { "author" }, System.Environment.UserName);
        }

        /// <summary>
        /// Copies server properties, read as strings, into the configuration blocks. Each path
        /// starts at the first element in the template named by its first tag. It then walks direct
        /// children down to the value element, whose text is replaced.
        /// </summary>
        private static void Manipulate_Configuration_1()
        {
            EditNode_Text(new string[] { "deviceConfig", "hardwareVersion", "currentValue", "value" }, _itfDNP3Server.GetPropertyValueByName<string>("HardwareVersion"));
            EditNode_Text(new string[] { "deviceConfig", "softwareVersion", "currentValue", "value" }, _itfDNP3Server.GetPropertyValueByName<string>("SoftwareVersion"));
            EditNode_Text(new string[] { "linkConfig", "dataLinkAddress", "currentValue", "value" }, _itfDNP3Server.GetPropertyValueByName<string>("SourceAdr"));
            EditNode_Text(new string[] { "applConfig", "maxTransmittedFragmentSize", "currentValue", "value" }, _itfDNP3Server.GetPropertyValueByName<string>("AppLayer_TxMaxFragment"));
            EditNode_Text(new string[] { "applConfig", "maxReceivedFragmentSize", "currentValue", "value" }, _itfDNP3Server.GetPropertyValueByName<string>("AppLayer_RxMaxFragment"));
            // Fixed value written as is; it is not read from the project.
            EditNode_Text(new string[] { "applConfig", "fragmentTimeout", "currentValue", "value" }, (100).ToString());
            EditNode_Text(new string[] { "applConfig", "maxObjectsInCROBControlRequest", "currentValue", "value" }, _itfDNP3Server.GetPropertyValueByName<string>("AppLayer_MaxNumObjects"));
            // Both control-request limits come from the same AppLayer_MaxNumObjects property.
            EditNode_Text(new string[] { "applConfig", "maxObjectsInAnalogOutputControlRequest", "currentValue", "value" }, _itfDNP3Server.GetPropertyValueByName<string>("AppLayer_MaxNumObjects"));

            // Time properties are stored as T# strings and written in milliseconds. For example,
            // "T#2s" becomes 2000.
            TimeSpan timeSpan = CoDeSysTime_To_TimeSpan(_itfDNP3Server.GetPropertyValueByName<string>("ConfirmTimeout"));
            EditNode_Text(new string[] { "outstationConfig", "applicationLayerConfirmTimeout", "currentValue", "value" }, timeSpan.TotalMilliseconds.ToString());
            TimeSpan tsSyncPeriodically = CoDeSysTime_To_TimeSpan(_itfDNP3Server.GetPropertyValueByName<string>("TimeSync"));
            // A zero period selects "never". This includes an empty string, one of three
            // characters or fewer, or one not starting with t#, because the converter returns zero
            // for all of them. Otherwise "periodically" is chosen and its seconds are written with
            // invariant culture: "T#1h" gives 3600 and "T#500ms" gives 0.5.
            if (tsSyncPeriodically.Ticks == 0)
            {
                EditNode_Name(new string[] { "outstationConfig", "timeSyncRequired", "currentValue" }, "never");
            }
            else
            {
                EditNode_Name(new string[] { "outstationConfig", "timeSyncRequired", "currentValue" }, "periodically");
                // This depends on the line above. The periodically element is created there and is
                // then found as a direct child of currentValue to receive the seconds.
                EditNode_Text(new string[] { "outstationConfig", "timeSyncRequired", "currentValue", "periodically" }, tsSyncPeriodically.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            EditNode_Text(new string[] { "outstationConfig", "eventBufferOrganization", "currentValue", "singleBufferValue" }, _itfDNP3Server.GetPropertyValueByName<string>("EventBufferSize"));

            EditNode_Text(new string[] { "fieldConfig", "outstationLocation", "currentValue" }, _itfDNP3Server.GetPropertyValueByName<string>("UserLocationName"));
            EditNode_Text(new string[] { "fieldConfig", "outstationId", "currentValue" }, _itfDNP3Server.GetPropertyValueByName<string>("UserID"));
            EditNode_Text(new string[] { "fieldConfig", "outstationName", "currentValue" }, _itfDNP3Server.GetPropertyValueByName<string>("UserOutstationName"));
            EditNode_Text(new string[] { "fieldConfig", "deviceSerialNumber", "currentValue" }, _itfDNP3Server.GetPropertyValueByName<string>("DeviceSerialNum"));
        }

        /// <summary>
        /// Runs only when the project has a serial connector. It marks serial as a supported
        /// connection and writes the port name and baud rate. The unsolicited settings are written
        /// here only when there is no Ethernet connector, because EditNode_Name appends and the
        /// network step would otherwise add a second on/off choice to the same element.
        /// </summary>
        private static void Manipulate_Configuration_SerialConfig_1_2()
        {
            IBaseElement itfSerial = _cProject.GetElement(typeof(CConnectorSerial));
            if (itfSerial != null)
            {
                EditNode_Name(new string[] { "deviceConfig", "connectionsSupported", "currentValue" }, "serial");

                //Serial port(com port, bits per seconds)
                CProperty comPort = itfSerial.Properties.Find(x => x.Name == "ComPort");
                CProperty comBaudrate = itfSerial.Properties.Find(x => x.Name == "Baudrate");
                // Port and baud rate are written only together; if either property is missing,
                // both are skipped.
                if (comPort != null && comBaudrate != null)
                {
                    EditNode_Text(new string[] { "serialConfig", "portName", "currentValue", "value" }, comPort.Value.Value);
                    // The baud rate property holds an enum index. GetEnumByIx maps it through the
                    // property's enum type to an item, and that item's Text is written rather than
                    // the raw index.
                    EditNode_Text(new string[] { "serialConfig", "baudRate", "currentValue", "value" }, CPropertyModel.GetEnumByIx(comBaudrate.Value.Type, CPropertyModel.Protocol.DNP3, Convert.ToInt32(comBaudrate.Value.Value)).Text);
                }

                if (_cProject.GetElement(typeof(CConnectorEthernet)) == null)
                {
                    // Any value other than "0" counts as on, so "1" and "2" both give "on".
                    EditNode_Name(new string[] { "unsolicitedConfig", "supportsUnsolicitedReporting", "currentValue" }, itfSerial.GetPropertyValueByName<string>("Unsolicited") != "0" ? "on" : "off");

                    // Same T# conversion as elsewhere; the confirmation timeout is written in
                    // milliseconds.
                    TimeSpan timeSpanConfirmTimeOut = CoDeSysTime_To_TimeSpan(itfSerial.GetPropertyValueByName<string>("Unsolicited_Timeout"));
                    EditNode_Text(new string[] { "unsolicitedConfig", "unsolicitedResponseConfirmationTimeout", "currentValue", "value" }, timeSpanConfirmTimeOut.TotalMilliseconds.ToString());
                    EditNode_Text(new string[] { "unsolicitedConfig", "maxUnsolicitedRetries", "currentValue", "value" }, itfSerial.GetPropertyValueByName<string>("Unsolicited_Retries"));
                }
            }
        }

        /// <summary>
        /// Runs only with an Ethernet connector and marks network as a supported connection. The
        /// single NetworkPort value fills the TCP port name and all four UDP port fields.
        /// </summary>
        private static void Manipulate_Configuration_NetworkConfig_1_3()
        {
            IBaseElement itfEthernet = _cProject.GetElement(typeof(CConnectorEthernet));
            if (itfEthernet != null)
            {
                EditNode_Name(new string[] { "deviceConfig", "connectionsSupported", "currentValue" }, "network");

                //Port 
                EditNode_Text(new string[] { "networkConfig", "portName", "currentValue", "value" }, itfEthernet.GetPropertyValueByName<string>("NetworkPort"));
                EditNode_Text(new string[] { "networkConfig", "tcpKeepAliveTimer", "currentValue", "value" }, itfEthernet.GetPropertyValueByName<string>("KeepAlive_LinkTest"));
                EditNode_Text(new string[] { "networkConfig", "localUDPPort", "currentValue", "value" }, itfEthernet.GetPropertyValueByName<string>("NetworkPort"));
                EditNode_Text(new string[] { "networkConfig", "destinationUDPPort", "currentValue", "value" }, itfEthernet.GetPropertyValueByName<string>("NetworkPort"));
                EditNode_Text(new string[] { "networkConfig", "udpPortForResponses", "currentValue", "value" }, itfEthernet.GetPropertyValueByName<string>("NetworkPort"));
                EditNode_Text(new string[] { "networkConfig", "udpPortForUnsolicitedNullResponses", "currentValue", "value" }, itfEthernet.GetPropertyValueByName<string>("NetworkPort"));

                //IP Address
                EditNode_Text(new string[] { "networkConfig", "ipAddressOfRemoteDevice", "currentValue", "address" }, itfEthernet.GetPropertyValueByName<string>("PermittedIP_1"));
                // Only the first permitted address, PermittedIP_1, is written above. The
                // PermittedIP flag decides whether connections are limited to listed addresses or
                // open to all.
                string sTcpConnectionEstablishment = itfEthernet.GetPropertyValueByName<bool>("PermittedIP") ? "basedOnListOfIPAddresses" : "allowsAll";
                EditNode_Name(new string[] { "networkConfig", "tcpConnectionEstablishment", "currentValue" }, sTcpConnectionEstablishment);

                //Unsolicited
                EditNode_Name(new string[] { "unsolicitedConfig", "supportsUnsolicitedReporting", "currentValue" }, itfEthernet.GetPropertyValueByName<string>("Unsolicited") != "0" ? "on" : "off");

                // The unsolicited values come from the Ethernet connector here; the serial step
                // skips them whenever this connector exists.
                TimeSpan timeSpanConfirmTimeOut = CoDeSysTime_To_TimeSpan(itfEthernet.GetPropertyValueByName<string>("Unsolicited_Timeout"));
                EditNode_Text(new string[] { "unsolicitedConfig", "unsolicitedResponseConfirmationTimeout", "currentValue", "value" }, timeSpanConfirmTimeOut.TotalMilliseconds.ToString());
                EditNode_Text(new string[] { "unsolicitedConfig", "maxUnsolicitedRetries", "currentValue", "value" }, itfEthernet.GetPropertyValueByName<string>("Unsolicited_Retries"));

                //Unsolicited Trigger
                TimeSpan timeSpanHoldTime = CoDeSysTime_To_TimeSpan(itfEthernet.GetPropertyValueByName<string>("Unsolicited_HoldTime"));
                // The hold time is written in seconds with invariant culture, so a fraction keeps
                // a dot: "T#1500ms" gives 1.5.
                EditNode_Text(new string[] { "unsolicitedResponseTriggerConditions", "holdTimeAfterAnyEvent", "currentValue", "value" }, timeSpanHoldTime.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Converts the server's select-to-operate timeout to milliseconds. EditNode_Text replaces
        /// text, so running this again leaves the same result.
        /// </summary>
        private static void Manipulate_Database_3()
        {
            System.TimeSpan ts = CoDeSysTime_To_TimeSpan(_itfDNP3Server.GetPropertyValueByName<string>("SelOperTimeout"));
            EditNode_Text(new string[] { "binaryOutputGroup", "configuration", "maxTimeBetweenSelectAndOperate", "currentValue", "value" }, ts.TotalMilliseconds.ToString());
        }

        /// <summary>
        /// Fills each capabilities list from one or more DNP3 enums. Where several enums are named,
        /// their entries are merged into one list ordered by ID. The analog and counter lists end
        /// with an extra basedOnPointIndex choice.
        /// </summary>
        private static void Manipulate_Database_3_DefaultVariationList_Capabilities()
        {
            //Binary Input
            Create_CapabilityList(new string[] { "ENUM_BinaryInput_Static" }, new string[] { "database", "binaryInputGroup", "configuration", "defaultStaticVariation", "capabilities" });
            Create_CapabilityList(new string[] { "ENUM_BinaryInput_Event" }, new string[] { "database", "binaryInputGroup", "configuration", "defaultEventVariation", "capabilities" });

            //Double-bit-Binary Input
            Create_CapabilityList(new string[] { "ENUM_DoubleBinaryInput_Static" }, new string[] { "database", "doubleBitInputGroup", "configuration", "defaultStaticVariation", "capabilities" });
            Create_CapabilityList(new string[] { "ENUM_DoubleBinaryInput_Event" }, new string[] { "database", "doubleBitInputGroup", "configuration", "defaultEventVariation", "capabilities" });

            //Binary Output
            Create_CapabilityList(new string[] { "ENUM_BinaryOutput_Continuous" }, new string[] { "database", "binaryOutputGroup", "configuration", "defaultStaticVariation", "capabilities" });

            //Analog Input
            Create_CapabilityList(new string[] { "ENUM_AnalogInput_Static_16Bit", "ENUM_AnalogInput_Static_32Bit", "ENUM_AnalogInput_Static_Real" }, new string[] { "database", "analogInputGroup", "configuration", "defaultStaticVariation", "capabilities" }, "basedOnPointIndex");
            Create_CapabilityList(new string[] { "ENUM_AnalogInput_Event_16Bit", "ENUM_AnalogInput_Event_32Bit", "ENUM_AnalogInput_Event_Real" }, new string[] { "database", "analogInputGroup", "configuration", "defaultEventVariation", "capabilities" }, "basedOnPointIndex");

            //Analog Output
            Create_CapabilityList(new string[] { "ENUM_AnalogOutput_Status_16Bit", "ENUM_AnalogOutput_Status_32Bit", "ENUM_AnalogOutput_Status_Real" }, new string[] { "database", "analogOutputGroup", "configuration", "defaultStaticVariation", "capabilities" }, "basedOnPointIndex");

            //Counter
            Create_CapabilityList(new string[] { "ENUM_Counter_16Bit", "ENUM_Counter_32Bit" }, new string[] { "database", "counterGroup", "configuration", "defaultCounterStaticVariation", "capabilities" }, "basedOnPointIndex");
            Create_CapabilityList(new string[] { "ENUM_CounterEvent_16Bit", "ENUM_CounterEvent_32Bit" }, new string[] { "database", "counterGroup", "configuration", "defaultCounterEventVariation", "capabilities" }, "basedOnPointIndex");

            Create_CapabilityList(new string[] { "ENUM_CounterFrozen_16Bit", "ENUM_CounterFrozen_32Bit" }, new string[] { "database", "counterGroup", "configuration", "defaultFrozenCounterStaticVariation", "capabilities" }, "basedOnPointIndex");
            Create_CapabilityList(new string[] { "ENUM_CounterEvent_16Bit", "ENUM_CounterEvent_32Bit" }, new string[] { "database", "counterGroup", "configuration", "defaultFrozenCounterEventVariation", "capabilities" }, "basedOnPointIndex");
        }

        /// <summary>
        /// Sets the chosen default variation for each group. Binary groups take the enum item
        /// selected by an integer property of the project's group element. The analog and counter
        /// groups always get basedOnPointIndex. A binary group missing from the project leaves its
        /// currentValue without a child.
        /// </summary>
        private static void Manipulate_Database_3_DefaultVariationList_CurrentValue() //default Variation List currentValue
        {
            //Binary Input
            EditNode_CapabilityListValue(typeof(CGrpBinaryInput), "StaticDef", "ENUM_BinaryInput_Static", new string[] { "database", "binaryInputGroup", "configuration", "defaultStaticVariation", "currentValue" });
            EditNode_CapabilityListValue(typeof(CGrpBinaryInput), "EventDef", "ENUM_BinaryInput_Event", new string[] { "database", "binaryInputGroup", "configuration", "defaultEventVariation", "currentValue" });

            //Double-bit-Binary Input
            EditNode_CapabilityListValue(typeof(CGrpDoubleBinInput), "StaticDef", "ENUM_DoubleBinaryInput_Static", new string[] { "database", "doubleBitInputGroup", "configuration", "defaultStaticVariation", "currentValue" });
            EditNode_CapabilityListValue(typeof(CGrpDoubleBinInput), "EventDef", "ENUM_DoubleBinaryInput_Event", new string[] { "database", "doubleBitInputGroup", "configuration", "defaultEventVariation", "currentValue" });
            
            //Binary Output
            EditNode_CapabilityListValue(typeof(CGrpBinaryOutput), "ContDef", "ENUM_BinaryOutput_Continuous", new string[] { "database", "binaryOutputGroup", "configuration", "defaultStaticVariation", "currentValue" });

            //Analog Input
            EditNode_Name(new string[] { "database", "analogInputGroup", "configuration", "defaultStaticVariation", "currentValue" }, "basedOnPointIndex");
            EditNode_Name(new string[] { "database", "analogInputGroup", "configuration", "defaultEventVariation", "currentValue" }, "basedOnPointIndex");

            //Analog Output
            EditNode_Name(new string[] { "database", "analogOutputGroup", "configuration", "defaultStaticVariation", "currentValue" }, "basedOnPointIndex");

            //Counter
            EditNode_Name(new string[] { "database", "counterGroup", "configuration", "defaultCounterStaticVariation", "currentValue" }, "basedOnPointIndex");
            EditNode_Name(new string[] { "database", "counterGroup", "configuration", "defaultCounterEventVariation", "currentValue" }, "basedOnPointIndex");
            EditNode_Name(new string[] { "database", "counterGroup", "configuration", "defaultFrozenCounterStaticVariation", "currentValue" }, "basedOnPointIndex");
            EditNode_Name(new string[] { "database", "counterGroup", "configuration", "defaultFrozenCounterEventVariation", "currentValue" },"basedOnPointIndex");
        }

        /// <summary>
        /// Adds one entry per project data object under the matching dataPoints section. Each child
        /// of the first dataPointsList element names a point type, and data objects whose
        /// DevDescGrp equals that name are dispatched by reflection to Manipulate_DataPoint_ plus
        /// their class name. For example, CAnalogInput goes to Manipulate_DataPoint_CAnalogInput. A
        /// class without such a method is skipped without a message.
        /// </summary>
        private static void Manipulate_DataPointsList_5()
        {
            //Search node of tag "dataPointsList" with parameter list containt all requirement node order

            XmlNodeList tnDataPointsList = _docXmlDeviceProfile.GetElementsByTagName("dataPointsList");
            // All data objects are fetched once and filtered per point type below.
            List<IDataObject> cGroupDataList = _cProject.GetElements<IDataObject>(typeof(IDataObject));

            // Index [0] requires the template to contain a dataPointsList element; without it this
            // throws and Save logs the export error.
            foreach (XmlNode tnTypeDataPoint in tnDataPointsList[0].ChildNodes)
            {
                foreach (XmlNode tnSubChild in tnTypeDataPoint.ChildNodes)
                {
                    if (tnSubChild.Name == "dataPoints")
                    {
                        //TelecontrolProject has GroupDataObjects
                        foreach (var group in cGroupDataList.FindAll(x => x.DevDescGrp == tnTypeDataPoint.Name))
                        {
                            //Search for group specific method to add the data
                            string sMethodeName = "Manipulate_DataPoint_" + group.GetType().Name;
                            // The search includes non-public static methods, which the data point
                            // methods are. Renaming one of them, or a data object class, breaks
                            // the match silently rather than at compile time.
                            MethodInfo mi = Array.Find(typeof(CSaveDNP3DeviceProfile).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static), x => x.Name == sMethodeName);
                            if (mi != null)
                            {
                                // The target is null because the methods are static, and the
                                // arguments must follow the (IDataObject, XmlNode) order of their
                                // signatures.
                                mi.Invoke(null, new object[] { group, tnSubChild });
                            }

                        }
                        // Only the first dataPoints child of each point type receives entries.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the text of the element reached by aTag. The first tag is searched in the whole
        /// document and its first match is used; each following tag must be a direct child of the
        /// previous node. If the last tag is not found, the value is dropped without a message.
        /// Setting InnerText also removes any child elements of the target.
        /// </summary>
        static private void EditNode_Text(string[] aTag, string sValue)
        {
            if (aTag.Length >= 1)
            {
                XmlNodeList tnSearchedNodeList = _docXmlDeviceProfile.GetElementsByTagName(aTag[0]);

                if (tnSearchedNodeList.Count > 0)
                {
                    XmlNode tnNode = tnSearchedNodeList[0];

                    for (int i = 1; i < aTag.Length; ++i)
                    {
                        tnNode = GetNode(tnNode.ChildNodes, aTag[i]);
                    }
                    if (tnNode != null)
                        tnNode.InnerText = sValue;
                }
            }
        }

        /// <summary>
        /// Appends an empty element named sValue under the node reached by aTag, which is how
        /// choice values are written; at least two tags are needed. Unlike EditNode_Text it never
        /// replaces anything, so two calls on one path leave two children.
        /// </summary>
        static private void EditNode_Name(string[] aTag, string sValue)
        {
            if (aTag.Length >= 2)
            {
                XmlNodeList tnSearchedNodeList = _docXmlDeviceProfile.GetElementsByTagName(aTag[0]);

                if (tnSearchedNodeList.Count > 0)
                {
                    XmlNode tnNode = tnSearchedNodeList[0];

                    for (int i = 1; i < aTag.Length; ++i)
                    {
                        tnNode = GetNode(tnNode.ChildNodes, aTag[i]);
                    }
                    if (tnNode != null)
                    {
                        // The new element takes the root element's namespace URI so it sits in the
                        // same namespace as the template elements around it.
                        XmlElement tnNewChild = _docXmlDeviceProfile.CreateElement(sValue, _docXmlDeviceProfile.DocumentElement.NamespaceURI);
                        tnNode.AppendChild(tnNewChild);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the project element of type tType and reads its integer property sPropertyName. It
        /// then appends, under aTag, the DevProfileName of the sEnum item that index selects.
        /// Nothing happens when the project has no such element.
        /// </summary>
        static private void EditNode_CapabilityListValue(Type tType, string sPropertyName, string sEnum, string[] aTag)
        {
            IBaseElement itfBaseElement = _cProject.GetElement(tType);
            if (itfBaseElement != null)
            {
                CPropertyModel.CEnumItem enumItem = CPropertyModel.GetEnumByIx(sEnum, CPropertyModel.Protocol.DNP3, itfBaseElement.GetPropertyValueByName<int>(sPropertyName));
                EditNode_Name(aTag, enumItem.DevProfileName);
            }
        }

        /// <summary>
        /// Collects the entries of every enum in aEnum, sorts them by ID, and appends one element
        /// per entry's DevProfileName under aTag, followed by sAddValue if given. With three enums,
        /// for example the 16-bit, 32-bit and real ones, all their entries form one list in ID
        /// order. With the default empty sAddValue, nothing extra is added.
        /// </summary>
        static private void Create_CapabilityList(string[] aEnum, string[] aTag, string sAddValue = "")
        {
            List<CPropertyModel.CEnumItem> lsEnumItems = new List<CPropertyModel.CEnumItem>();

            foreach (string sEnum in aEnum)
            {
                lsEnumItems.AddRange(CPropertyModel.GetEnum(sEnum, CPropertyModel.Protocol.DNP3).Entries);
            }

            //order based on id
            lsEnumItems = lsEnumItems.OrderBy(o => o.ID).ToList();

            foreach (CPropertyModel.CEnumItem item in lsEnumItems)
            {
                EditNode_Name(aTag, item.DevProfileName);
            }

            if (!string.IsNullOrEmpty(sAddValue))
            {
                EditNode_Name(aTag, sAddValue);
            }
        }

        /// <summary>
        /// Returns the first direct child whose Name equals sNodeName, or null when none matches or
        /// the list is null. Only one level is searched, not deeper descendants, and Name includes
        /// any prefix.
        /// </summary>
        static private XmlNode GetNode(XmlNodeList tnSearchedNode, string sNodeName)
        {
            if (tnSearchedNode != null)
            {
                List<XmlNode> aList = new List<XmlNode>(tnSearchedNode.Cast<XmlNode>());
                return aList.Find(x => x.Name == sNodeName);
            }

            return null;
        }

        /// <summary>
        /// Parses a T# time string by collecting digits and adding them on each unit letter: d for
        /// days, h for hours, m for minutes, ms for milliseconds and s for seconds. A null string,
        /// one of three characters or fewer, or one not starting with t# gives zero. For example,
        /// "T#1h30m15s" adds 1 h, 30 min and 15 s, for 5415 seconds in total.
        /// </summary>
        static private TimeSpan CoDeSysTime_To_TimeSpan(string sCoDeSysTime)
        {
            //https://help.codesys.com/api-content/2.3/de/_cds_datatype_time/
            TimeSpan tsReturn = new TimeSpan(0);

            if (!string.IsNullOrEmpty(sCoDeSysTime) && sCoDeSysTime.Length > 3)
            {
                // Lowercasing lets an upper-case "T#" prefix and upper-case unit letters match the
                // lower-case cases below.
                sCoDeSysTime = sCoDeSysTime.ToLower();
                if (sCoDeSysTime.Substring(0, 2).ToLower() == "t#")
                {
                    tsReturn = new TimeSpan(0);
                    string sConvert = string.Empty;
                    // Parsing starts after the two prefix characters. Digits left over at the end
                    // with no unit letter are ignored, so "t#15" gives zero.
                    for (int i = 2; i < sCoDeSysTime.Length; i++)
                    {
                        switch (sCoDeSysTime[i])
                        {
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                {
                                    sConvert += sCoDeSysTime[i];
                                    break;
                                }

                            // A unit letter with no digits before it passes an empty string to
                            // Convert.ToInt32, which throws a FormatException that ends the
                            // export.
                            case 'd':
                                {
                                    tsReturn = tsReturn.Add(new TimeSpan(Convert.ToInt32(sConvert), 0, 0, 0, 0));
                                    sConvert = string.Empty;
                                    break;
                                }

                            case 'h':
                                {
                                    tsReturn = tsReturn.Add(new TimeSpan(0, Convert.ToInt32(sConvert), 0, 0, 0));
                                    sConvert = string.Empty;
                                    break;
                                }

                            case 'm':
                                {
                                    // An m followed by s means milliseconds, and i++ skips the s
                                    // so it is not read again as a seconds unit with no number.
                                    // For example, "t#250ms" gives 250 ms, while "t#5m" gives 5
                                    // minutes.
                                    if (i < sCoDeSysTime.Length - 1 && sCoDeSysTime[i + 1] == 's')
                                    {
                                        tsReturn = tsReturn.Add(new TimeSpan(0, 0, 0, 0, Convert.ToInt32(sConvert)));
                                        i++;
                                    }
                                    else
                                    {
                                        tsReturn = tsReturn.Add(new TimeSpan(0, 0, Convert.ToInt32(sConvert), 0, 0));
                                    }
                                    sConvert = string.Empty;
                                    break;
                                }

                            case 's':
                                {
                                    tsReturn = tsReturn.Add(new TimeSpan(0, 0, 0, Convert.ToInt32(sConvert), 0));
                                    sConvert = string.Empty;
                                    break;
                                }

                            // Any other character, such as a space, underscore or decimal point,
                            // throws; Save catches it and logs the export error.
                            default: throw new Exception();
                        }
                    }
                }
            }
            return tsReturn;
        }

        /// <summary>
        /// Creates an element in the root namespace with sValue as its text, used for the value
        /// fields of a data point entry; the caller appends it.
        /// </summary>
        static private XmlElement CreateDataPointValue(string sElementName, string sValue)
        {
            XmlElement tnElement = _docXmlDeviceProfile.CreateElement(sElementName, _docXmlDeviceProfile.DocumentElement.NamespaceURI);
            tnElement.InnerText = sValue;

            return tnElement;
        }
        #endregion
        #region Manipulate DataPoints
        //DataPoints List
        static private void Manipulate_DataPoint_CAnalogInput(IDataObject itfDataObject, XmlNode tnTargetNode)
        {
            // Called by reflection for CAnalogInput objects. The event class is the
            // ENUM_EventClass item selected by the AnalogInput_Event index. The integer range
            // written below is fixed text equal to the limits of a 32-bit signed int.
            CPropertyModel.CEnumItem enumEvent = CPropertyModel.GetEnumByIx("ENUM_EventClass", CPropertyModel.Protocol.DNP3, itfDataObject.GetPropertyValueByName<int>("AnalogInput_Event"));

            // The entry's element name comes from the data object's DevDescNodeName, while the
            // dataPoints node it goes under comes from the dispatcher.
            XmlElement tnElement = _docXmlDeviceProfile.CreateElement(itfDataObject.DevDescNodeName, _docXmlDeviceProfile.DocumentElement.NamespaceURI);
            // The written index is StartIndex plus Index; for example, StartIndex 100 and Index 3
            // give 103.
            tnElement.AppendChild(CreateDataPointValue("index", (itfDataObject.StartIndex + itfDataObject.Index).ToString()));
            tnElement.AppendChild(CreateDataPointValue("name", itfDataObject.GetPropertyValueByName<string>("DatapointName")));
            tnElement.AppendChild(CreateDataPointValue("description", itfDataObject.GetPropertyValueByName<string>("DatapointDescription")));
            tnElement.AppendChild(CreateDataPointValue("changeEventClass", enumEvent.DevProfileName));
            tnElement.AppendChild(CreateDataPointValue("minIntegerTransmittedValue", "-2147483648"));
            tnElement.AppendChild(CreateDataPointValue("maxIntegerTransmittedValue", "+2147483647"));
            tnElement.AppendChild(CreateDataPointValue("minFloatTransmittedValue", "-1.18e-38"));
            tnElement.AppendChild(CreateDataPointValue("maxFloatTransmittedValue", "1.18e+38"));
            // The children appear in the order of the AppendChild calls above.
            tnTargetNode.AppendChild(tnElement);
        }

        //DataPoints List
        static private void Manipulate_DataPoint_CAnalogOutput(IDataObject itfDataObject, XmlNode tnTargetNode)
        {
            // Analog output entries carry only index, name and description; no event class is
            // written.
            XmlElement tnElement = _docXmlDeviceProfile.CreateElement(itfDataObject.DevDescNodeName, _docXmlDeviceProfile.DocumentElement.NamespaceURI);
            tnElement.AppendChild(CreateDataPointValue("index", (itfDataObject.StartIndex + itfDataObject.Index).ToString()));
            tnElement.AppendChild(CreateDataPointValue("name", itfDataObject.GetPropertyValueByName<string>("DatapointName")));
            tnElement.AppendChild(CreateDataPointValue("description", itfDataObject.GetPropertyValueByName<string>("DatapointDescription")));
            tnTargetNode.AppendChild(tnElement);
        }

        static private void Manipulate_DataPoint_CBinaryInput(IDataObject itfDataObject, XmlNode tnTargetNode)
        {
            // Called for CBinaryInput objects. The entry matches the analog input one without the
            // value ranges, and the event class comes from BinaryInput_Event.
            CPropertyModel.CEnumItem enumEvent = CPropertyModel.GetEnumByIx("ENUM_EventClass", CPropertyModel.Protocol.DNP3, itfDataObject.GetPropertyValueByName<int>("BinaryInput_Event"));

            XmlElement tnElement = _docXmlDeviceProfile.CreateElement(itfDataObject.DevDescNodeName, _docXmlDeviceProfile.DocumentElement.NamespaceURI);
            tnElement.AppendChild(CreateDataPointValue("index", (itfDataObject.StartIndex + itfDataObject.Index).ToString()));
            tnElement.AppendChild(CreateDataPointValue("name", itfDataObject.GetPropertyValueByName<string>("DatapointName")));
            tnElement.AppendChild(CreateDataPointValue("description", itfDataObject.GetPropertyValueByName<string>("DatapointDescription")));
            tnElement.AppendChild(CreateDataPointValue("changeEventClass", enumEvent.DevProfileName));
            tnTargetNode.AppendChild(tnElement);
        }

        //DataPoints List
        static private void Manipulate_DataPoint_CBinaryOutput(IDataObject itfDataObject, XmlNode tnTargetNode)
        {
            XmlElement tnElement = _docXmlDeviceProfile.CreateElement(itfDataObject.DevDescNodeName, _docXmlDeviceProfile.DocumentElement.NamespaceURI);

            XmlElement dpPropertyChild; //BinaryOutput Node can have a child

            // Builds supportedControlOperations with four empty flag children; it is added to the
            // entry below as a copy.
            dpPropertyChild = _docXmlDeviceProfile.CreateElement("supportedControlOperations", _docXmlDeviceProfile.DocumentElement.NamespaceURI);
            dpPropertyChild.AppendChild(_docXmlDeviceProfile.CreateElement("supportSelectOperate", _docXmlDeviceProfile.DocumentElement.NamespaceURI));
            dpPropertyChild.AppendChild(_docXmlDeviceProfile.CreateElement("supportDirectOperate", _docXmlDeviceProfile.DocumentElement.NamespaceURI));
            dpPropertyChild.AppendChild(_docXmlDeviceProfile.CreateElement("supportDirectOperateNoAck", _docXmlDeviceProfile.DocumentElement.NamespaceURI));
            dpPropertyChild.AppendChild(_docXmlDeviceProfile.CreateElement("cancelCurrentOperation", _docXmlDeviceProfile.DocumentElement.NamespaceURI));

            tnElement = _docXmlDeviceProfile.CreateElement(itfDataObject.DevDescNodeName, _docXmlDeviceProfile.DocumentElement.NamespaceURI);
            tnElement.AppendChild(CreateDataPointValue("index", (itfDataObject.StartIndex + itfDataObject.Index).ToString()));
            tnElement.AppendChild(CreateDataPointValue("name", itfDataObject.GetPropertyValueByName<string>("DatapointName")));
            tnElement.AppendChild(CreateDataPointValue("description", itfDataObject.GetPropertyValueByName<string>("DatapointDescription")));
            // Both event classes are fixed to none rather than read from the data object.
            tnElement.AppendChild(CreateDataPointValue("changeEventClass", "none")); //No change event!
            tnElement.AppendChild(CreateDataPointValue("commandEventClass", "none"));
            // Clone copies the whole subtree, so the appended node carries all four flags.
            tnElement.AppendChild(dpPropertyChild.Clone());

            tnTargetNode.AppendChild(tnElement);
        }

        //DataPoints List
        static private void Manipulate_DataPoint_CCounter(IDataObject itfDataObject, XmlNode tnTargetNode)
        {
            // The Counter_Event index selects the frozen counter event class. The counter event
            // class is fixed to none and frozenCounterExists is fixed to true.
            CPropertyModel.CEnumItem enumEvent = CPropertyModel.GetEnumByIx("ENUM_EventClass", CPropertyModel.Protocol.DNP3, itfDataObject.GetPropertyValueByName<int>("Counter_Event"));

            XmlElement tnElement = _docXmlDeviceProfile.CreateElement(itfDataObject.DevDescNodeName, _docXmlDeviceProfile.DocumentElement.NamespaceURI);
            tnElement.AppendChild(CreateDataPointValue("index", (itfDataObject.StartIndex + itfDataObject.Index).ToString()));
            tnElement.AppendChild(CreateDataPointValue("name", itfDataObject.GetPropertyValueByName<string>("DatapointName")));
            tnElement.AppendChild(CreateDataPointValue("description", itfDataObject.GetPropertyValueByName<string>("DatapointDescription")));

            tnElement.AppendChild(CreateDataPointValue("counterEventClass", "none")); //No counter event (normal Static is used)!

            tnElement.AppendChild(CreateDataPointValue("frozenCounterExists", "true")); //Frozen Counter exisits in telecontrol!

            tnElement.AppendChild(CreateDataPointValue("frozenCounterEventClass", enumEvent.DevProfileName));

            tnTargetNode.AppendChild(tnElement);
        }

        //DataPoints List
        static private void Manipulate_DataPoint_CDoubleBinInput(IDataObject itfDataObject, XmlNode tnTargetNode)
        {
            // Called for CDoubleBinInput objects. The event class comes from DoubleBinInput_Event;
            // otherwise the entry matches the binary input one.
            CPropertyModel.CEnumItem enumEvent = CPropertyModel.GetEnumByIx("ENUM_EventClass", CPropertyModel.Protocol.DNP3, itfDataObject.GetPropertyValueByName<int>("DoubleBinInput_Event"));

            XmlElement tnElement = _docXmlDeviceProfile.CreateElement(itfDataObject.DevDescNodeName, _docXmlDeviceProfile.DocumentElement.NamespaceURI);
            tnElement.AppendChild(CreateDataPointValue("index", (itfDataObject.StartIndex + itfDataObject.Index).ToString()));
            tnElement.AppendChild(CreateDataPointValue("name", itfDataObject.GetPropertyValueByName<string>("DatapointName")));
            tnElement.AppendChild(CreateDataPointValue("description", itfDataObject.GetPropertyValueByName<string>("DatapointDescription")));
            tnElement.AppendChild(CreateDataPointValue("changeEventClass", enumEvent.DevProfileName));
            tnTargetNode.AppendChild(tnElement);
        }
        #endregion
        #region Private members
        /// <summary>
        /// Set by Save to the project's DNP3 server element and read by the configuration and
        /// database steps; the data point steps do not use it.
        /// </summary>
        static IBaseElement _itfDNP3Server = null;
        /// <summary>
        /// Source of every connector, group and data object lookup, assigned at the start of Save.
        /// </summary>
        static CProject _cProject = null;
        /// <summary>
        /// Receives the success, error and validation messages, assigned at the start of Save.
        /// </summary>
        static IStatusLogging _itfStatusLogging = null;
        /// <summary>
        /// This initial document is replaced by the template Save loads before any helper edits it.
        /// </summary>
        static private XmlDocument _docXmlDeviceProfile = new XmlDocument();
        #endregion
    }
}
