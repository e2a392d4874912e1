/*
 * Builds IEC Structured Text for a telecontrol application and writes it into a CODESYS
 * application through CAutomationPlatform. GenerateCode first gathers the properties of every
 * element in the current project list. Those properties later decide whether a mapped signal
 * counts as connected. With more than one element, it replaces a cyclic task, a program POU and a
 * GVL by name, then adds the library. With one element or none, it removes those three objects
 * instead. The program body copies locals and I/O addresses into the process-image arrays, then
 * calls the manager block, then copies the outputs back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Objects;
using TelecontrolCore;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolPlugIn.CODESYS
{
    class CCode
    {
        /// <summary>
        /// GenerateCode appends to this list before any code is built. Every connection check
        /// compares a property's Value.Value with a signal's ID or PreProcessID, both as text.
        /// </summary>
        List<CProperty> _lListOfAllProjectProperties = new List<CProperty>();

        public CCode()
        {
                
        }

        /// <summary>
        /// Generates the code.
        /// </summary>
        /// <param name="cComponentManager">The c component manager.</param>
        /// <param name="guidApplication">The unique identifier application.</param>
        public void GenerateCode(ComponentManager cComponentManager, Guid guidApplication)
        {
            // This loop runs outside the try block, so an exception here goes to the caller and
            // not to the status list.
            foreach (IBaseElement baseElement in CDataManager.ProjectList.Current)
            {
                this._lListOfAllProjectProperties.AddRange(baseElement.Properties);
            }

            try
            {
                var cAutomationPlatform = new CAutomationPlatform(cComponentManager, guidApplication);

                // The objects are created only when the list holds at least two elements. For
                // example, a single-element project takes the else branch and removes them.
                if (CDataManager.ProjectList.Current.Count() > 1)
                {
                    // The POU name must equal the program created on the next line. Priority and
                    // interval are passed as text, and Create_Task makes the task cyclic.
                    cAutomationPlatform.Create_Task("TelecontrolTask", "prgOblerioAppRTU", "15", "t#20ms");

                    // The body is built before Create_POU runs. GetApplicationName is therefore
                    // read from the application as it is at this point.
                    cAutomationPlatform.Create_POU("prgOblerioAppRTU", Code_OblerioAppRTU(cAutomationPlatform));
                    // This name must match the "GVOblerioAppRTU." prefix that the input and output
                    // code puts before GVL variables.
                    cAutomationPlatform.Create_GVL("GVOblerioAppRTU", Code_GVL());

                    cAutomationPlatform.AddLib("OblerioAppRTU");

                }
                else
                {
                    // Each object is looked up by name and type. Any one that is not found is
                    // skipped.
                    cAutomationPlatform.Remove_All("prgOblerioAppRTU", "TelecontrolTask", "GVOblerioAppRTU");
                }
            }
            catch (Exception e)
            {
                // A failed step is reported in the status list; objects made before it stay.
                CDataManager.StatusLogging.AddStatus(TelecontrolCore.Data.Status.ENUM_MSG_TYPE.ENUM_MSG_ERROR, this, e.Message);
            }
        }

        /// <summary>
        /// Order matters in the generated body: input copies come first, then the manager call,
        /// then the output copies. The manager therefore sees current inputs, and its results are
        /// written out in the same cycle.
        /// </summary>
        private string Code_OblerioAppRTU(CAutomationPlatform cAutomationPlatform)
        {
            string stCode = string.Empty;

            //exrens variablen inputs
            stCode += CreateCodeFor_Inputs();

            stCode += "\n";

            // This is either "COM1" or "". An empty value drops the I_COM01 argument line
            // entirely.
            string sComPort = this.Get_ComPort();
            // The application name is emitted as a single-quoted ST string literal. The eState and
            // sLicenseInfo outputs are left unbound, and so is I_COM01 without a serial port.
            stCode +=
                $"OblerioAppRTU.TCBase_GV.gfbTCntManager(sApplication:= '{cAutomationPlatform.GetApplicationName()}', \n" +
                (sComPort == "" ? "" : $"\t\t\t\t\t\t\t\t\tI_COM01 := {sComPort}, \n") +
                $"\t\t\t\t\t\t\t\t\teState => , \n" +
                $"\t\t\t\t\t\t\t\t\tsLicenseInfo => );\n\n";

            //extrens variablen outputs
            stCode += CreateCodeFor_Outputs();

            return stCode;
        }

        private string Code_GVL()
        {
            string stCode = string.Empty;

            // qualified_only forces access as GVOblerioAppRTU.<name>, which is why the input and
            // output code prefixes GVL variables.
            stCode = "{attribute 'qualified_only'}\n" +
                     "VAR_GLOBAL\n";

            // Only locals flagged as GVL variables are declared here, and the type comes from the
            // enum name. For example, Variable "xRun" with BOOL yields "\txRun : BOOL;".
            foreach (var cVariabele in CDataManager.MappingList.Current.GetLocals())
            {
                if (cVariabele.IsGVLVariable)
                {
                    stCode += $"\t{cVariabele.Variable} : {cVariabele.DataType.ToString()};\n";
                }
            }

            stCode += "END_VAR";

            return stCode;
        }

        /// <summary>
        /// Gets the com port.
        /// </summary>
        /// <returns>System.String.</returns>
        private string Get_ComPort()
        {
            // Any project element that has a property named "ComPort" gives the fixed "COM1",
            // whatever that property's value is.
            if (CDataManager.ProjectList.Current.Where(x => x.Properties.Exists(y => y.Name == "ComPort")).ToList().Count > 0)
            {
                return "COM1";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Gets the prefix.
        /// </summary>
        /// <param name="eDataType">Type of the e data.</param>
        /// <returns>System.String.</returns>
        string Get_Prefix(ENUM_DataType eDataType)
        {
            // The prefix picks the member of an aLoc entry. For example, REAL gives "rVal" and
            // DINT gives "diVal". A type not listed here gives "", so the member becomes plain
            // "Val".
            switch (eDataType)
            {
                case ENUM_DataType.INT:
                    return "i";
                case ENUM_DataType.DINT:
                    return "di";
                case ENUM_DataType.REAL:
                    return "r";
                case ENUM_DataType.BYTE:
                    return "by";
                case ENUM_DataType.WORD:
                    return "w";
                case ENUM_DataType.DWORD:
                    return "dw";
                case ENUM_DataType.SINT:
                    return "si";
                case ENUM_DataType.BOOL:
                    return "x";
                default:
                    break;
            }

            return string.Empty;
        }



        /// <summary>
        /// Creates the code for inputs.
        /// </summary>
        /// <returns>System.String.</returns>
        private string CreateCodeFor_Inputs()
        {
            string stCode = string.Empty;

            // This and CreateCodeFor_Outputs walk the same GetLocals list. A local's aLoc index is
            // its list position plus one in both, so the first local is aLoc[1].
            List<CSignal> llist_Localvariables = CDataManager.MappingList.Current.GetLocals();

            for (int i = 0; i < llist_Localvariables.Count; i++)
            {
                string stGVLArgument = (llist_Localvariables[i].IsGVLVariable) ? "GVOblerioAppRTU." : "";

                // A local that is not linked to outputs is copied into aLoc. For example, a GVL
                // INT "iLevel" at position 1 gives "TCBase_GV.gfbProcessIO.aLoc[2].iVal :=
                // GVOblerioAppRTU.iLevel;".
                if (llist_Localvariables[i].LinkedObject.IsLinkedToOutputs == false)
                {
                    stCode += $"TCBase_GV.gfbProcessIO.aLoc[{(i + 1).ToString()}].{Get_Prefix(llist_Localvariables[i].DataType)}Val := {stGVLArgument}{llist_Localvariables[i].Variable};\n";
                }
            }


            //di signals inputs
            foreach (CSignal cSignal in CDataManager.MappingList.Current.GetSignals())
            {
                // A signal that no collected property refers to produces no code, whatever its
                // direction or type.
                bool bIsConnected = this._lListOfAllProjectProperties.Exists(x => (x.Value.Value == cSignal.ID.ToString() || x.Value.Value == cSignal.PreProcessID.ToString()));

                if (cSignal.DataTypeDir == ENUM_DataTypeDir.I && cSignal.SignalType != ENUM_SignalType.Local && bIsConnected)
                {
                    if (cSignal.DataType == ENUM_DataType.BOOL)
                    {
                        // The bit index is 8 times the byte plus the bit. For example, "%IX2.3"
                        // becomes "2+3", giving aIx[8*2+3], which is element 19. The right-hand
                        // side keeps the address as written.
                        stCode += "TCBase_GV.gfbProcessIO.aIx[8*" + cSignal.Address.ToLower().Replace("%ix", "").Replace(".", "+") + "].xVal := " + cSignal.Address + ";\n";
                    }
                    else if (cSignal.DataType == ENUM_DataType.WORD || cSignal.DataType == ENUM_DataType.INT)
                    {
                        // "%IW4" gives aIw[4]. Only the index part is lowercased, so mixed-case
                        // addresses still match.
                        stCode += "TCBase_GV.gfbProcessIO.aIw[" + cSignal.Address.ToLower().Replace("%iw", "") + "] := " + cSignal.Address + ";\n";
                    }
                    else if (cSignal.DataType == ENUM_DataType.DWORD || cSignal.DataType == ENUM_DataType.DINT)
                    {
                        stCode += "TCBase_GV.gfbProcessIO.aId[" + cSignal.Address.ToLower().Replace("%id", "") + "] := " + cSignal.Address + ";\n";
                    }
                }
            }


            //di signals outputs
            foreach (CSignal cSignal in CDataManager.MappingList.Current.GetSignals())
            {
                bool bIsConnected = this._lListOfAllProjectProperties.Exists(x => (x.Value.Value == cSignal.ID.ToString() || x.Value.Value == cSignal.PreProcessID.ToString()));

                // Output signals are also copied into the aQ arrays here, before the manager call.
                // CreateCodeFor_Outputs writes the arrays back to the same addresses afterwards.
                if (cSignal.DataTypeDir == ENUM_DataTypeDir.O && cSignal.SignalType != ENUM_SignalType.Local && bIsConnected)
                {
                    if (cSignal.DataType == ENUM_DataType.BOOL)
                    {
                        // For example, "%QX0.7" reads into aQx[8*0+7].
                        stCode += "TCBase_GV.gfbProcessIO.aQx[8*" + cSignal.Address.ToLower().Replace("%qx", "").Replace(".", "+") + "].xVal := " + cSignal.Address + ";\n";
                    }
                    else if (cSignal.DataType == ENUM_DataType.WORD || cSignal.DataType == ENUM_DataType.INT)
                    {
                        stCode += "TCBase_GV.gfbProcessIO.aQw[" + cSignal.Address.ToLower().Replace("%qw", "") + "] := " + cSignal.Address + ";\n";
                    }
                    else if (cSignal.DataType == ENUM_DataType.DWORD || cSignal.DataType == ENUM_DataType.DINT)
                    {
                        stCode += "TCBase_GV.gfbProcessIO.aQd[" + cSignal.Address.ToLower().Replace("%qd", "") + "] := " + cSignal.Address + ";\n";
                    }
                }
            }

            return stCode;
        }

        /// <summary>
        /// Creates the code for outputs.
        /// </summary>
        /// <returns>System.String.</returns>
        private string CreateCodeFor_Outputs()
        {
            string stCode = string.Empty;

            List<CSignal> llist_Localvariables = CDataManager.MappingList.Current.GetLocals();
            for (int i = 0; i < llist_Localvariables.Count; i++)
            {
                string stGVL = (llist_Localvariables[i].IsGVLVariable) ? "GVOblerioAppRTU." : "";

                //exrens
                if (llist_Localvariables[i].LinkedObject.IsLinkedToOutputs == true)
                {                    
                    // This is the reverse of the input copy, for locals linked to outputs. For
                    // example, a non-GVL BOOL "xAlarm" at position 0 gives "xAlarm :=
                    // TCBase_GV.gfbProcessIO.aLoc[1].xVal;".
                    stCode += $"{stGVL}{llist_Localvariables[i].Variable} := TCBase_GV.gfbProcessIO.aLoc[{(i + 1).ToString()}].{Get_Prefix(llist_Localvariables[i].DataType)}Val;\n";
                }
            }

            //di signals
            foreach (CSignal cSignal in CDataManager.MappingList.Current.GetSignals())
            {
                bool bIsConnected = this._lListOfAllProjectProperties.Exists(x => (x.Value.Value == cSignal.ID.ToString() || x.Value.Value == cSignal.PreProcessID.ToString()));

                // Signal types other than BOOL, WORD, INT, DWORD or DINT fall through all three
                // branches and produce no line.
                if (cSignal.DataTypeDir == ENUM_DataTypeDir.O && cSignal.SignalType != ENUM_SignalType.Local && bIsConnected)
                {
                    if (cSignal.DataType == ENUM_DataType.BOOL)
                    {
                        // For example, "%QX1.0" gives "%QX1.0 :=
                        // TCBase_GV.gfbProcessIO.aQx[8*1+0].xVal;".
                        stCode += cSignal.Address + " := TCBase_GV.gfbProcessIO.aQx[8*" + cSignal.Address.ToLower().Replace("%qx", "").Replace(".", "+") + "].xVal;\n";
                    }
                    else if (cSignal.DataType == ENUM_DataType.WORD || cSignal.DataType == ENUM_DataType.INT)
                    {
                        stCode += cSignal.Address + " := TCBase_GV.gfbProcessIO.aQw[" + cSignal.Address.ToLower().Replace("%qw", "") + "];\n";
                    }
                    else if (cSignal.DataType == ENUM_DataType.DWORD || cSignal.DataType == ENUM_DataType.DINT)
                    {
                        stCode += cSignal.Address + " := TCBase_GV.gfbProcessIO.aQd[" + cSignal.Address.ToLower().Replace("%qd", "") + "];\n";
                    }
                }
            }

            return stCode;
        }
    }
}
