/*
 * Models one DNP3 binary input point as a tree element whose number is its group's start index
 * plus its own index. UpdateIndex writes that number into the Index property, Name and Text. It
 * runs once from the constructor with a provisional index, and again with the stored _Index
 * whenever the description or the language changes.
 */
using System.Linq;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.Group;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol.DNP3.DataObject
{
    internal class CBinaryInput : CBaseElement, IDataObject
    {
        public override bool CanExportAsCSV => false;

        private int _Index = 0;
        /// <summary>
        /// Position within the group, not counting StartIndex; set only in UpdateIndex.
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }
        }

        /// <summary>
        /// Evaluated on every read: the parent by IDParent, else the first CGrpBinaryInput in the
        /// project; without a parent or without a GrpStartIx property on it the result is 0.
        /// </summary>
        public int StartIndex
        {
            get
            {
                var iValue = 0;
                var parent = CDataManager.ProjectList.Current.GetParent(this.IDParent);

                if (parent == null)
                {
                    parent = CDataManager.ProjectList.Current.FirstOrDefault(x => x is CGrpBinaryInput);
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


        public string DevDescGrp => "binaryInputPoints";

        public string DevDescNodeName => "binaryInput";

        public CBinaryInput()
        {
            ImageName = "Tree_GrpBI.png";

            IsTreeViewMember = true;

            Protocol = CPropertyModel.Protocol.DNP3;
            // Precedes UpdateIndex, which reads the Index and DatapointDescription properties by
            // name.
            GetMyProperties();

            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => UpdateIndex(_Index);

            //  Es wird nur ein vorlaeufiger Wert vergeben. Das Aktualisieren des Index wird im Service-Projekt uebernommen!
            var iCountBinaryInput = CDataManager.ProjectList.Current.GetElements<IBaseElement>(GetType()).Count;
            // The count of elements of this type in the current project becomes the index; with
            // none counted the index is 0.
            UpdateIndex(iCountBinaryInput);
        }

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "DatapointDescription")
            {
                // Reuses the stored index, so only the description part of Text changes.
                UpdateIndex(_Index);
            }
        }

        public void UpdateIndex(int iIndex)
        {
            var description = GetPropertyValueByName<string>("DatapointDescription");
            var prop = Properties.Find(x => x.Name == "Index");

            if (prop != null)
            {
                // Absolute number here; _Index below keeps the relative one.
                prop.Value.Value = (StartIndex + iIndex).ToString();
            }
            _Index = iIndex;

            // StartIndex 20 and iIndex 4 give "[024] BI"; D3 pads to three digits and keeps longer
            // numbers whole.
            Name = "[" + (StartIndex + iIndex).ToString("D3") + "] BI";

            Text = "[" + (StartIndex + iIndex).ToString("D3") + "] " + Description;
            // With a description "Pump", Text ends in " {Pump}"; a null or empty one adds nothing.
            Text += string.IsNullOrEmpty(description) ? "" : " {" + description + "}";
        }

        public override object Clone()
        {
            // The copy runs the constructor, subscribing its own handlers and taking a provisional
            // index, before the base Clone overload fills it.
            var cClone = new CBinaryInput();
            Clone(cClone);
            return cClone;
        }
    }
}
