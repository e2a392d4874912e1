/*
 * Defines the project-settings element of the protocol tree; it cannot be deleted or exported as
 * CSV, and it passes a new "Projectname" value on to the application's name.
 */
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.PropertyModel;

namespace TelecontrolCore.Data.Protocol
{
    class CConfiguration : CBaseElement
    {
        public override bool CanExportAsCSV
        {
            get { return false; }
        }

        public CConfiguration() : base()
        {
            ImageName = "Tree_Settings.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.None;
            CanDelete = false;

            GetMyProperties();

            // Only the properties in Properties after GetMyProperties has run get this handler, so
            // properties added later are not watched.
            foreach (CProperty cProperty in Properties)
                cProperty.PropertyChanged += Event_PropertyChanged;
        }

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "Projectname")
            {
                TelecontrolCore.Data.CDataManager.AppProperties.ApplicationName = sNewValue;
            }
        }

        public override object Clone()
        {
            // Building the clone through the constructor gives it its own handler subscriptions
            // before the base Clone overload fills it.
            CConfiguration cClone = new CConfiguration();
            Clone(cClone);
            return cClone;
        }
    }
}
