/*
 * Defines the M_ST information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_ST.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_M_ST : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_M_ST()
        {
            ImageName = "Tree_60870_ST.png";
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
            //// 5 = M_ST_TA_1
            //// 6 = M_ST_TB_1
            //// 32 = M_ST_TB_2
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_ST", "5");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.Time24BitIP:
                    SetProperty("InfoObjTyp_ST", "6");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_ST", "32");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_M_ST cNew = new CObjectServer_M_ST();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
