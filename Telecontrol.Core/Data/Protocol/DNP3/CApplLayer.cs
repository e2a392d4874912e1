/*
 * Defines a DNP3 tree node that allows CSV export and otherwise relies on the CBaseElement
 * behaviour it inherits.
 */
namespace TelecontrolCore.Data.Protocol.DNP3
{
    using TelecontrolCore.Data;
    using TelecontrolCore.Data.Protocol.Basic;
    using TelecontrolCore.Data.PropertyModel;

    internal class CApplLayer : CBaseElement
    {
        #region Public Properties

        public override bool CanExportAsCSV
        {
            get
            {
                return true;
            }
        }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// Protocol and the display defaults are assigned before GetMyProperties is called.
        /// </summary>
        public CApplLayer()
        {
            ImageName = "Tree_Object.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.DNP3;
            GetMyProperties();
        }

        #endregion Public Constructors

        #region Clone

        public override object Clone()
        {
            // Clone first builds a complete new CApplLayer through the constructor, then passes it
            // to the inherited Clone(cNew) overload before returning it.
            CApplLayer cNew = new CApplLayer();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
