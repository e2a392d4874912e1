/*
 * Imports a semicolon-separated file below the project's selected element, in the layout CSaveCSV
 * writes. Load fills the static fields (logger, project and the data-object types of the DNP3 and
 * IEC 60870 DataObject namespaces), skips the first line and hands the reader to LoadTable, so
 * every other method relies on Load having run first. LoadTable walks the lines as a small state
 * machine: a header line whose first field names a known type, a line of property names, a
 * description line, then one data row per object until a blank row starts the search for the next
 * header. Problems in single rows or values are logged as warnings and the import goes on, while
 * an exception ends it with one error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Status;

namespace TelecontrolCore.Data.CSV
{
    internal static class CLoadCSV
    {
        private const string C_VERSION = "1.0.0";

        private static CProject _cProject = null;
        private static IStatusLogging _itfStatusLogging;
        /// <summary>
        /// Candidate table types, refilled on each Load with the DNP3 types first, so a lookup by
        /// simple name returns the DNP3 type when both namespaces use the same name.
        /// </summary>
        private static List<Type> _lObjectList = new List<Type>();

        public static void Load(string sFileName, CProject cProject, IStatusLogging itfStatusLogging, Enum_LoadType eType)
        {
            _itfStatusLogging = itfStatusLogging;

            _lObjectList.Clear();
            // Only types whose namespace equals these strings exactly are taken; types in nested
            // namespaces are not.
            _lObjectList.AddRange(Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.DNP3.DataObject").ToList());
            _lObjectList.AddRange(Assembly.GetExecutingAssembly().GetTypes().ToList().Where(t => t.Namespace == "TelecontrolCore.Data.Protocol.IEC60870.DataObject").ToList());

            StreamReader srReader = null;
            try
            {
                _cProject = cProject;
                // The selection is kept to name it in the success message and to select it again
                // afterwards; after an exception it is not set back.
                IBaseElement itfSelectedElement_Save = _cProject.SelectedElement;
                srReader = new StreamReader(sFileName);
                // Skips the first line, the version line Save writes; its fields are not checked.
                srReader.ReadLine();


                LoadTable(srReader, eType);


                srReader.Close();
                itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgCSV_ImportSuccessfully", itfSelectedElement_Save.Name), "", "", "");
                _cProject.SelectedElement = itfSelectedElement_Save;
            }
            catch (Exception exc)
            {
                srReader?.Close();
                itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgCSV_ImportError", exc.Message), "", "", "");
            }
        }

        /// <summary>
        /// iPos is the state: 0 looks for a header, 1 reads property names, 2 passes over the
        /// description line, 3 turns each row into an object, and 99 stops the whole import, so any
        /// later tables are not read. A header whose type cannot go below the selected element
        /// leaves the state at 0, so that table's lines are skipped until a later line names a
        /// known type.
        /// </summary>
        private static void LoadTable(StreamReader srReader, Enum_LoadType eType)
        {
            List<string> lPropertyNameList = new List<string>();

            int iPos = 0;
            Type tTargetType = null;
            IBaseElement itfSelectedElement = _cProject.SelectedElement;
            // The type is taken once from the starting selection, while itfSelectedElement can
            // change per table in the application-layer case.
            Type selectedElementType = itfSelectedElement.GetType();
            while (!srReader.EndOfStream)
            {
                string sLine = srReader.ReadLine();
                switch (iPos)
                {
                    case 0: // CheckTableHeader
                        if (IsNewTable(sLine))
                        {
                            tTargetType = GetTargetType(sLine);
                            // With a DNP3 application layer selected, the rows go to the one
                            // project element that accepts the type instead; if no element or more
                            // than one does, the import stops.
                            if (selectedElementType == typeof(Protocol.DNP3.CApplLayer))
                            {
                                itfSelectedElement = GetPossibleParent(tTargetType);
                                if (itfSelectedElement != null)
                                {
                                    iPos++;
                                }
                                else
                                {
                                    iPos = 99;
                                }
                            }
                            else if (CanAddToSelectedElement(tTargetType, itfSelectedElement))
                            {
                                iPos++;
                            }
                        }
                        break;
                    case 1: // GetPropertyName
                        if (!string.IsNullOrEmpty(sLine))
                        {
                            lPropertyNameList = GetPropertyNames(sLine, tTargetType);
                            // Replace clears the parent's existing subnodes of this type before
                            // the rows are added; other modes keep them and add the rows after
                            // them.
                            if (eType == Enum_LoadType.Replace)
                            {
                                _cProject.RemoveSubnodes(itfSelectedElement, tTargetType);
                            }
                            iPos++;
                        }
                        else
                        {
                            iPos = 99;
                        }
                        break;
                    // The description line is not used; only whether it is empty is checked.
                    case 2:
                        if (!string.IsNullOrEmpty(sLine))
                        {
                            iPos++;
                        }
                        else
                        {
                            iPos = 99;
                        }
                        break;
                    case 3:
                        // A row of only separators, e.g. ';;;', counts as blank: it ends the table
                        // and returns to the header search.
                        if (!string.IsNullOrEmpty(sLine) && !string.IsNullOrEmpty(sLine.Replace(";", "")))
                        {                            
                            // The object is added even when CreateObject found a wrong column
                            // count, in which case it keeps its default values.
                            IBaseElement itfElement = CreateObject(sLine, tTargetType, lPropertyNameList);
                            _cProject.Add(itfSelectedElement.ID, itfElement);
                        }
                        else
                        {
                            iPos = 0;
                        }
                        break;
                }
                if (iPos >= 99)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// A line is a header when its first field, before any ';', equals the simple name of a
        /// type in _lObjectList; the count after it is ignored.
        /// </summary>
        private static bool IsNewTable(string sLine)
        {
            if (!string.IsNullOrEmpty(sLine))
            {
                var lTypeList = sLine.Split(';').ToList();
                return _lObjectList.Exists(x => x.Name == lTypeList[0]);
            }
            else
            {
                return false;
            }
        }

        private static Type GetTargetType(string sLine)
        {
            var lTypeList = sLine.Split(';').ToList();
            return _lObjectList.Find(x => x.Name == lTypeList[0]);
        }

        /// <summary>
        /// A false result is logged as a warning naming the type and the selected element.
        /// </summary>
        private static bool CanAddToSelectedElement(Type tTargetType, IBaseElement itfSelectedElement)
        {
            if (itfSelectedElement.SupportedSubmodules.Exists(x => x.Type == tTargetType))
            {
                return true;
            }
            else
            {
                _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgCSV_ImportErrorObjectCanNotAdd"), tTargetType.Name, itfSelectedElement.Text);
                return false;
            }
        }

        /// <summary>
        /// Values are matched to property names by column position, and only when the row has
        /// exactly as many fields as the names line; otherwise a warning is logged and no value is
        /// set.
        /// </summary>
        private static IBaseElement CreateObject(string sLine, Type tTargetType, List<string> lPropertyNameList)
        {
            IBaseElement itfNewObject = (IBaseElement)Activator.CreateInstance(tTargetType);
            List<string> lValueList = sLine.Split(';').ToList();
            if (lValueList.Count == lPropertyNameList.Count)
            {
                for (int iValPos = 0; iValPos < lValueList.Count; iValPos++)
                {
                    SetObjectValue(itfNewObject, lPropertyNameList[iValPos], lValueList[iValPos]);
                }
            }
            else
            {
                _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgCSV_ImportErrorObjectPropCnt"), sLine);
            }

            return itfNewObject;
        }

        /// <summary>
        /// Every name is kept in column order, even names the type lacks, so positions still line
        /// up with row values; such names are warned about here once per table, and SetObjectValue
        /// later skips them.
        /// </summary>
        private static List<string> GetPropertyNames(string sLine, Type tTargetType)
        {
            List<string> lPropNameList = new List<string>();
            if (!string.IsNullOrEmpty(sLine))
            {
                lPropNameList = sLine.Split(';').ToList();

                // This instance is created only to read which properties the type has.
                IBaseElement itfNewObject = (IBaseElement)Activator.CreateInstance(tTargetType);
                foreach (string sItem in lPropNameList)
                {
                    if (!itfNewObject.Properties.Exists(x => x.Name == sItem))
                    {
                        _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgCSV_ImportErrorPropertyNotFound"), sItem, tTargetType.Name);
                    }
                }
            }
            return lPropNameList;
        }

        /// <summary>
        /// An empty value, an unknown property name or a property whose Save flag is not set leaves
        /// the default untouched and logs nothing.
        /// </summary>
        private static void SetObjectValue(IBaseElement itfNewObject, string sPropertyName, string sValue)
        {
            if (!string.IsNullOrEmpty(sValue))
            {
                CProperty cProp = itfNewObject.Properties.Find(x => x.Name == sPropertyName);
                if (cProp != null)
                {
                    if (cProp.Value.Save == true)
                    {
                        if (!string.IsNullOrEmpty(cProp.Value.TypeDir))
                        {
                            // Address-type fields are stored as the signal's ID, not the address
                            // text; a '#' address stands for the signal's pre-process and gives
                            // its PreProcessID, as the export read it. An unknown address leaves
                            // the default.
                            if (CDataManager.MappingList.Current.ExistsSignal(sValue))
                            {
                                IMappingItem itfSignal = CDataManager.MappingList.Current.GetElement(sValue);
                                cProp.Value.Value = (sValue.StartsWith("#") ? ((CSignal)itfSignal).PreProcessID : itfSignal.ID).ToString();
                            }
                            else
                            {
                                _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, CLanguageModel.GetText("msgCSV_ImportErrorObjectAddress"), sValue, itfNewObject.Text);
                            }
                        }
                        else
                        {
                            // ggf. Enum suchen
                            if (cProp.Value.ReferencedEnum == null)
                            {
                                // The enum is looked up from type and protocol and attached before
                                // CheckValue runs, only if none is attached yet.
                                cProp.Value.ReferencedEnum = CPropertyModel.GetEnum(cProp.Value.Type, cProp.Protocol);
                            }

                            string sCheckResult = cProp.Value.CheckValue(sValue);
                            // CheckValue returns an empty string for an accepted value and an
                            // error text otherwise; a rejected value is logged with the object's
                            // text and the default stays.
                            if (string.IsNullOrEmpty(sCheckResult))
                            {
                                cProp.Value.Value = sValue;
                            }
                            else
                            {
                                _itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_WARNING, null, sCheckResult + " " + itfNewObject.Text, "", "", "");
                            }
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Searches every project element for those listing the type as a supported submodule; only
        /// a single match is returned, e.g. two elements both accepting the type give null, which
        /// stops LoadTable.
        /// </summary>
        private static IBaseElement GetPossibleParent(Type type)
        {
            List<IBaseElement> lPosParentList = _cProject.Where(x => x.SupportedSubmodules.Exists(y => y.Type == type)).ToList();
            if (lPosParentList.Count == 1)
            {
                return lPosParentList[0];
            }

            return null;
        }
    }
}
