using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Protocol.Basic;

namespace TelecontrolCore.Data.Protocol.DNP3
{
    /// <summary>
    /// Stellt einen seriellen Verbindungspunkt (Schnittstelle) dar der von allen DNP-3 Links genutzt wird
    /// </summary>
    class CConnectorSerial : CBaseElement
    {
        /// <summary>
        /// Serial connectors never take part in CSV export.
        /// </summary>
        public override bool CanExportAsCSV
        {
            get
            {
                return false;
            }//get
        }//CanExportAsCSV

        /// <summary>
        /// Legt ein neues serielles DNP-3 Verbindungselement an
        /// </summary>
        public CConnectorSerial()
        {
            // The image name, tree membership and protocol are set before GetMyProperties, which
            // runs with these values already in place.
            ImageName = "Tree_ConSerial.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.DNP3;
            GetMyProperties();

            // The handler is attached before the first SetText, so later address edits keep the
            // tree text current.
            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => SetText();
            // Builds the initial tree text once, because no change event fires during
            // construction.
            SetText();
        }//Constructor

        /// <summary>
        /// Eventhandler der auf die Änderung der Properies reagiert
        /// </summary>
        /// <param name="cProperty">Die Propertyklasse, die sich geändert hat</param>
        /// <param name="sNewValue">Der neue Wert als string</param>
        /// <param name="sLastValue">der alte Wert als string</param>
        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            // Only the destination address is part of the tree text, so other property changes
            // leave the text as it is.
            if (cProperty.Name == "DestinationAdr")
            {
                SetText();
            }
        }//Event_PropertyChanged


        /// <summary>
        /// Aktualisiert den Text
        /// </summary>
        private void SetText()
        {
            // Reads the address as int, for example 42 gives "[00042] " followed by Name.
            int iVal = GetPropertyValueByName<int>("DestinationAdr");
            // "D5" pads to at least five digits; values above 99999 simply show more digits.
            Text = "[" + iVal.ToString("D5") + "]";
            Text += " " + Name;
        }//SetText


        //**************
        #region Export
        /// <summary>
        /// Erstellt eine Kopie des Elements.
        /// </summary>
        /// <returns>Die Kopie des Elements</returns>
        public override object Clone()
        {
            // The copy is built through the constructor, so it gets its own image, properties and
            // event subscription before the base Clone overload fills it.
            CConnectorSerial Ret = new CConnectorSerial();
            Clone(Ret);
            return Ret;
        }//Clone
        #endregion
        //***********
    }//class CConnectorSerial
}
