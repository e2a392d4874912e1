/*
 * Defines a DNP3 Ethernet connector tree node that cannot be exported as CSV. Its display text is
 * the DestinationAdr property as a bracketed five-digit number followed by Name. The text is
 * rebuilt at construction, whenever DestinationAdr changes and whenever the application language
 * changes.
 */
namespace TelecontrolCore.Data.Protocol.DNP3
{
    using TelecontrolCore.Data;
    using TelecontrolCore.Data.Protocol.Basic;
    using TelecontrolCore.Data.PropertyModel;

    internal class CConnectorEthernet : CBaseElement
    {
        public override bool CanExportAsCSV
        {
            get
            {
                return false;
            }
        }

        public CConnectorEthernet()
        {
            ImageName = "Tree_ConEth.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.DNP3;
            GetMyProperties();
            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => SetText();
            // Builds the text once at the end of construction, after the properties are loaded, so
            // the node is labelled before any change event arrives.
            SetText();
        }

        #region Clone

        public override object Clone()
        {
            CConnectorEthernet cNew = new CConnectorEthernet();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "DestinationAdr")
            {
                SetText();
            }
        }

        private void SetText()
        {
            // With DestinationAdr 42 the text becomes "[00042] " followed by Name. "D5" only pads
            // to at least five digits, so 123456 stays "[123456]".
            var iLink = GetPropertyValueByName<int>("DestinationAdr");

            // Set Link addr
            Text = "[" + iLink.ToString("D5") + "]";

            ////Set Connection name
            Text = Text + " " + Name;
        }
    }
}
