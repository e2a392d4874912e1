/*
 * Checks IEC 60870 ASDUs for duplicate addresses. Check stores the project and mapping in static
 * fields and walks every ASDU, first checking its information objects for repeated object
 * addresses and then comparing the ASDU's own address with the other ASDUs. Every duplicate found
 * logs a localized error on the ASDU and clears the caller's flag, which is never set back to
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Mapping;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Status;
using TelecontrolCore.Data.Protocol.IEC60870;
using TelecontrolCore.Data.Protocol.IEC60870.DataObject;
using TelecontrolCore.Data.Protocol.Basic;

namespace TelecontrolCore.Data.Plausibility
{
    internal class CCheckIEC60870
    {
        private static CProject _cProject;
        private static CMapping _cMappingList;

        public static void Check(CProject cProject, CMapping cMappingList, ref bool xValid)
        {
            _cProject = cProject;
            _cMappingList = cMappingList;
            Check_ASDUAddr(ref xValid);
        }

        /// <summary>Checks the ASDUs for address duplicates</summary>
        private static void Check_ASDUAddr(ref bool xValid)
        {
            List<CASDULayer> lstElements = _cProject.GetElements<CASDULayer>(typeof(CASDULayer));

            // Dont use twice
            List<CASDULayer> lstUsed = new List<CASDULayer>();
            if (lstElements.Count > 0)
            {
                foreach (CASDULayer cASDU in lstElements)
                {
                    Check_ObjectAddr(cASDU, ref xValid);

                    // Compares the other ASDU's "ASDUAdr_2Byte" property with this ASDU's
                    // ASDUAddress. Find returns the first such ASDU in list order.
                    CASDULayer duplicateASDU = lstElements.Find(x => x != cASDU && x.GetPropertyValueByName<int>("ASDUAdr_2Byte") == cASDU.ASDUAddress);

                    // lstUsed holds the ASDUs already reported, so a pair sharing an address is
                    // logged once. Example: A and B share address 5. At A, the match B is not in
                    // lstUsed, so A is reported and added. At B, Find returns A, which is in
                    // lstUsed, so nothing is logged.
                    if (duplicateASDU != null && !lstUsed.Contains(duplicateASDU))
                    {
                        lstUsed.Add(cASDU);
                        xValid = false;
                        CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, cASDU, CLanguageModel.GetText("msgPCheck_IEC60870_ASDU", cASDU.ASDUAddress.ToString()));

                    }
                }
            }
        }

        /// <summary>Checks the objects within the ASDU for adress duplicates</summary>
        private static void Check_ObjectAddr(CASDULayer cASDU, ref bool xValid)
        {            
            List<IInfoObjectServer> lstUsed = new List<IInfoObjectServer>();

            // Cast throws if a subnode does not implement IInfoObjectServer.
            foreach (IInfoObjectServer itfElement in cASDU.Subnodes.Cast<IInfoObjectServer>().ToList())
            {
                // Objects count as duplicates only with the same ObjectAddr and the same runtime
                // type, so two different object types may share an address.
                IInfoObjectServer duplicateSubnode = cASDU.Subnodes.Cast<IInfoObjectServer>().ToList().Find(x => x != itfElement && x.ObjectAddr == itfElement.ObjectAddr && x.GetType() == itfElement.GetType());

                // Same single-report scheme as for ASDUs. The message names the object's address
                // and text but is attached to the ASDU.
                if (duplicateSubnode != null && !lstUsed.Contains(duplicateSubnode))
                {
                    lstUsed.Add(itfElement);
                    xValid = false;
                    CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, cASDU, CLanguageModel.GetText("msgPCheck_IEC60870_Object", itfElement.ObjectAddr.ToString(), itfElement.Text));
                }
            }
        }

    }
}
