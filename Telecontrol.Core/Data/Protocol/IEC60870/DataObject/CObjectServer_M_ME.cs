/*
 * Defines the M_ME information-object node. Its constructor loads its properties and builds the
 * address text. ChangeDataObjectType writes one of nine type codes into InfoObjTyp_ME, chosen by
 * the measure index and the time index together.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_M_ME : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_M_ME()
        {
            ImageName = "Tree_60870_ME.png";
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
            //// 9 = M_ME_TA_1
            //// 11 = M_ME_TB_1
            //// 13 = M_ME_TC_1
            //// 10 = M_ME_TD_1
            //// 12 = M_ME_TE_1
            //// 14 = M_ME_TF_1
            //// 34 = M_ME_TD_2
            //// 35 = M_ME_TE_2
            //// 36 = M_ME_TF_2
            if (iMeasureIndex == (int)CPropertyModel.IndexMeasureIEC60870.Norm)
            {
                switch (iPreselectTimeIndex)
                {
                    // The odd codes for TimeIndex24BitNorm map to monitoring preselection 0 in the
                    // base, the even codes for Time24BitIP map to 1, and 34 to 36 map to 2.
                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                        SetProperty("InfoObjTyp_ME", "9");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.Time24BitIP:
                        SetProperty("InfoObjTyp_ME", "10");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                        SetProperty("InfoObjTyp_ME", "34");
                        break;
                }
            }
            else if (iMeasureIndex == (int)CPropertyModel.IndexMeasureIEC60870.Scaled)
            {
                switch (iPreselectTimeIndex)
                {
                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                        SetProperty("InfoObjTyp_ME", "11");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.Time24BitIP:
                        SetProperty("InfoObjTyp_ME", "12");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                        SetProperty("InfoObjTyp_ME", "35");
                        break;
                }
            }
            else if (iMeasureIndex == (int)CPropertyModel.IndexMeasureIEC60870.ShortInt)
            {
                switch (iPreselectTimeIndex)
                {
                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                        SetProperty("InfoObjTyp_ME", "13");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.Time24BitIP:
                        SetProperty("InfoObjTyp_ME", "14");
                        break;

                    case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                        SetProperty("InfoObjTyp_ME", "36");
                        break;
                }
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_M_ME cNew = new CObjectServer_M_ME();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
