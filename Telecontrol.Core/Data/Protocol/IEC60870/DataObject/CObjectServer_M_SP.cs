/*
 * Defines the M_SP information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_SP.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_M_SP : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_M_SP()
        {
            ImageName = "Tree_60870_SP.png";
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
            //// 1 = M_SP_TA_1
            //// 2 = M_SP_TB_1
            //// 30 = M_SP_TB_2
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_SP", "1");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.Time24BitIP:
                    SetProperty("InfoObjTyp_SP", "2");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_SP", "30");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_M_SP cNew = new CObjectServer_M_SP();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
