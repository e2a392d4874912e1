/*
 * Defines the M_BO information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_BO.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_M_BO : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_M_BO()
        {
            ImageName = "Tree_60870_BO.png";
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
            //// 7 = M_BO_TA_1
            //// 8 = M_BO_TB_1
            //// 33 = M_BO_TB_2
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_BO", "7");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.Time24BitIP:
                    SetProperty("InfoObjTyp_BO", "8");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_BO", "33");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_M_BO cNew = new CObjectServer_M_BO();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
