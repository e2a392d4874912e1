/*
 * Runs plausibility checks over a project and its signal mapping, logging each problem as an error
 * status and returning whether all checks passed. Check stores the project and mapping in static
 * fields that the private checks read, so these fields must be set before any of those checks run.
 * The private checks only ever set the shared valid flag to false. After them, the DNP3 and IEC
 * 60870 checks receive the same flag.
 */
using System.Collections.Generic;
using System.Linq;
using TelecontrolCore.Data.Mapping;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3;
using TelecontrolCore.Data.Protocol.IEC60870;
using TelecontrolCore.Data.Status;
using TelecontrolCore.Data.Language;

namespace TelecontrolCore.Data.Plausibility
{
    public static class CPlausibilityCheck
    {
        /// <summary>
        /// Shared between Check and the private checks, and overwritten on each Check call.
        /// </summary>
        private static CProject _cProject;
        private static CMapping _cMappingList;
        public static bool Check(CProject cProject, CMapping cMappingList)
        {
            _cProject = cProject;
            _cMappingList = cMappingList;

            bool bValid = true;
            Check_PropertyError(ref bValid);
            Check_MultipleAssignment_Output(ref bValid);

            Check_COM_Port(ref bValid);

            CCheckDNP3.Check(cProject, cMappingList, ref bValid);
            CCheckIEC60870.Check(cProject, cMappingList, ref bValid);
           
            return bValid;
        }

        private static void Check_PropertyError(ref bool xValid)
        {


            foreach (var item in _cProject)
            {
                // Once false, the flag stays false. Each element with an error logs one status for
                // every property whose error text is non-empty.
                xValid = xValid && !item.HaveError;
                if (item.HaveError)
                {
                    foreach (var propertyItem in item.Properties.FindAll(x => !string.IsNullOrEmpty(x.Value.Error)))
                    {
                        CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, item, propertyItem.Value.Error);
                    }
                }
            }
        }

        private static void Check_MultipleAssignment_Output(ref bool xValid)
        {
            List<CProperty> lProperties = new List<CProperty>();

            foreach (var item in _cProject) // get all properties from all devices
            {
                lProperties.AddRange(item.Properties);
            }
            // Disabled, invisible or unsaved properties do not count as assignments.
            lProperties.RemoveAll(x => x.VisualBehavior.IsDisable || x.VisualBehavior.IsInvisible || !x.Value.Save);

            // For each output signal, at most one of three cases is reported: the signal ID used
            // by more than one output property, else its pre-process ID used more than once, else
            // both IDs used at least once each. For example, two output properties holding the
            // signal ID give msgPCheck_MultipleOutput.
            foreach (var sign in _cMappingList.GetSignals().FindAll(x => x.DataTypeDir == ENUM_DataTypeDir.O)) // get all signale with typedir O
            {
                if (lProperties.Count(x => (x.Value.Value == sign.ID.ToString()) && x.Value.TypeDir == "O" ) > 1) // if signale id found multiple times
                {
                    CProperty cProperty = lProperties.FirstOrDefault(x => x.Value.Value == sign.ID.ToString());
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, cProperty.IOwner, CLanguageModel.GetText("msgPCheck_MultipleOutput", sign.ToString()));
                    xValid = false;
                }
                else if (lProperties.Count(x => (x.Value.Value == sign.PreProcessID.ToString()) && x.Value.TypeDir == "O") > 1) // if pre pro variable found multiple times
                {
                    CProperty cProperty = lProperties.FirstOrDefault(x => x.Value.Value == sign.PreProcessID.ToString());
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, cProperty.IOwner, CLanguageModel.GetText("msgPCheck_MultipleOutput", sign.PreProcessVariable));
                    xValid = false;
                }
                else if (lProperties.Count(x => (x.Value.Value == sign.ID.ToString()) && x.Value.TypeDir == "O") >= 1 && lProperties.Count(x => (x.Value.Value == sign.PreProcessID.ToString()) && x.Value.TypeDir == "O") >= 1) // if signale id found as well as pre pro variable
                {
                    CProperty cProperty = lProperties.FirstOrDefault(x => x.Value.Value == sign.PreProcessID.ToString());
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, cProperty.IOwner, CLanguageModel.GetText("msgPCheck_MultipleOutput2", sign.ToString(), sign.PreProcessVariable));
                    xValid = false;
                }
            }
        }

        private static void Check_COM_Port(ref bool xValid)
        {
            // Holds elements already reported as part of a duplicate pair. With A and B on the
            // same port, only A logs an error and B is skipped.
            List<IBaseElement> lTreated = new List<IBaseElement>();

            var COMPorts = _cProject.Where(x => x.Properties.Exists(y => y.Name == "ComPort")).ToList();

            foreach (var itfCOM in COMPorts)
            {
                string sCOMPort = itfCOM.Properties.Find(x => x.Name == "ComPort").Value.Value;
                // A port counts as duplicated when any other element has the same ComPort value.
                if (!lTreated.Contains(itfCOM) && COMPorts.Exists(x => x != itfCOM && x.Properties.Find(y => y.Name == "ComPort").Value.Value == sCOMPort))
                {
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, itfCOM, CLanguageModel.GetText("msgPCheck_ComPort", sCOMPort));
                    xValid = false;
                    lTreated.Add(itfCOM);
                    // The partner added is the first other element with the same port value.
                    lTreated.Add(COMPorts.Find(x => x != itfCOM && x.Properties.Find(y => y.Name == "ComPort").Value.Value == sCOMPort));
                }
            }
        }
    }
}
