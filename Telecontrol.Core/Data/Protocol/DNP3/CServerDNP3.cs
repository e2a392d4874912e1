using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Protocol.Basic;

namespace TelecontrolCore.Data.Protocol.DNP3
{
    /// <summary>
    /// Server für die Kommunikation mittels DNP-3
    /// </summary>
    class CServerDNP3 : CBaseElement
    {
        /// <summary>
        /// DNP3 servers never take part in CSV export.
        /// </summary>
        public override bool CanExportAsCSV
        {
            get
            {
                return false;
            }//get
        }//CanExportAsCSV

        /// <summary>
        /// Legt ein neues DNP3 Server Element an
        /// </summary>
        public CServerDNP3()
        {
            // The image name, tree membership and protocol are set before GetMyProperties, which
            // runs with these values already in place.
            ImageName = "DNP3_32.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.DNP3;
            GetMyProperties();

            // The handler is attached before the first SetText, so later source address edits
            // update the tree text.
            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => SetText();
            // Sets the initial text once, because construction raises no change event.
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
            // Only the source address appears in the text, so other properties are ignored here.
            if (cProperty.Name == "SourceAdr")
            {
                SetText();
            }
        }//Event_PropertyChanged

        /// <summary>
        /// Aktualisiert den Text
        /// </summary>
        private void SetText()
        {
            // For example, a source address of 7 gives "[00007] " followed by Name; values above
            // 99999 show more than five digits.
            int iVal = GetPropertyValueByName<int>("SourceAdr");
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
            // Built through the constructor so the copy has its own subscription before the base
            // Clone overload fills it.
            CServerDNP3 Ret = new CServerDNP3();
            Clone(Ret);
            return Ret;
        }//Clone
        #endregion
        //***********
    }//class CServerDNP3
}
