/*
 * Models one DNP3 analog input point as a tree element whose shown number is the group's start
 * index plus its own index. UpdateIndex is the one place that writes that number into the Index
 * property, Name and Text. The constructor calls it with a provisional index, and the description
 * and language handlers call it again with the stored _Index, so only the text is refreshed.
 */
using System.Linq;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.Group;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol.DNP3.DataObject
{
    internal class CAnalogInput : CBaseElement, IDataObject
    {
        public override bool CanExportAsCSV => false;

        private int _Index = 0;
        /// <summary>
        /// Relative position inside the group, without StartIndex; only UpdateIndex sets it.
        /// </summary>
        public int Index
        {
            get 
            {
                return _Index;
            }
        }

        /// <summary>
        /// Worked out anew on every read: the parent found by IDParent, else the first
        /// CGrpAnalogInput in the project; 0 when neither exists or the parent has no GrpStartIx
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
                    parent = CDataManager.ProjectList.Current.FirstOrDefault(x => x is CGrpAnalogInput);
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

        public string DevDescGrp => "analogInputPoints";

        public string DevDescNodeName => "analogInput";

        public CAnalogInput()
        {
     
            ImageName = "Tree_GrpAI.png";

            IsTreeViewMember = true;

            Protocol = CPropertyModel.Protocol.DNP3;
            // Runs before UpdateIndex below, which looks up the Index and DatapointDescription
            // properties by name.
            GetMyProperties();

            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => UpdateIndex(_Index);

            //  Es wird nur ein vorlaeufiger Wert vergeben. Das Aktualisieren des Index wird im Service-Projekt uebernommen!
            var iCountAnalogInput = CDataManager.ProjectList.Current.GetElements<IBaseElement>(GetType()).Count;
            // The count of elements of this type in the current project becomes the index, e.g.
            // three counted gives index 3.
            UpdateIndex(iCountAnalogInput);
        }

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "DatapointDescription")
            {
                UpdateIndex(_Index);
            }
        }

        public void UpdateIndex(int iIndex)
        {
            var description = GetPropertyValueByName<string>("DatapointDescription");
            var prop = Properties.Find(x => x.Name == "Index");

            if (prop != null)
            {
                // The property holds the absolute number, while _Index keeps the relative one.
                prop.Value.Value = (StartIndex + iIndex).ToString();
            }
            _Index = iIndex;

            // With StartIndex 10 and iIndex 3 this gives "[013] AI"; D3 pads to at least three
            // digits and leaves longer numbers whole.
            Name = "[" + (StartIndex + iIndex).ToString("D3") + "] AI";

            Text = "[" + (StartIndex + iIndex).ToString("D3") + "] " + Description;
            // A null or empty description adds no braces.
            Text += string.IsNullOrEmpty(description) ? "" : " {" + description+ "}";
        }

        public override object Clone()
        {
            // The new instance passes through the constructor, so it subscribes its own handlers
            // and takes a provisional index before the base Clone overload fills it.
            var cClone = new CAnalogInput();
            Clone(cClone);
            return cClone;
        }
    }
}
