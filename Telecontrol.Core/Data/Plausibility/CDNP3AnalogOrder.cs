/*
 * Checks and restores the order of DNP3 data objects in a project. CheckProjectIfOrderNecessary
 * first regroups the link layer's subnodes through LinkOrder. It then reports whether analog
 * inputs, analog outputs and counters already appear with non-decreasing type values. OrderProject
 * rebuilds each of those three element lists grouped by type and renumbers their indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3;
using TelecontrolCore.Data.Protocol.DNP3.DataObject;

namespace TelecontrolCore.Data.Plausibility
{
    public static class CDNP3AnalogOrder
    {
        /// <summary>
        /// Returns true when every list is non-decreasing and false at the first drop; for example
        /// analog input types 1, 2, 2, 3 pass, while 2, 1 fails.
        /// </summary>
        public static bool CheckProjectIfOrderNecessary(CProject cProject)
        {
            LinkOrder(cProject);

            // Analog Input
            int iSollType = 1;
            var cAnalogInputList = cProject.GetElements<CAnalogInput>(typeof(CAnalogInput));
            // Analog lists are only checked with two or more elements, and the running minimum
            // starts at 1, so a first element of type 0 fails. Counters start at 0 and are checked
            // even when there is only one.
            if (cAnalogInputList.Count > 1)
            {
                foreach (var cAnalogInput in cAnalogInputList)
                {
                    if (cAnalogInput.GetPropertyValueByName<short>("AnalogInput_AIType") >= iSollType)
                        iSollType = cAnalogInput.GetPropertyValueByName<short>("AnalogInput_AIType");
                    else
                        return false;
                }
            }

            // Analog Output
            iSollType = 1;
            var cAnalogOutputList = cProject.GetElements<CAnalogOutput>(typeof(CAnalogOutput));
            if (cAnalogOutputList.Count > 1)
            {
                foreach (var cAnalogOutput in cAnalogOutputList)
                {
                    if (cAnalogOutput.GetPropertyValueByName<short>("AnalogOutput_AOType") >= iSollType)
                        iSollType = cAnalogOutput.GetPropertyValueByName<short>("AnalogOutput_AOType");
                    else
                        return false;
                }
            }

            // Counter
            iSollType = 0;
            var cCounterList = cProject.GetElements<CCounter>(typeof(CCounter));
            foreach (var cCounter in cCounterList)
            {
                if (cCounter.GetPropertyValueByName<short>("Counter_CntType") >= iSollType)
                    iSollType = cCounter.GetPropertyValueByName<short>("Counter_CntType");
                else
                    return false;
            }

            // Everything is ordered
            return true;
        }

        public static void OrderProject(CProject cProject)
        {
            Order<CAnalogInput>("AnalogInput_AIType", cProject);
            Order<CAnalogOutput>("AnalogOutput_AOType", cProject);
            Order<CCounter>("Counter_CntType", cProject);
        }

        /// <summary>
        /// Rebuilds the project's T elements grouped by type 0, 1, 2, 3, keeping the old relative
        /// order within each group. Elements whose type string matches none of these are removed
        /// and not added back.
        /// </summary>
        private static void Order<T>(string sVarTypeName, CProject cProject)
            where T : IBaseElement
        {
            int[] iIndexList = new int[] { 0, 1, 2, 3 };

            var lAnalog = cProject.GetElements<T>(typeof(T));
            if (lAnalog.Count > 0)
            {
                // All T elements are taken out first, so re-adding them group by group leaves them
                // in that order in the project.
                cProject.RemoveAll<T>(x => x.GetType() == typeof(T));

                for (int i = 0; i < iIndexList.Length; i++)
                {
                    var lAnalogSorted = lAnalog.FindAll(x => x.GetPropertyValueByName<string>(sVarTypeName) == iIndexList[i].ToString());
                    foreach (var item in lAnalogSorted)
                    {
                        cProject.Add(item.IDParent, item);
                    }
                }

                // The list is read again and each element gets a new index from 0 upwards by
                // position. For example elements of types 2, 0, 1, 0 come back as 0, 0, 1, 2 with
                // indices 0 to 3.
                var lAnalogReUpdate = cProject.GetElements<T>(typeof(T));
                int id = 0;
                foreach (var item in lAnalogReUpdate)
                {
                    ((IDataObject)item).UpdateIndex(id++);
                }
            }
        }

        /// <summary>
        /// Sorts the link layer's subnodes by the full name of their type, so nodes of one class
        /// sit together. The project only changes when the sorted order differs from the current
        /// one; then every subnode is removed and re-added under the link layer's ID in sorted
        /// order.
        /// </summary>
        public static void LinkOrder(CProject cProject)
        {
            var cDNP3Link = cProject.GetElement(typeof(CLinkLayer));
            if (cDNP3Link != null)
            {
                List<IBaseElement> lOldList = new List<IBaseElement>();
                foreach (var item in cDNP3Link.Subnodes)
                {
                    lOldList.Add(item);
                }
                // The copy is sorted only for comparison; lOldList keeps the current order until
                // SequenceEqual finds a difference.
                List<IBaseElement> lNewList = new List<IBaseElement>(lOldList);
                lNewList.Sort(delegate(IBaseElement a, IBaseElement b)
                {
                    return a.GetType().FullName.CompareTo(b.GetType().FullName);
                });
                if (lOldList.Count > 0)
                {
                    if (!lOldList.SequenceEqual(lNewList))
                    {
                        foreach (var item in lOldList)
                        {
                            cProject.Remove(item);
                        }
                        lOldList.Sort(delegate(IBaseElement a, IBaseElement b)
                        {
                            return a.GetType().FullName.CompareTo(b.GetType().FullName);
                        });
                        foreach (var item in lOldList)
                        {
                            cProject.Add(cDNP3Link.ID, item);
                        }
                    }
                }
            }
        }
    }
}
