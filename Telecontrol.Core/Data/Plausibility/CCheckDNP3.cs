/*
 * Validates the DNP3 part of a project. Check stores the project and mapping in static fields,
 * then runs four checks in a fixed order: a connector check on the link layer, a datapoint check
 * on the application layer, and data type checks of every analog input and output against the
 * mapping signal it references. Each failing check logs a localized error on the offending element
 * and clears the caller's flag. Nothing here ever sets the flag back to true, so the caller starts
 * it true and any single failure keeps it false. The private checks read only the static fields,
 * so they depend on Check having set them first.
 */
using System;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Mapping;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3;
using TelecontrolCore.Data.Protocol.DNP3.DataObject;
using TelecontrolCore.Data.Status;

namespace TelecontrolCore.Data.Plausibility
{
    internal class CCheckDNP3
    {
        /// <summary>
        /// Set by each Check call and read by every private check and by GetMappingItem. Each call
        /// replaces the previous project's values.
        /// </summary>
        private static CProject _cProject;
        private static CMapping _cMappingList;

        /// <summary>
        /// Runs all checks without stopping at the first failure, so a project with several
        /// problems gets one status message per problem in a single pass.
        /// </summary>
        public static void Check(CProject cProject, CMapping cMappingList, ref bool xValid)
        {
            _cProject = cProject;
            _cMappingList = cMappingList;

            Check_ConnectorCount(ref xValid);
            Check_ObjectCount(ref xValid);
            Check_AI(ref xValid);
            Check_AO(ref xValid);
        }

        /// <summary>Check if project has a DNP3-Connector</summary>
        private static void Check_ConnectorCount(ref bool xValid)
        {
            /// check if a connector exists
            IBaseElement element = _cProject.GetElement(typeof(CLinkLayer));

            // A project without a link layer element is not reported here. Only an existing link
            // layer with no child connectors counts as an error.
            if (element != null && element.Subnodes.Count == 0)
            {
                xValid = false;
                CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, element, CLanguageModel.GetText("msgPCheck_Connector"));
            }
        }

        /// <summary>Check if project has datapoints</summary>
        private static void Check_ObjectCount(ref bool xValid)
        {
            /// check if datapoints exist
            IBaseElement cApplicationLay = _cProject.GetElement(typeof(CApplLayer));
            if (cApplicationLay != null)
            {
                // Passes only if at least one subnode returned for the application layer
                // implements IDataObject. An application layer that does not exist is not checked.
                if (!_cProject.GetAllSubnodes(cApplicationLay).Exists(x => x is IDataObject))
                {
                    xValid = false;
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, cApplicationLay, CLanguageModel.GetText("msgPCheck_Objects"));
                }
            }
        }

        /// <summary>Check datatypes of Analog Inputs</summary>
        private static void Check_AI(ref bool xValid)
        {
            /// check datatype (CheckRadio, see CheckBox of DNP3-AI)
            ///          Radiook    => All Datatyps of the connected Mapping-Signal must be the choosen one except of "none" ( is by default the radiobuttons ok)
            /// Else     Radiook    => This Datatype of mapping must be the choosen one except none.
            foreach (CAnalogInput element in _cProject.GetElements<CAnalogInput>(typeof(CAnalogInput)))
            {
                #region Get Mapping-Signal
                // xError is set only inside a branch that has already found a non-null signal, so
                // cSignal.Name is never read from null when the error is logged.
                bool xError = false;
                CSignal cSignal=null;
                // The AIType value selects which property holds the signal reference and which
                // data type is required: "1" needs DINT, "2" needs INT and "3" needs REAL. Any
                // other value skips the check for this input. Example: AIType "2" with a signal
                // whose DataTypePreProcess is DINT sets xError.
                if (element.GetPropertyValueByName<string>("AnalogInput_AIType") == "1")
                {//32Bit used
                    cSignal = GetMappingItem(element.GetPropertyValueByName<string>("AnalogInput_AI32Bit"));
                    // A reference that resolves to no signal is accepted, and so is a signal whose
                    // preprocessing type is None. Only a concrete, different type is an error.
                    if (cSignal != null && cSignal.DataTypePreProcess != ENUM_DataType.None)
                    {
                        if (cSignal.DataTypePreProcess != ENUM_DataType.DINT)
                            xError = true;
                    }
                }
                else if (element.GetPropertyValueByName<string>("AnalogInput_AIType") == "2")
                {//16Bit used
                    cSignal = GetMappingItem(element.GetPropertyValueByName<string>("AnalogInput_AI16Bit"));
                    if (cSignal != null && cSignal.DataTypePreProcess != ENUM_DataType.None)
                    {
                        if (cSignal.DataTypePreProcess != ENUM_DataType.INT)
                            xError = true;
                    }
                }
                else if (element.GetPropertyValueByName<string>("AnalogInput_AIType") == "3")
                {//float used
                    cSignal = GetMappingItem(element.GetPropertyValueByName<string>("AnalogInput_AIReal"));
                    if (cSignal != null && cSignal.DataTypePreProcess != ENUM_DataType.None)
                    {
                        if (cSignal.DataTypePreProcess != ENUM_DataType.REAL)
                            xError = true;
                    }
                }
                if (xError)
                {
                    xValid = false;
                    // One message per element, naming both the signal and the element text.
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, element, CLanguageModel.GetText("msgPCheck_AnalogueDatatype"), cSignal.Name, element.Text);
                }
                #endregion
            }
        }

        /// <summary>Check datatypes of Analog Outputs</summary>
        private static void Check_AO(ref bool xValid)
        {
            /// check datatype (CheckRadio, see CheckBox of DNP3-AO)
            ///          Radiook    => All Datatyps of the connected Mapping-Signal must be the choosen one except of "none" ( is by default the radiobuttons ok)
            /// Else     Radiook    => This Datatype of mapping must be the choosen one except none.
            foreach (CAnalogOutput element in _cProject.GetElements<CAnalogOutput>(typeof(CAnalogOutput)))
            {
                #region Get Mapping-Signal
                bool xError = false;
                CSignal cSignal = null;
                // Same scheme as Check_AI, using the AO property names with the same type codes
                // and required types.
                if (element.GetPropertyValueByName<string>("AnalogOutput_AOType") == "1")
                {//32Bit used
                    cSignal = GetMappingItem(element.GetPropertyValueByName<string>("AnalogOutput_AO32Bit"));
                    if (cSignal != null && cSignal.DataTypePreProcess != ENUM_DataType.None)
                    {
                        if (cSignal.DataTypePreProcess != ENUM_DataType.DINT)
                            xError = true;
                    }
                }
                else if (element.GetPropertyValueByName<string>("AnalogOutput_AOType") == "2")
                {//16Bit used
                    cSignal = GetMappingItem(element.GetPropertyValueByName<string>("AnalogOutput_AO16Bit"));
                    if (cSignal != null && cSignal.DataTypePreProcess != ENUM_DataType.None)
                    {
                        if (cSignal.DataTypePreProcess != ENUM_DataType.INT)
                            xError = true;
                    }
                }
                else if (element.GetPropertyValueByName<string>("AnalogOutput_AOType") == "3")
                {//float used
                    cSignal = GetMappingItem(element.GetPropertyValueByName<string>("AnalogOutput_AOReal"));
                    if (cSignal != null && cSignal.DataTypePreProcess != ENUM_DataType.None)
                    {
                        if (cSignal.DataTypePreProcess != ENUM_DataType.REAL)
                            xError = true;
                    }
                }
                if (xError)
                {
                    xValid = false;
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, element, CLanguageModel.GetText("msgPCheck_AnalogueDatatype"), cSignal.Name, element.Text);
                }
                #endregion
            }
        }

        /// <summary>Returns the mapping signal of the given value</summary>
        private static CSignal GetMappingItem(string sValue)
        {
            // An empty or null value returns null, so callers treat an unused reference exactly
            // like a signal that cannot be found.
            CSignal cSignal = null;
            if (!string.IsNullOrEmpty(sValue))        //Check if used
            {
                Guid guidMappingID;
                Guid.TryParse(sValue, out guidMappingID);
                // Find returns the first signal whose PreProcessID equals the parsed Guid, or null
                // when none matches.
                cSignal = _cMappingList.GetSignals().Find(x => x.PreProcessID == guidMappingID);
            }
            return cSignal;
        }

    }
}
