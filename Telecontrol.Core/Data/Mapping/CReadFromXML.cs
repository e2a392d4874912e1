/*
 * Builds a CMapping from an XML device description. Read loads the text and looks for top-level
 * headStation elements. From each one it copies the article number and IP address, then walks
 * kbusConfiguration/moduleList/module, turning each module into a top-level CModule with a running
 * slot number. Within a module, each parameter becomes either one word-level signal or, if it has
 * sub-elements, one BOOL signal per sub-element, all placed under the module. Before clearing the
 * mapping, Read keeps its old signals, so a new sub-element signal with the same Variable can take
 * over the old ID, PreProcessID and property values. AddModule runs only the module step and
 * reuses the slot counter and old-signal snapshot held by the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Status;

namespace TelecontrolCore.Data.Mapping
{
    internal class CReadFromXML
    {
        /// <summary>
        /// Mapping that every Read_* step adds to; Read and AddModule replace it with the list they
        /// are given.
        /// </summary>
        private CMapping _cMappingList = new CMapping();
        /// <summary>
        /// Signals that were in the mapping before the last Read cleared it. Read_SubElement
        /// matches new signals against them by Variable. On a fresh instance this list is empty, so
        /// calling AddModule alone carries nothing over.
        /// </summary>
        private List<TelecontrolCore.Data.Mapping.Objects.CSignal> _ObsoleteSignalList = new List<TelecontrolCore.Data.Mapping.Objects.CSignal>();
        /// <summary>
        /// Slot number for the next module, starting at 1. Read resets it but AddModule does not,
        /// so modules added later continue the numbering.
        /// </summary>
        private int _iSlot = 1;
        
        public bool Read(string sXMLStream, TelecontrolCore.Data.Status.IStatusLogging itfStatus, CMapping cMappingList)
        {
            _iSlot = 1;
            _cMappingList = cMappingList;

            // The snapshot has to be taken before the clear on the next line, or there would be
            // nothing left to carry IDs and property values over from.
            _ObsoleteSignalList = cMappingList.GetSignals();
            cMappingList.Clear_WihoutLocals();

            try
            {
                XmlDocument MainDoc = new XmlDocument();
                // Whitespace is kept as text nodes, so child lists also contain them; the name
                // checks pass over them, and Read_Parameter counts only elements.
                MainDoc.PreserveWhitespace = true;
                MainDoc.LoadXml(sXMLStream);

                foreach (XmlNode xmlNode in MainDoc.ChildNodes)
                {
                    // Names are compared case-insensitively by lowering both sides.
                    if (xmlNode.Name.ToLower() == "headStation".ToLower())
                    {
                        Read_HeadStation(xmlNode);
                    }
                }
                // If MappingViewIx is a property, assigning it to itself runs its setter once all
                // modules are in.
                CDataManager.AppProperties.MappingViewIx = CDataManager.AppProperties.MappingViewIx;
                return true;
            }
            catch (System.Exception ex)
            {
                // Any failure, including malformed XML, is shown in a message box and gives false.
                // The mapping was cleared before the try, so whatever was added before the error
                // stays in it.
                MessageBox.Show("Error while reading Mapping list: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Reads one module element into cMappingList, then calls ReadDone on it, which Read does
        /// not do. The slot continues from _iSlot, and old-signal matching uses the snapshot from
        /// this instance's last Read.
        /// </summary>
        public void AddModule(XmlNode MainNode, CMapping cMappingList)
        {
            _cMappingList= cMappingList;
            Read_Module(MainNode);
            cMappingList.ReadDone();
        }

        /// <summary>
        /// Modules are read only at kbusConfiguration/moduleList/module beneath the head station;
        /// module elements anywhere else are ignored. Slots are handed out in document order.
        /// </summary>
        private void Read_HeadStation(XmlNode MainNode)
        {
            foreach (XmlAttribute xmlAttr in MainNode.Attributes)
            {
                if (xmlAttr.Name.ToLower() == "articleNo".ToLower())
                    _cMappingList.DeviceArticleNo = xmlAttr.InnerText;
                else if (xmlAttr.Name.ToLower() == "ipAddress".ToLower())
                    _cMappingList.DeviceIP = xmlAttr.InnerText;

            }
            foreach (XmlNode xmlNode in MainNode.ChildNodes)
            {
                if (xmlNode.Name.ToLower() == "kbusConfiguration".ToLower())
                {
                    foreach (XmlNode xmlNodeKbusConfig in xmlNode.ChildNodes)
                    {
                        if (xmlNodeKbusConfig.Name.ToLower() == "moduleList".ToLower())
                        {
                            foreach (XmlNode xmlNodeModuleList in xmlNodeKbusConfig.ChildNodes)
                            {
                                if (xmlNodeModuleList.Name.ToLower() == "module".ToLower())
                                {
                                    Read_Module(xmlNodeModuleList);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void Read_Module(XmlNode MainNode)
        {
            CModule cModule = new CModule();
            // Post-increment: the first module of a Read gets slot 1 and the counter moves on to
            // 2.
            cModule.Slot = _iSlot++;
            // Guid.Empty as the parent makes the module top-level. It is added before its
            // parameters are read, and its signals are then added under its ID.
            this._cMappingList.Add(System.Guid.Empty, cModule);
            foreach (XmlAttribute xmlAttr in MainNode.Attributes)
            {
                if (xmlAttr.Name.ToLower() == "orderNumber".ToLower())
                {
                    // Spaces are stripped before the prefix test, so an order number written with
                    // spaces still matches.
                    cModule.Name = xmlAttr.InnerText.Replace(" ", "");
                    if (cModule.Name.StartsWith("0750-06"))
                    {
                        cModule.SignalType = ENUM_SignalType.Special;
                    }
                }
            }
            foreach (XmlNode xmlNode in MainNode.ChildNodes)
            {
                // Modules marked Special above get no signals from their parameter list.
                if (xmlNode.Name.ToLower() == "parameterList".ToLower()&& cModule.SignalType != ENUM_SignalType.Special)
                {
                    Read_ParameterList(xmlNode, cModule);
                }
            }
            // Counts the module's signals in Subnodes by type; the counts decide the module type
            // below.
            int iCountDI = cModule.Subnodes.Count(x => x is CSignal && ((CSignal)x).SignalType == ENUM_SignalType.DI);
            int iCountDO = cModule.Subnodes.Count(x => x is CSignal && ((CSignal)x).SignalType == ENUM_SignalType.DO);
            int iCountAI = cModule.Subnodes.Count(x => x is CSignal && ((CSignal)x).SignalType == ENUM_SignalType.AI);
            int iCountAO = cModule.Subnodes.Count(x => x is CSignal && ((CSignal)x).SignalType == ENUM_SignalType.AO);

            // Digital wins over analog. For example, a module with 2 DI and 4 AI signals becomes
            // DI, and AI/AO are only considered when there are no DI or DO signals. If no typed
            // signal is found, SignalType stays as it was, for example Special.
            if (iCountDI != 0 && iCountDO != 0)
            {
                cModule.SignalType = ENUM_SignalType.DIDO;
            }
            else if (iCountDI != 0)
            {
                cModule.SignalType = ENUM_SignalType.DI;
            }
            else if (iCountDO != 0)
            {
                cModule.SignalType = ENUM_SignalType.DO;
            }
            else if (iCountAI != 0 && iCountAO != 0)
            {
                cModule.SignalType = ENUM_SignalType.AIAO;
            }
            else if (iCountAI != 0)
            {
                cModule.SignalType = ENUM_SignalType.AI;
            }
            else if (iCountAO != 0)
            {
                cModule.SignalType = ENUM_SignalType.AO;
            }
        }
   
        /// <summary>
        /// Hands each parameter child to Read_Parameter with the same parent, which here is the
        /// module; other children are ignored.
        /// </summary>
        private void Read_ParameterList(XmlNode MainNode, IMappingItem itfParent)
        {       
            foreach (XmlNode xmlNode in MainNode)
            {
                if (xmlNode.Name.ToLower() == "parameter".ToLower())
                {
                    Read_Parameter(xmlNode,itfParent);
                }
            }
        }
		
		 /// <summary>
		 /// A parameter whose subElementList holds elements is split into bit signals by
		 /// Read_SubElement and gets no signal of its own. Any other parameter becomes one signal
		 /// built from its own attributes.
		 /// </summary>
		 private void Read_Parameter(XmlNode MainNode, IMappingItem itfParent)
        {
            bool bSubElement =false;
            foreach (XmlNode xmlNode in MainNode)
            {
                // If a parameter has more than one subElementList, all of them are read, but the
                // flag reflects only the last one.
                if (xmlNode.Name.ToLower() == "subElementList".ToLower())
                {
                     Read_SubElementList(xmlNode, itfParent);
                     // Only elements count; whitespace between them does not.
                     bSubElement= xmlNode.SelectNodes("*").Count >0;
                }
            }
            if(!bSubElement)
            {
                // Attributes are handled in document order. The signal is added to the mapping
                // when iecAddress is met, so a parameter without iecAddress is never added. Unlike
                // Read_SubElement, this path takes no ID or properties from _ObsoleteSignalList.
                CSignal cSignal = new CSignal();
                foreach (XmlAttribute xmlAttr in MainNode.Attributes)
                {
                    if (xmlAttr.Name.ToLower() == "iecAddress".ToLower())
                    {
                        cSignal.Address = xmlAttr.InnerText;
                        if(cSignal.Address.StartsWith("%I"))
                        {
                            cSignal.DataTypeDir = ENUM_DataTypeDir.I;
                            cSignal.SignalType = ENUM_SignalType.AI;
                        }
                        else if(cSignal.Address.StartsWith("%Q"))
                        {
                            cSignal.DataTypeDir = ENUM_DataTypeDir.O;
                            cSignal.SignalType = ENUM_SignalType.AO;
                        }
                        cSignal.Name = cSignal.Address;
                        this._cMappingList.Add(itfParent.ID, cSignal);
                    }
                    else if (xmlAttr.Name.ToLower() == "baseType".ToLower())
                    {
                        // Only int, word, byte, dword and dint are recognised, in any letter case;
                        // other base types leave DataType as created.
                        if (xmlAttr.InnerText.ToLower() == "int".ToLower())
                        {
                            cSignal.DataType = ENUM_DataType.INT;
                        }
                        else if (xmlAttr.InnerText.ToLower() == "word".ToLower())
                        {
                            cSignal.DataType = ENUM_DataType.WORD;
                        }
                        else if (xmlAttr.InnerText.ToLower() == "byte".ToLower())
                        {
                            cSignal.DataType = ENUM_DataType.BYTE;
                        }
                        else if (xmlAttr.InnerText.ToLower() == "dword".ToLower())
                        {
                            cSignal.DataType = ENUM_DataType.DWORD;
                        }
                        else if (xmlAttr.InnerText.ToLower() == "dint".ToLower())
                        {
                            cSignal.DataType = ENUM_DataType.DINT;
                        }
                    }
                    else if (xmlAttr.Name.ToLower() == "description".ToLower())
                    {
                        cSignal.Description = xmlAttr.InnerText;
                    }
                    else if (xmlAttr.Name.ToLower() == "variableMapping".ToLower())
                    {
                        cSignal.Variable = xmlAttr.InnerText;
                    }

                }
            }
        }
        /// <summary>
        /// Passes each subElement child to Read_SubElement with the same parent, so bit signals go
        /// under the module, not under the parameter.
        /// </summary>
        private void Read_SubElementList(XmlNode MainNode, IMappingItem itfParent)
        {
            foreach (XmlNode xmlNode in MainNode)
            {
                if (xmlNode.Name.ToLower() == "subElement".ToLower())
                {
                    Read_SubElement(xmlNode,itfParent);
                }
            }
        }

        private void Read_SubElement(XmlNode MainNode , IMappingItem itfParent)
        {
            CSignal cSignal = new CSignal();
            cSignal.DataType = ENUM_DataType.BOOL;
            foreach (XmlAttribute xmlAttr in MainNode.Attributes)
            {
                if(xmlAttr.Name.ToLower() == "iecAddress".ToLower())
                {
                    cSignal.Address = xmlAttr.InnerText;
                    if(cSignal.Address.StartsWith("%I"))
                    {
                        cSignal.DataTypeDir = ENUM_DataTypeDir.I;
                        cSignal.SignalType = ENUM_SignalType.DI;
                    }
                    else if(cSignal.Address.StartsWith("%Q"))
                    {
                        cSignal.DataTypeDir = ENUM_DataTypeDir.O;
                        cSignal.SignalType = ENUM_SignalType.DO;
                    }
                    cSignal.Name = cSignal.Address;
                    this._cMappingList.Add(itfParent.ID, cSignal);
                }
                else if (xmlAttr.Name.ToLower() == "description".ToLower())
                {
                    cSignal.Description =  xmlAttr.InnerText;
                }
                else if (xmlAttr.Name.ToLower() == "variableMapping".ToLower())
                {
                    cSignal.Variable= xmlAttr.InnerText;
                }
            }
            // If an old signal has the same non-empty Variable, the new signal takes over its ID
            // and PreProcessID. When several old signals share that Variable, the first one in the
            // list is used.
            if(!string.IsNullOrEmpty(cSignal.Variable) && this._ObsoleteSignalList.Exists(x => x.Variable == cSignal.Variable))
            {
                cSignal.ID = this._ObsoleteSignalList.Find(x => x.Variable == cSignal.Variable).ID;
                cSignal.PreProcessID = this._ObsoleteSignalList.Find(x => x.Variable == cSignal.Variable).PreProcessID;
                // Only properties whose Name already exists on the new signal are carried over,
                // and only their Value.Value; old properties with other names are dropped.
                foreach(var cProperty in this._ObsoleteSignalList.Find(x => x.Variable == cSignal.Variable).Properties)
                {
                    if(cSignal.Properties.Exists(x=> x.Name == cProperty.Name))
                    {
                        cSignal.Properties.Find(x=> x.Name == cProperty.Name).Value.Value = cProperty.Value.Value;
                    }
                }
            }
        }
    
    }
}
