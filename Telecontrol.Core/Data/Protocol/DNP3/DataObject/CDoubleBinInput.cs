using System.Linq;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.Group;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol.DNP3.DataObject
{
    /// <summary>
    /// Tree node for one point, whose shown number is the group start index plus this point's own
    /// index.
    /// </summary>
    internal class CDoubleBinInput : CBaseElement, IDataObject
    {
        public override bool CanExportAsCSV => false;

        private int _Index = 0;
        public int Index
        {
            get
            {
                return _Index;
            }
        }

        /// <summary>
        /// Parent lookup order: the own parent by IDParent, else the first CGrpDoubleBinInput in the
        /// project, else 0. It is recomputed on every read.
        /// </summary>
        public int StartIndex
        {
            get
            {
                var iValue = 0;
                var parent = CDataManager.ProjectList.Current.GetParent(this.IDParent);

                if (parent == null)
                {
                    parent = CDataManager.ProjectList.Current.FirstOrDefault(x => x is CGrpDoubleBinInput);
                }

                if (parent != null)
                {
                    // A parent without "GrpStartIx" counts as start 0.
                    if (parent.Properties.Exists(x => x.Name == "GrpStartIx"))
                    {
                        iValue = parent.GetPropertyValueByName<int>("GrpStartIx");
                    }
                }

                return iValue;
            }
        }

        public string DevDescGrp => "doubleBitInputPoints";
        public string DevDescNodeName => "doubleBitInput";

        public CDoubleBinInput()
        {
            ImageName = "Tree_GrpDI.png";

            IsTreeViewMember = true;

            Protocol = CPropertyModel.Protocol.DNP3;
            // Properties must exist before UpdateIndex reads and writes them.
            GetMyProperties();

            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => UpdateIndex(_Index);

            //  Es wird nur ein vorlaeufiger Wert vergeben. Das Aktualisieren des Index wird im Service-Projekt uebernommen!
            var iCountDoubleBinInput = CDataManager.ProjectList.Current.GetElements<IBaseElement>(GetType()).Count;
            // Provisional index from the count of same-type elements in the current project at
            // construction time.
            UpdateIndex(iCountDoubleBinInput);
        }

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "DatapointDescription")
            {
                // The index is kept, and only Name and Text are rebuilt.
                UpdateIndex(_Index);
            }
        }

        /// <summary>
        /// iIndex is group-relative. Start 30 and iIndex 4 give Index "34" and a label starting
        /// "[034]".
        /// </summary>
        public void UpdateIndex(int iIndex)
        {
            var description = GetPropertyValueByName<string>("DatapointDescription");
            var prop = Properties.Find(x => x.Name == "Index");

            if (prop != null)
            {
                prop.Value.Value = (StartIndex + iIndex).ToString();
            }
            _Index = iIndex;

            // D3 pads to at least three digits: 5 becomes "005", and 1000 stays "1000".
            Name = "[" + (StartIndex + iIndex).ToString("D3") + "] DBI";

            Text = "[" + (StartIndex + iIndex).ToString("D3") + "] " + Description;
            Text += string.IsNullOrEmpty(description) ? "" : " {" + description + "}";
        }

        public override object Clone()
        {
            // The constructor runs first, so the clone gets a provisional index from the current
            // count before Clone(cClone) runs.
            var cClone = new CDoubleBinInput();
            Clone(cClone);
            return cClone;
        }
    }
}
