/*
 * Turns module catalog XML text into CModule objects with CSignal children and adds each to the
 * current mapping catalog. Callers pass XML through the AddModuleProperty delegate, which the
 * constructor points at ReadXMLModuleStream. That method loads the text, hands each top-level
 * "module" element to ReadModule, then registers the result and calls ReadDone. ReadModule reads
 * the order number, collects signals via ReadSignals unless the module is Special, and derives the
 * module's signal type from the counts of DI, DO, AI and AO signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TelecontrolCore.Data.Mapping.Objects;

namespace TelecontrolCore.Data.Mapping.Read
{
    public class CReadFromModuleCatalog
    {
        #region Properties&Variables
        /// <summary>
        /// Public and settable, so the reader can be replaced; XML passed through the default is
        /// parsed and registered at once.
        /// </summary>
        public Action<string> AddModuleProperty { get;set;}
        #endregion
        #region Constructor
        public CReadFromModuleCatalog()
        {
            AddModuleProperty = this.ReadXMLModuleStream;
        }
        #endregion
        #region Methodes
        private void ReadXMLModuleStream(string sXMLStream)
        {
            XmlDocument doc = new System.Xml.XmlDocument() { PreserveWhitespace = true };
            // Malformed XML makes LoadXml throw, and the exception is not caught here.
            doc.LoadXml(sXMLStream);
            // A document has one root element, so at most one module is read per call; declaration
            // and whitespace nodes fail the name check.
            foreach (var xmlMainNode in doc.ChildNodes)
            {
                if ((xmlMainNode as XmlNode).Name == "module")
                {
                    CModule cModuleNew = ReadModule((xmlMainNode as XmlNode));
                    CDataManager.MappingList.Current.MappingCatalog.AddModule(cModuleNew);
                    CDataManager.MappingList.Current.ReadDone();
                }

            }
        }

        private CModule ReadModule(XmlNode xmlMainNode)
        {
            CModule cModule = new CModule() { Slot = 0 };
          
            foreach (XmlAttribute xmlAttribute in xmlMainNode.Attributes)
            {
                // Attribute names are compared lower-cased, so "orderNumber" and "ORDERNUMBER"
                // both match; spaces in the value are removed, e.g. "12 34" becomes "1234".
                if (xmlAttribute.Name.ToLower() == "orderNumber".ToLower())
                {
                    cModule.Name = xmlAttribute.InnerText.Replace(" ","");
                    if (cModule.Name.StartsWith("0750-06"))
                    {
                        cModule.SignalType = ENUM_SignalType.Special;//解析方法不一样
                    }
                    
                }
            }
            foreach (XmlNode xmlSubNode in xmlMainNode.ChildNodes)
            {
                // Special modules get no subnodes, so all counts below are zero and none of the
                // branches overwrite Special.
                if (xmlSubNode.Name.ToLower() == "signals".ToLower() && cModule.SignalType != ENUM_SignalType.Special)
                { 
                    cModule.Subnodes.AddRange(ReadSignals(xmlSubNode)); 
                }
            }

            // Only CSignal subnodes with a matching SignalType are counted.
            int iDI = cModule.Subnodes.Count(x => (x is CSignal) && ((x as CSignal).SignalType == ENUM_SignalType.DI));
            int iDO = cModule.Subnodes.Count(x => (x is CSignal) && ((x as CSignal).SignalType == ENUM_SignalType.DO));
            int iAI = cModule.Subnodes.Count(x => (x is CSignal) && ((x as CSignal).SignalType == ENUM_SignalType.AI));
            int iAO = cModule.Subnodes.Count(x => (x is CSignal) && ((x as CSignal).SignalType == ENUM_SignalType.AO));
            // Digital signals take precedence: a module with 4 DI and 2 AI becomes DI, and analog
            // types are set only when no DI or DO signal exists. A module without any typed signal
            // keeps its current SignalType.
            if (iDI != 0 && iDO != 0) {
                cModule.SignalType = ENUM_SignalType.DIDO;
            }
            else if (iDI != 0)
            {
                cModule.SignalType = ENUM_SignalType.DI;
            }
            else if (iDO != 0)
            {
                cModule.SignalType = ENUM_SignalType.DO;
            }
            else if (iAI != 0 && iAO != 0)
            {
                cModule.SignalType = ENUM_SignalType.AIAO;
            }
            else if (iAI != 0)
            {
                cModule.SignalType = ENUM_SignalType.AI;
            }
            else if (iAO != 0)
            {
                cModule.SignalType = ENUM_SignalType.AO;
            }
            return cModule;
        }

        private List<CSignal> ReadSignals(XmlNode xmlMainNode)
        {
            List<CSignal>  result = new List<CSignal>();
            foreach (XmlNode xmlSubNode in xmlMainNode.ChildNodes)
            {
                if (xmlSubNode.Name.ToLower() == "signal".ToLower())
                {
                    // The signal is added before its attributes are read, so a "signal" element
                    // with no recognised attributes still yields a CSignal with default values.
                    CSignal cSignal = new CSignal();
                    result.Add(cSignal);

                    // Attributes are matched by lower-cased name; any others are ignored.
                    foreach (XmlAttribute xmlAttribute in xmlSubNode.Attributes)
                    {
                        if (xmlAttribute.Name.ToLower() == "AddressType".ToLower())
                        {
                            // Address type "I" means input and "Q" means output (direction O);
                            // other values leave DataTypeDir unchanged.
                            if (xmlAttribute.InnerText.ToLower() == "i".ToLower())
                            {
                                cSignal.DataTypeDir = ENUM_DataTypeDir.I;
                            }
                            else if (xmlAttribute.InnerText.ToLower() == "q".ToLower())
                            {
                                cSignal.DataTypeDir = ENUM_DataTypeDir.O;
                            }
                        }
                        else if (xmlAttribute.Name.ToLower() == "dataType".ToLower())
                        {
    
                            // WORD maps to INT and DWORD to DINT; an unknown data type leaves
                            // DataType unchanged.
                            if ((xmlAttribute.InnerText.ToLower() == "int".ToLower()) || (xmlAttribute.InnerText.ToLower() == "word".ToLower()))
                            {
                                cSignal.DataType = ENUM_DataType.INT;
                            }
                            else if (xmlAttribute.InnerText.ToLower() == "byte".ToLower())
                            {
                                cSignal.DataType = ENUM_DataType.BYTE;
                            }
                            else if (xmlAttribute.InnerText.ToLower() == "bool".ToLower())
                            {
                                cSignal.DataType = ENUM_DataType.BOOL;
                            }
                            else if ((xmlAttribute.InnerText.ToLower() == "dword".ToLower()) || (xmlAttribute.InnerText.ToLower() == "dint".ToLower()))
                            {
                                cSignal.DataType = ENUM_DataType.DINT;
                            }
                        }
                        else if (xmlAttribute.Name.ToLower() == "description".ToLower())
                        {
                            cSignal.Description = xmlAttribute.InnerText;
                        }
                    }
                    if ((cSignal.DataTypeDir == ENUM_DataTypeDir.I) && (cSignal.DataType == ENUM_DataType.BOOL))
                    {
                        cSignal.SignalType = ENUM_SignalType.DI;
                    }
                    else if ((cSignal.DataTypeDir == ENUM_DataTypeDir.O) && (cSignal.DataType == ENUM_DataType.BOOL))
                    {
                        cSignal.SignalType = ENUM_SignalType.DO;
                    }
                    else if ((cSignal.DataTypeDir == ENUM_DataTypeDir.I) && (cSignal.DataType != ENUM_DataType.BOOL))
                    {
                        cSignal.SignalType = ENUM_SignalType.AI;
                    }
                    else if ((cSignal.DataTypeDir == ENUM_DataTypeDir.O) && (cSignal.DataType != ENUM_DataType.BOOL))
                    {
                        cSignal.SignalType = ENUM_SignalType.AO;
                    }
                }
            }
            // The list keeps the document order of the signal elements.
            return result;
        }

        #endregion
    }
}
