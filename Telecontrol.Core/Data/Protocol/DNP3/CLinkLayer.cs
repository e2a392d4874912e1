using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Protocol.Basic;

namespace TelecontrolCore.Data.Protocol.DNP3
{
    /// <summary>
    /// Stellt die DNP-3 Link Layer für Server und Datenpunkte dar
    /// </summary>
    class CLinkLayer : CBaseElement
    {
        /// <summary>
        /// Link layer elements never take part in CSV export.
        /// </summary>
        public override bool CanExportAsCSV
        {
            get
            {
                return false;
            }//get
        }//CanExportAsCSV

        /// <summary>
        /// Legt ein neues DNP-3 "links" Element an
        /// </summary>
        public CLinkLayer()
        {
            // Tree appearance and protocol are set before GetMyProperties. Unlike server and
            // connector, no handler is attached, so the tree text is not derived from a property.
            ImageName = "Tree_Connection.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.DNP3;
            GetMyProperties();
        }//Constructor


        //**************
        #region Export
        /// <summary>
        /// Erstellt eine Kopie des Elements.
        /// </summary>
        /// <returns>Die Kopie des Elements</returns>
        public override object Clone()
        {
            // Built through the constructor so the copy is fully initialised before the base Clone
            // overload fills it.
            CLinkLayer Ret = new CLinkLayer();
            Clone(Ret);
            return Ret;
        }//Clone
        #endregion
        //***********
    }//class CLinkLayer
}
