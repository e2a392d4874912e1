using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.Data.Protocol.DNP3.DataObject;

namespace TelecontrolCore.Data.Protocol.DNP3.Group
{
    /// <summary>
    /// Stellt eine Gruppe von Doppel-Binär-Eingangs-Datenpunkten dar.
    /// </summary>
    class CGrpDoubleBinInput : CBaseElement
    {
        /// <summary>
        /// Export is offered only when the group has at least one property.
        /// </summary>
        public override bool CanExportAsCSV
        {
            get
            {
                return Properties.Count > 0;
            }//get
        }//CanExportAsCSV

        /// <summary>
        /// Legt ein Gruppen-Element für Doppel-Binär-Eingänge an.
        /// </summary>
        public CGrpDoubleBinInput()
        {
            ImageName = "Tree_GrpDI.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.DNP3;
            // Must run before the loop below, which subscribes only to the properties present at
            // this point.
            GetMyProperties();

            //Properies ändern sich nun in einem Event
            foreach (CProperty cProp in this.Properties)
            {
                // Each property is subscribed individually; a property added later gets no
                // handler.
                cProp.PropertyChanged += Event_PropertyChanged;
            }//foreach
        }//Constructor

        /// <summary>
        /// Ereignisbehandlung falls sich eine Eigenschaft ändert.
        /// </summary>
        /// <param name="cProperty">Referenz auf die Eigenschaft die sich geändert hat</param>
        /// <param name="sNewValue">Neuer wert des Wertes</param>
        /// <param name="sLastValue">Alter Wert des Eigenschaft</param>
        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            // Only a change of the start index renumbers the data points; the new value itself is
            // not passed on.
            if (cProperty.Name == "GrpStartIx")
            {
                // Subnodes get local indexes 0, 1, 2 and so on in their current order, for example
                // three points get 0, 1 and 2.
                int iLocalIx = 0;
                // The foreach cast throws InvalidCastException if a subnode does not implement
                // IDataObject.
                foreach (IDataObject itfDataObject in Subnodes)
                {
                    itfDataObject.UpdateIndex(iLocalIx++);
                }
            }//if
        }//Event_PropertyChanged

        //**************
        #region Export
        /// <summary>
        /// Erstellt eine Kopie des Elements.
        /// </summary>
        /// <returns>Die Kopie des Elements</returns>
        public override object Clone()
        {
            // Built through the constructor so the copy subscribes to its own properties before
            // the base Clone overload fills it.
            CGrpDoubleBinInput Ret = new CGrpDoubleBinInput();
            Clone(Ret);
            return Ret;
        }//Clone
        #endregion
        //***********
    }//class CGrpDoubleBinInput
}
