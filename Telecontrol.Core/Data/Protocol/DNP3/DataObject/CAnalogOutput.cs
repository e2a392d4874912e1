/*
 * Models one DNP3 analog output point as a tree element numbered by its group's start index plus
 * its own index. UpdateIndex writes that number into the Index property, Name and Text. The
 * constructor calls it with a provisional index, and the handlers for a changed description or
 * language call it again with the stored _Index to rebuild the text.
 */
using System.Linq;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.Group;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol.DNP3.DataObject
{
    internal class CAnalogOutput : CBaseElement, IDataObject
    {
        public override bool CanExportAsCSV => false;

        private int _Index = 0;
        /// <summary>
        /// Index relative to the group start; it changes only through UpdateIndex.
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }
        }

        /// <summary>
        /// Recomputed each time it is read: the parent by IDParent, or failing that the first
        /// CGrpAnalogOutput in the project, or 0 if there is none or it lacks a GrpStartIx
        /// property.
        /// </summary>
        public int StartIndex
        {
            get
            {
                var iValue = 0;
                var parent = CDataManager.ProjectList.Current.GetParent(this.IDParent);

                if (parent == null)
                {
                    parent = CDataManager.ProjectList.Current.FirstOrDefault(x => x is CGrpAnalogOutput);
                }

                if (parent != null)
                {
                    if (parent.Properties.Exists(x => x.Name == "GrpStartIx"))
                    {
                        iValue = parent.GetPropertyValueByName<int>("GrpStartIx");
                    }
                }

                return iValue;
            }
        }

        public string DevDescGrp => "analogOutputPoints";

        public string DevDescNodeName => "analogOutput";

        public CAnalogOutput()
        {
            ImageName = "Tree_GrpAO.png";

            IsTreeViewMember = true;

            Protocol = CPropertyModel.Protocol.DNP3;
            // Comes before UpdateIndex, which finds the Index and DatapointDescription properties
            // by name.
            GetMyProperties();

            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => UpdateIndex(_Index);

            //  Es wird nur ein vorlaeufiger Wert vergeben. Das Aktualisieren des Index wird im Service-Projekt uebernommen!
            var iCountAnalogOutput = CDataManager.ProjectList.Current.GetElements<IBaseElement>(GetType()).Count;
            // The number of elements of this type in the current project is used as the index,
            // e.g. five counted gives index 5.
            UpdateIndex(iCountAnalogOutput);
        }

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "DatapointDescription")
            {
                // Keeps the index and rebuilds Name and Text from the new description.
                UpdateIndex(_Index);
            }
        }

        public void UpdateIndex(int iIndex)
        {
            var description = GetPropertyValueByName<string>("DatapointDescription");
            var prop = Properties.Find(x => x.Name == "Index");

            if (prop != null)
            {
                // Stored as the absolute number, StartIndex plus iIndex, without padding.
                prop.Value.Value = (StartIndex + iIndex).ToString();
            }
            _Index = iIndex;

            // StartIndex 100 and iIndex 2 give "[102] AO"; StartIndex 0 and iIndex 7 give "[007]
            // AO".
            Name = "[" + (StartIndex + iIndex).ToString("D3") + "] AO";

            Text = "[" + (StartIndex + iIndex).ToString("D3") + "] " + Description;
            // Braces appear only when the description is neither null nor empty.
            Text += string.IsNullOrEmpty(description) ? "" : " {" + description + "}";
        }

        public override object Clone()
        {
            // Constructing the copy runs the constructor, with its own handlers and provisional
            // index, before the base Clone overload fills it.
            var cClone = new CAnalogOutput();
            Clone(cClone);
            return cClone;
        }
    }
}
