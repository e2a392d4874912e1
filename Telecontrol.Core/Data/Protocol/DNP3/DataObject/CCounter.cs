/*
 * Models one DNP3 counter point as a tree element whose number is its group's start index plus its
 * own index. UpdateIndex writes that number into the Index property, Name and Text. The
 * constructor gives a provisional index, and later description or language changes call
 * UpdateIndex again with the stored _Index.
 */
using System.Linq;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.Group;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol.DNP3.DataObject
{
    internal class CCounter : CBaseElement, IDataObject
    {
        public override bool CanExportAsCSV => false;

        private int _Index = 0;
        /// <summary>
        /// Index relative to the group start; only UpdateIndex assigns it.
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }
        }

        /// <summary>
        /// Read fresh each time: the parent by IDParent, else the first CGrpCounter in the project;
        /// 0 when none is found or GrpStartIx is missing on it.
        /// </summary>
        public int StartIndex
        {
            get
            {
                var iValue = 0;
                var parent = CDataManager.ProjectList.Current.GetParent(this.IDParent);

                if (parent == null)
                {
                    parent = CDataManager.ProjectList.Current.FirstOrDefault(x => x is CGrpCounter);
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

        public string DevDescGrp => "counterPoints";

        public string DevDescNodeName => "counter";

        public CCounter()
        {
            ImageName = "Tree_GrpCnt.png";

            IsTreeViewMember = true;

            Protocol = CPropertyModel.Protocol.DNP3;
            // Runs ahead of UpdateIndex, which looks up the Index and DatapointDescription
            // properties by name.
            GetMyProperties();


            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => UpdateIndex(_Index);

            //  Es wird nur ein vorlaeufiger Wert vergeben. Das Aktualisieren des Index wird im Service-Projekt uebernommen!
            var iCountCounter = CDataManager.ProjectList.Current.GetElements<IBaseElement>(GetType()).Count;
            // The number of elements of this type in the current project becomes the index, e.g.
            // four counted gives index 4.
            UpdateIndex(iCountCounter);
        }

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "DatapointDescription")
            {
                // Keeps the index and refreshes the labels with the new description.
                UpdateIndex(_Index);
            }
        }

        public void UpdateIndex(int iIndex)
        {
            var description = GetPropertyValueByName<string>("DatapointDescription");
            var prop = Properties.Find(x => x.Name == "Index");

            if (prop != null)
            {
                // Stores StartIndex plus iIndex as plain text without padding.
                prop.Value.Value = (StartIndex + iIndex).ToString();
            }
            _Index = iIndex;

            // StartIndex 0 and iIndex 12 give "[012] CNT".
            Name = "[" + (StartIndex + iIndex).ToString("D3") + "] CNT";

            Text = "[" + (StartIndex + iIndex).ToString("D3") + "] " + Description;
            // Braces with the description are added only when it is not null or empty.
            Text += string.IsNullOrEmpty(description) ? "" : " {" + description + "}";
        }

        public override object Clone()
        {
            // The copy passes through the constructor, with its own handlers and a provisional
            // index, before the base Clone overload fills it.
            var cClone = new CCounter();
            Clone(cClone);
            return cClone;
        }
    }
}
