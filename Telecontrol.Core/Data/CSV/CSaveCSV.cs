/*
 * Exports the project's selected element to a UTF-8 semicolon-separated file that CLoadCSV can
 * read back. Save stores the project and mapping in static fields used by the helpers, writes a
 * version line with the element name and current time, and, only when the element has subnodes,
 * writes its object tables and then a signal table. Each object table is two blank lines, a line
 * with type name and object count, a line of property names, a line of descriptions and one row
 * per object, with the header and the rows keeping the same columns in the same order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Mapping;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Status;

namespace TelecontrolCore.Data.CSV
{
    internal static class CSaveCSV
    {
        private const string C_VERSION = "1.0.0";

        private static CProject _cProject;
        private static CMapping _cMapping;

        public static void Save(string sFileName, CProject cProject, CMapping cMapping, IStatusLogging itfStatusLogging)
        {
            StreamWriter swStreamWriter = null;
            try
            {
                _cProject = cProject;
                _cMapping = cMapping;

                swStreamWriter = new StreamWriter(sFileName, false, Encoding.UTF8);
                // CLoadCSV skips this first line without reading its fields.
                swStreamWriter.WriteLine("Version;" + C_VERSION + ";" + cProject.SelectedElement.Name + ";" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                // With no subnodes nothing but the version line is written, not even the signal
                // table.
                if (cProject.SelectedElement.Subnodes.Count > 0)
                {
                    CreateTable(cProject.SelectedElement, swStreamWriter);

                    Creat_MappingTable(swStreamWriter);
                }

                swStreamWriter.Flush();
                swStreamWriter.Close();
                itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgCSV_ExportSuccessfully", cProject.SelectedElement.Name), "", "", "");
            }
            catch (Exception ex)
            {
                swStreamWriter?.Close();
                itfStatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_ERROR, null, CLanguageModel.GetText("msgCSV_ExportError", ex.Message), "", "", "");
            }
        }     

        /// <summary>
        /// The branches are tried in order: a DNP3 application layer gives one table per group, an
        /// element whose first subnode is a DNP3 data object gives a single table, and an IEC 60870
        /// ASDU layer gives a table per run of equal types; any other element gets only the name
        /// line. Subnodes[0] exists here because Save calls this only when the count is above zero.
        /// </summary>
        private static void CreateTable(IBaseElement itfElement, StreamWriter swStreamWriter)
        {
            // The first field is the element's name, not a type name, so the loader treats this
            // line as a header only if that name matches a data-object type.
            swStreamWriter.WriteLine(_cProject.SelectedElement.Name + ";" + _cProject.SelectedElement.GetType().Name);
            if (itfElement is Protocol.DNP3.CApplLayer)
            {
                CreateTable_DNP3(itfElement, swStreamWriter);
            }
            else if (itfElement.Subnodes[0] is Protocol.DNP3.DataObject.IDataObject)
            {
                CreateTableGrp_DNP3(itfElement, swStreamWriter);
            }
            else if(itfElement is Protocol.IEC60870.CASDULayer)
            {
                CreateTable_60870(itfElement, swStreamWriter);
            }
        }

        private static void CreateTable_DNP3(IBaseElement itfElement, StreamWriter swStreamWriter)
        {
            // An empty group has no data object to name its table, so it is left out.
            foreach (IBaseElement itfDataObject in itfElement.Subnodes.Where(x => x.Subnodes.Count > 0))
            {
                swStreamWriter.WriteLine("");
                swStreamWriter.WriteLine("");
                // The loader uses only the type name from this line; the count after it is not
                // read back.
                swStreamWriter.WriteLine(itfDataObject.Subnodes[0].GetType().Name + ";" + itfDataObject.Subnodes.Count.ToString());
                Create_Header(itfDataObject.Subnodes[0], swStreamWriter);
                foreach (IBaseElement itf in itfDataObject.Subnodes)
                {
                    Create_Properties(itf, swStreamWriter);
                }
            }
        }

        private static void CreateTableGrp_DNP3(IBaseElement itfGrp, StreamWriter swStreamWriter)
        {
            swStreamWriter.WriteLine("");
            swStreamWriter.WriteLine("");
            swStreamWriter.WriteLine(itfGrp.Subnodes[0].GetType().Name + ";" + itfGrp.Subnodes.Count.ToString());
            Create_Header(itfGrp.Subnodes[0], swStreamWriter);
            foreach (IBaseElement itf in itfGrp.Subnodes)
            {
                Create_Properties(itf, swStreamWriter);
            }
        }

        private static void CreateTable_60870(IBaseElement itfElement, StreamWriter swStreamWriter)
        {
            Type tType = null;
            foreach (var itfObject in itfElement.Subnodes)
            {                
                if (itfObject.GetType() != tType)
                {
                    swStreamWriter.WriteLine("");
                    swStreamWriter.WriteLine("");
                    // A new table starts whenever the type differs from the previous object's, and
                    // the count covers all subnodes of that type, not only the run, e.g. types A,
                    // B, A give tables A with 2, B with 1 and A again with 2.
                    swStreamWriter.WriteLine(itfObject.GetType().Name + ";" + itfElement.Subnodes.Count(x => x.GetType() == itfObject.GetType()).ToString());
                    Create_Header(itfObject, swStreamWriter);
                    tType = itfObject.GetType();
                }

                Create_Properties(itfObject, swStreamWriter);
            }
        }

        private static void Create_Header(IBaseElement itfElement, StreamWriter swStreamWriter)
        {
            string sDescriptionLine = string.Empty;
            string sNameLine = string.Empty;
            foreach (CProperty cProp in itfElement.Properties)
            {
                // Index is written even when its Save flag is not set; on import SetObjectValue
                // passes over such a column, so it does not change the loaded object.
                if (cProp.Value.Save == true || cProp.Name == "Index")
                {
                    sDescriptionLine = sDescriptionLine + (string.IsNullOrEmpty(sDescriptionLine) ? string.Empty : ";") + cProp.Description.GetText();
                    sNameLine = sNameLine + (string.IsNullOrEmpty(sNameLine) ? string.Empty : ";") + cProp.Name;
                }
            }
            // Names come first and descriptions second, the order in which LoadTable reads the
            // names line and then passes over the description line.
            swStreamWriter.WriteLine(sNameLine);
            swStreamWriter.WriteLine(sDescriptionLine);
        }

        private static void Create_Properties(IBaseElement itfElement, StreamWriter swStreamWriter)
        {
            // Starting from null rather than empty puts a separator before every value after the
            // first even when the first is empty, e.g. values '' and '5' give ';5'. With no
            // qualifying properties an empty line is written, which the loader reads as the end of
            // the table.
            string sLine = null;
            foreach (CProperty cProp in itfElement.Properties)
            {
                if (cProp.Value.Save == true || cProp.Name == "Index")
                {
                    sLine = sLine + (sLine == null ? string.Empty : ";") + GetValue(cProp);
                }
            }
            swStreamWriter.WriteLine(sLine);
        }

        /// <summary>
        /// Each signal gives an 'Address;Variable' line; an active pre-process adds a line with '%'
        /// replaced by '#', e.g. '%A1' becomes '#A1', followed by its variable and the marker
        /// PreProcess. This '#' form is what GetValue writes for pre-process references and what
        /// CLoadCSV maps back to a PreProcessID.
        /// </summary>
        private static void Creat_MappingTable(StreamWriter swStreamWriter)
        {
            swStreamWriter.WriteLine("");
            swStreamWriter.WriteLine(CLanguageModel.GetText("msgCSV_ExportSignalTable"));
            swStreamWriter.WriteLine(CLanguageModel.GetText("msgCSV_ExportAddress") + ";" + CLanguageModel.GetText("msgCSV_ExportVariable"));
            foreach (CSignal cSignal in _cMapping.GetSignals())
            {
                swStreamWriter.WriteLine(cSignal.Address + ";" + cSignal.Variable);
                if (cSignal.IsPreProcessActive == true)
                {
                    swStreamWriter.WriteLine(cSignal.Address.Replace("%", "#") + ";" + cSignal.PreProcessVariable + ";PreProcess");
                }
            }
        }

        /// <summary>
        /// For reference properties (TypeDir set), a stored GUID is written as its signal's
        /// address, or in the '#' form when it matches a signal's PreProcessID; a GUID matching
        /// neither is written as is, and a value that does not parse as a GUID is set to empty
        /// before the lookups. Other properties are written as their plain value.
        /// </summary>
        private static string GetValue(CProperty cProp)
        {
            string sValue = cProp.Value.Value;
            if (!string.IsNullOrEmpty(cProp.Value.TypeDir))
            {
                Guid gID;
                if (Guid.TryParse(cProp.Value.Value, out gID))
                {
                    sValue = cProp.Value.Value;
                }
                else
                {
                    sValue = string.Empty;
                }
                IMappingItem itfMappingItem = _cMapping.GetElement(gID);
                if (itfMappingItem != null && itfMappingItem is CSignal)
                {
                    sValue = ((CSignal)itfMappingItem).Address;
                }
                else
                {
                    // ggf. ist es ein Pre-Process
                    itfMappingItem = _cMapping.GetSignals().Find(x => x.PreProcessID == gID);
                    if (itfMappingItem != null)
                    {
                        sValue = ((CSignal)itfMappingItem).Address.Replace("%", "#");
                    }
                }
            }
            return sValue;
        }
    }
}
