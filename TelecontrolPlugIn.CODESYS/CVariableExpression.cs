using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Object;

namespace TelecontrolPlugIn.CODESYS
{
    /// <summary>
    /// Checks one variable path against the active application of the primary project and reports 1
    /// ok, 0 unknown, 2 wrong type or 3 wrong direction.
    /// </summary>
    class CVariableExpression
    {
        private ComponentManager _CODEYS_ComponentManager;
        private int _iProjectHandle;
        private Guid _applicationGuid;

        public CVariableExpression(ComponentManager cComponentManager, Guid guidApplication)
        {
            _CODEYS_ComponentManager = cComponentManager;
            _applicationGuid = guidApplication;

            // Get the current project handle
            _iProjectHandle = _3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
        }

        /// <summary>
        /// (int) CheckVariable(string sVarName, string sDirection, string sType)
        /// </summary>
        /// <param name="sVarName">Full path of the variable</param> 
        /// <param name="sDirection">Variable direction</param> 
        /// <param name="sType">Variable type</param>
        /// <returns>( 1 : Var is ok | 0 : unknown | 2 : wrong type | 3 : wrong direction )</returns>
        public int CheckVariable(string sVarName, string sDirection, string sType)
        {
            // Any exception, including from the parent walk, is reported as 0, the same as an
            // unknown variable.
            try
            {
                // get IIdentifierInfo out of the full variable path (bv. MAIN.Input)
                IIdentifierInfo[] IiiIdentifierInfo = _3S.CoDeSys.Core.SystemInstances.LanguageModelMgr.GetPrecompileContext(_3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication)
                    .GetIdentifierInfo(_3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication, sVarName);

                if (IiiIdentifierInfo != null && IiiIdentifierInfo.Length > 0)
                {
                    // An entry without a Variable falls through to the final return of 0.
                    if (IiiIdentifierInfo?[0].Variable != null)
                    {
                        // Only the type class name is compared, ignoring case, so the expected
                        // type must be given as that class name.
                        if (IiiIdentifierInfo[0].Type.Class.ToString().Equals(sType, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // A constant input variable is accepted whatever direction was
                            // requested.
                            if (IiiIdentifierInfo[0].Flags.HasFlag(IdentifierInfoFlag.Const) && IiiIdentifierInfo[0].Flags.HasFlag(IdentifierInfoFlag.InputVar))
                            {
                                return 1;
                            }
                            else if (sDirection == "I" || sDirection == "IO")
                            {
                                if (IiiIdentifierInfo[0].Flags.HasFlag(IdentifierInfoFlag.InputVar))
                                {
                                    return 1;
                                }
                            }
                            else if (sDirection == "O")
                            {

                                // If the variable is an input of POU, it is valid
                                if (CheckParentSignatureIsAnInput(sVarName))
                                {
                                    return 1;
                                }
                                // Else, it is an output of POU and not valid
                                return 3;
                            }
                            return 3;
                        }
                        else // Good variable but wrong type
                        {
                            return 2;
                        }
                    }
                }
                else
                {
                    //Everything is nok = ( Variable doesn't exist )
                    return 0;
                }
            }
            catch (Exception)
            {
                // error handling
                // UnknownVariableType
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// (bool) CheckParentSignatureIsAnInput(string sVarName)
        /// Check if the current variable try needs to check if this is am Input variable or FB/Program/Function calling it.
        /// </summary>
        /// <param name="sVarName">Name of the variable</param>
        private bool CheckParentSignatureIsAnInput(string sVarName) 
        {
            // Walks up the path one segment per call, e.g. "MAIN.fb.x", then "MAIN.fb", then
            // "MAIN". Each level's first entry is read without a length check, so a level that
            // does not resolve throws.
            IIdentifierInfo[] IiiIdentifierInfo = _3S.CoDeSys.Core.SystemInstances.LanguageModelMgr.GetPrecompileContext(_3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication)
                                                    .GetIdentifierInfo(_3S.CoDeSys.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication, sVarName);

            // Get how many point ( . ) in path
            if (sVarName.Count(x => x == '.') >= 1)
            {
                // If the father is a FunctionBLock or Function, var needs to be as Input to be processed
                if (IiiIdentifierInfo[0].Signature.POUType == Operator.FunctionBlock || IiiIdentifierInfo[0].Signature.POUType == Operator.Function )
                {
                    // Depending if it is an Input or not
                    if (!IiiIdentifierInfo[0].Flags.HasFlag(IdentifierInfoFlag.InputParameter))
                    {
                        // Under a function block or function, the level must be an input
                        // parameter, or the whole check fails.
                        return false;
                    }
                }
                // Otherwise continue to verify the father var if it is an input of his father
                return CheckParentSignatureIsAnInput(sVarName.Remove(sVarName.LastIndexOf(".")));
            }
            // If there is no more points, this is a variable from the program and not defined as an INPUT 
            return true;
        }
    }
}
