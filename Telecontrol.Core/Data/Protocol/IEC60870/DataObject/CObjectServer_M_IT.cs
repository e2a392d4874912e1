/*
 * Defines the M_IT information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_IT.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_M_IT : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_M_IT()
        {
            ImageName = "Tree_60870_IT.png";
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
            //// 15 = M_IT_TA_1
            //// 16 = M_IT_TB_1
            //// 37 = M_IT_TB_2
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_IT", "15");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.Time24BitIP:
                    SetProperty("InfoObjTyp_IT", "16");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_IT", "37");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_M_IT cNew = new CObjectServer_M_IT();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
