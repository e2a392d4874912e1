/*
 * Defines the C_SC information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_SC.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_C_SC : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_C_SC()
        {
            ImageName = "Tree_60870_SC.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.IEC60870;
            GetMyProperties();
            // Runs after GetMyProperties, so the text is built from the loaded address and comment
            // properties.
            SetText();
        }

        #endregion Public Constructors

        #region Public Methods

        public override void ChangeDataObjectType(int iPreselectTimeIndex, int iMeasureIndex)
        {
            //// 45 = C_SC_TA_1
            //// 58 = C_SC_TA_2
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_SC", "45");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_SC", "58");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_C_SC cNew = new CObjectServer_C_SC();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
