/*
 * Defines the C_SE information-object node. Its constructor loads its properties and builds the
 * address text. ChangeDataObjectType writes one of six type codes into InfoObjTyp_SE, chosen by
 * both the measure index and the time index.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_C_SE : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_C_SE()
        {
            ImageName = "Tree_60870_SE.png";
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
            //// 48 = C_SE_TA_1
            //// 49 = C_SE_TB_1
            //// 50 = C_SE_TC_2
            //// 61 = C_SE_TA_2
            //// 62 = C_SE_TB_2
            //// 63 = C_SE_TC_2
            if (iMeasureIndex == (int)CPropertyModel.IndexMeasureIEC60870.Norm)
            {
                switch (iPreselectTimeIndex)
                {
                    // 48 to 50 lie in the range the base maps to control preselection 0, and 61 to
                    // 63 in the range it maps to 2.
                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                        SetProperty("InfoObjTyp_SE", "48");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                        SetProperty("InfoObjTyp_SE", "61");
                        break;
                }
            }
            else if (iMeasureIndex == (int)CPropertyModel.IndexMeasureIEC60870.Scaled)
            {
                switch (iPreselectTimeIndex)
                {
                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                        SetProperty("InfoObjTyp_SE", "49");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                        SetProperty("InfoObjTyp_SE", "62");
                        break;
                }
            }
            else if (iMeasureIndex == (int)CPropertyModel.IndexMeasureIEC60870.ShortInt)
            {
                switch (iPreselectTimeIndex)
                {
                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                        SetProperty("InfoObjTyp_SE", "50");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                        SetProperty("InfoObjTyp_SE", "63");
                        break;
                }
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_C_SE cNew = new CObjectServer_C_SE();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
