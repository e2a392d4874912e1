/*
 * Defines the C_BO information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_BC.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_C_BO : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_C_BO()
        {
            ImageName = "Tree_60870_C_BO.png";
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
            //// 51 = C_BO_TA_1
            //// 64= C_BO_TA_2
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_BC", "51");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_BC", "64");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_C_BO cNew = new CObjectServer_C_BO();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
