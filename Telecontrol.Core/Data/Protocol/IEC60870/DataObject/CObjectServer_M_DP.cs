/*
 * Defines the M_DP information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_DP.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_M_DP : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_M_DP()
        {
            ImageName = "Tree_60870_DP.png";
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
            //// 3 = M_DP_TA_1
            //// 4 = M_DP_TB_1
            //// 31 = M_DP_TB_2
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_DP", "3");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.Time24BitIP:
                    SetProperty("InfoObjTyp_DP", "4");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_DP", "31");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_M_DP cNew = new CObjectServer_M_DP();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
