/*
 * Turns a project and a mapping into one in-memory text stream of tag-like lines whose attributes
 * are separated by semicolons, written as key="value". GetCodesysCodeStream first stores both
 * inputs in the static fields. It then writes a header, one block per top-level server element and
 * a PreProcess block for the mapping signals, and closes the root tag. The server and signal
 * helpers read those static fields, so they only work once that assignment has happened. Element
 * blocks are written by recursion over Subnodes, and properties that point into the mapping are
 * written as signal addresses instead of their raw values.
 */
using TelecontrolCore;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Status;
using System;
using System.IO;
using TelecontrolCore.Data.Protocol.DNP3;
using TelecontrolCore.Data.Protocol.IEC60870;
using TelecontrolCore.Data.Protocol.DNP3.DataObject;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Mapping;
using TelecontrolCore.Data.Mapping.Objects;

namespace TelecontrolCore.Data.XML
{
    public class CCodesysCodeProject
    {
        /// <summary>
        /// Goes into the header line after "File-Format", so changing it changes the header of
        /// every generated stream.
        /// </summary>
        public const string C_FILE_VERSION = "001";

        /// <summary>
        /// These fields are set at the start of each GetCodesysCodeStream call and read by Server,
        /// Mapping and the CreateElement helpers.
        /// </summary>
        private static CProject _cProject;
        private static CMapping _cMappingList;

        /// <summary>
        /// The returned MemoryStream is positioned at 0 and still open, and the caller owns it.
        /// </summary>
        public static Stream GetCodesysCodeStream(CProject cProject, CMapping cMappingList, IStatusLogging itfStatus)
        {
            Stream stm = new MemoryStream();
            // The writer is only flushed and never disposed, because disposing it would also close
            // the stream that is returned.
            StreamWriter swWriter = new StreamWriter(stm);

            #region XML start tag
            _cProject = cProject;
            _cMappingList = cMappingList;

            swWriter.WriteLine("<WTC-Cfg;File-Format;" + C_FILE_VERSION + ";Date;"+CDataManager.C_PRG_DATE+ ">"); 
            #endregion

            #region Elements
            // Every direct child of the project's main element goes through Server, which writes
            // nothing for element types it does not handle.
            foreach (IBaseElement itfElement in cProject.GetMainElement().Subnodes)
            {
                Server(swWriter, itfElement);
            }
            #endregion

            #region MappingList

            Mapping(swWriter);
            #endregion


            #region XML end tag
            swWriter.WriteLine("</WTC-Cfg>");
            // StreamWriter buffers its output, so without this Flush the stream could be missing
            // the last lines.
            swWriter.Flush();
            #endregion
            
            // Rewinds the stream so the caller reads from the header instead of from the end.
            stm.Position = 0;
            return stm;
        }

        private static void Server(StreamWriter swWriter, IBaseElement itfElement)
        {

            if (itfElement is CServerDNP3)
            {

                swWriter.WriteLine("<DNP3-Cfg>");
                // The server element itself always gets Ix 1, and its children are numbered from 1
                // inside CreateElement_DNP3.
                CreateElement_DNP3(swWriter, itfElement, 1);
                swWriter.WriteLine("</DNP3-Cfg>");
            }
            else if (itfElement is CServer60870_104E1 || itfElement is CServer60870_104E2 || itfElement is CServer60870_101)
            {
                string sProp = "<IEC60870-Cfg;";
                // Only project-wide properties from the advanced IEC 60870 window that have a
                // CfgTag and are neither disabled nor invisible go into the opening tag.
                var lstProp = _cProject.GetMainElement().Properties.FindAll(x => x.Window == "AdvancedIEC60870Properties" && !string.IsNullOrEmpty(x.CfgTag) && !x.VisualBehavior.IsDisable && !x.VisualBehavior.IsInvisible);
                foreach (CProperty prp in lstProp)
                {
                    if (prp.Name == "IEC60870_EventBuffer")
                    {
                        // The stored number is multiplied by 1024, so a value of "4" is written as
                        // "4096". A non-numeric value makes Convert.ToInt32 throw.
                        sProp += prp.CfgTag + "=\"" + Convert.ToInt32(prp.Value.Value) * 1024 + "\";";
                    }
                    else
                    { 
                        // Decimal commas become points, so "0,5" is written as "0.5".
                        sProp += prp.CfgTag + "=\"" + prp.Value.Value.Replace(",", ".") + "\";"; 
                    }
                }

                swWriter.WriteLine(sProp + ">");

                CreateElement_IEC60870(swWriter, itfElement, 1);
                swWriter.WriteLine("</IEC60870-Cfg>");
            }
        }

        private static void Mapping(StreamWriter swWriter)
        {
            swWriter.WriteLine("<PreProcess>");
            foreach (CSignal sig in _cMappingList.GetSignals())
            {
                Signal(swWriter, sig);

            }
            swWriter.WriteLine("</PreProcess>");
        }

        private static void Signal(StreamWriter swWriter, CSignal cSignal)
        {
            // Signals whose preprocessing is inactive add no line to the PreProcess block.
            if (cSignal.IsPreProcessActive)
            {
                // The tag name is the signal's runtime class name, and the Address attribute is
                // filled from the signal's Name.
                string sElement = "<" + cSignal.GetType().Name + ";Address=\"" + cSignal.Name+ "\";";

                var lstProp = cSignal.Properties.FindAll(x =>  !string.IsNullOrEmpty(x.CfgTag) && !x.VisualBehavior.IsDisable && !x.VisualBehavior.IsInvisible);
                foreach (CProperty prp in lstProp)
                {                    
                    sElement += prp.CfgTag + "=\"" + prp.Value.Value.Replace(",", ".") + "\";";
                }

                swWriter.WriteLine(sElement+ "/>");
            }
        }

        private static void CreateElement_DNP3(StreamWriter swWriter, IBaseElement itfElement, int iIx)
        {
            // The tag name is the element's runtime class name. Some data object types then get a
            // fixed Grp/Var pair before their properties are added.
            string sElement = "<" + itfElement.GetType().Name + ";Ix=\"" + iIx + "\";";

            //Add Additional Values for Data Objects
            if (itfElement is CBinaryInput)
                sElement += "Grp=\"1\";Var=\"1\";";
            else if (itfElement is CDoubleBinInput)
                sElement += "Grp=\"3\";Var=\"1\";";
            else if (itfElement is CBinaryOutput)
                sElement += "Grp=\"10\";Var=\"1\";";
            else if (itfElement is CCounter)
                sElement += "Grp=\"20\";Var=\"1\";";
            else if (itfElement is CAnalogInput)
                sElement += "Grp=\"30\";Var=\"1\";";
            else if (itfElement is CAnalogOutput)
                sElement += "Grp=\"40\";Var=\"1\";";

            // This uses the same filter as the other writers: a CfgTag must be set, and the
            // property must be neither disabled nor invisible. Duplicate CfgTags are all written
            // here.
            var lstProp = itfElement.Properties.FindAll(x => !string.IsNullOrEmpty(x.CfgTag) && !x.VisualBehavior.IsDisable && !x.VisualBehavior.IsInvisible);
            foreach (CProperty prp in lstProp)
            {
                //Mapping?
                // Value to IO-Map
                if (!String.IsNullOrEmpty(prp.Value.Value) && prp.Value.IsVariable)
                {
                    Guid guidMappingID;
                    // A variable value is resolved in order: first as a mapping signal ID, giving
                    // its Address; then as a signal's PreProcessID; and otherwise it becomes an
                    // empty value.
                    Guid.TryParse(prp.Value.Value, out guidMappingID);
                    IMappingItem itm = _cMappingList.GetElement(guidMappingID);
                    if (itm != null && itm is CSignal)
                    {
                        sElement += prp.CfgTag + "=\"" + ((CSignal)itm).Address + "\";";
                    }
                    else // else PreProcess?
                    {
                        itm = _cMappingList.GetSignals().Find(x => x.PreProcessID == guidMappingID);
                        if (itm != null)
                        {
                            // A preprocess reference writes the owning signal's Address with every
                            // "%" replaced by "#".
                            sElement += prp.CfgTag + "=\"" + ((CSignal)itm).Address.Replace("%", "#") + "\";";
                        }
                        else // or nothing?
                        {
                            sElement += prp.CfgTag + "=\"\";";
                        }
                    }
                }
                else
                {
                    sElement += prp.CfgTag + "=\"" + prp.Value.Value.Replace(",", ".") + "\";";
                }
            }

            //Subnodes?
            if (itfElement.Subnodes.Count > 0)
            {
                swWriter.WriteLine(sElement + ">");
                // Indices count from 1 again under each parent, following the order of Subnodes.
                int iSubIx = 1;
                foreach (IBaseElement itfSubNode in itfElement.Subnodes)
                {
                    CreateElement_DNP3(swWriter, itfSubNode, iSubIx++);


                }
                swWriter.WriteLine("</" + itfElement.GetType().Name + ">");
            }
            else
            {
                swWriter.WriteLine(sElement + "/>");
            }
        }
        private static void CreateElement_IEC60870(StreamWriter swWriter, IBaseElement itfElement, int iIx)
        {
            // Collects the CfgTags already written for this element, so that each tag appears at
            // most once.
            var lstStatCfgTags = new System.Collections.Generic.List<string>();

            string sElement = "<" + itfElement.GetType().Name + ";Ix=\"" + iIx + "\";";

            var lstProp = itfElement.Properties.FindAll(x => !string.IsNullOrEmpty(x.CfgTag) && !x.VisualBehavior.IsDisable && !x.VisualBehavior.IsInvisible);
            foreach (CProperty prp in lstProp)
            {
                // When several properties share a CfgTag, only the first one in the filtered list
                // is written and the later ones are skipped.
                if (!lstStatCfgTags.Contains(prp.CfgTag))
                {
                    lstStatCfgTags.Add(prp.CfgTag);

                    //Mapping?
                    // Value to IO-Map
                    if (!String.IsNullOrEmpty(prp.Value.Value) && prp.Value.IsVariable)
                    {
                        Guid guidMappingID;
                        Guid.TryParse(prp.Value.Value, out guidMappingID);
                        IMappingItem itm = _cMappingList.GetElement(guidMappingID);
                        if (itm != null && itm is CSignal)
                        {
                            sElement += prp.CfgTag + "=\"" + ((CSignal)itm).Address + "\";";
                        }
                        else // else PreProcess?
                        {
                            itm = _cMappingList.GetSignals().Find(x => x.PreProcessID == guidMappingID);
                            if (itm != null)
                            {
                                sElement += prp.CfgTag + "=\"" + ((CSignal)itm).Address.Replace("%", "#") + "\";";
                            }
                            else // or nothing?
                            {
                                sElement += prp.CfgTag + "=\"\";";
                            }
                        }
                    }
                    else
                    {
                        sElement += prp.CfgTag + "=\"" + prp.Value.Value.Replace(",", ".") + "\";";
                    }
                }

            }

            //Subnodes?
            if (itfElement.Subnodes.Count > 0)
            {
                swWriter.WriteLine(sElement + ">");
                int iSubIx = 1;
                foreach (IBaseElement itfSubNode in itfElement.Subnodes)
                {
                    CreateElement_IEC60870(swWriter, itfSubNode, iSubIx++);


                }
                swWriter.WriteLine("</" + itfElement.GetType().Name + ">");
            }
            else
            {
                swWriter.WriteLine(sElement + "/>");
            }

        }

    }
}
