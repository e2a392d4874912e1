/*
 * Models one DNP3 binary output point as a tree element numbered by its group's start index plus
 * its own index. UpdateIndex writes the number into the Index property, Name and Text. The
 * constructor calls it with a provisional index, and the handlers for description and language
 * changes call it again with the stored _Index.
 */
using System.Linq;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.Group;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol.DNP3.DataObject
{
    internal class CBinaryOutput : CBaseElement, IDataObject
    {
        public override bool CanExportAsCSV => false;

        private int _Index = 0;
        /// <summary>
        /// Group-relative index, without StartIndex; changed only by UpdateIndex.
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }
        }

        /// <summary>
        /// Recomputed per read: the parent by IDParent, otherwise the first CGrpBinaryOutput in the
        /// project; 0 when no parent is found or it has no GrpStartIx property.
        /// </summary>
        public int StartIndex
        {
            get
            {
                var iValue = 0;
                var parent = CDataManager.ProjectList.Current.GetParent(this.IDParent);

                if (parent == null)
                {
                    parent = CDataManager.ProjectList.Current.FirstOrDefault(x => x is CGrpBinaryOutput);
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

        public string DevDescGrp => "binaryOutputPoints";

        public string DevDescNodeName => "binaryOutput";

        public CBinaryOutput()
        {
            ImageName = "Tree_GrpBO.png";

            IsTreeViewMember = true;

            Protocol = CPropertyModel.Protocol.DNP3;
            // Must come before UpdateIndex, which finds the Index and DatapointDescription
            // properties by name.
            GetMyProperties();


            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => UpdateIndex(_Index);

            //  Es wird nur ein vorlaeufiger Wert vergeben. Das Aktualisieren des Index wird im Service-Projekt uebernommen!
            var iCountBinaryOutput = CDataManager.ProjectList.Current.GetElements<IBaseElement>(GetType()).Count;
            // The count of elements of this type in the current project is used as the index, e.g.
            // two counted gives index 2.
            UpdateIndex(iCountBinaryOutput);
        }

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "DatapointDescription")
            {
                // Same index again; only Name and Text are rebuilt with the new description.
                UpdateIndex(_Index);
            }
        }

        public void UpdateIndex(int iIndex)
        {
            var description = GetPropertyValueByName<string>("DatapointDescription");
            var prop = Properties.Find(x => x.Name == "Index");

            if (prop != null)
            {
                // Absolute value, e.g. StartIndex 8 plus iIndex 2 stores "10".
                prop.Value.Value = (StartIndex + iIndex).ToString();
            }
            _Index = iIndex;

            // That same case gives "[010] BO"; numbers of four or more digits keep their full
            // width.
            Name = "[" + (StartIndex + iIndex).ToString("D3") + "] BO";

            Text = "[" + (StartIndex + iIndex).ToString("D3") + "] " + Description;
            // A null or empty description leaves Text without braces.
            Text += string.IsNullOrEmpty(description) ? "" : " {" + description + "}";
        }

        public override object Clone()
        {
            // The copy runs the constructor, with its own handlers and a provisional index, before
            // the base Clone overload fills it.
            var cClone = new CBinaryOutput();
            Clone(cClone);
            return cClone;
        }
    }
}
