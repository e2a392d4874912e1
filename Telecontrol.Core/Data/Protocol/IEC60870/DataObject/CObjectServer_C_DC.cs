/*
 * Defines the C_DC information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_DC.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_C_DC : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_C_DC()
        {
            ImageName = "Tree_60870_DC.png";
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
            //// 46 = C_DC_TA_1
            //// 59 = C_DC_TA_2
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_DC", "46");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_DC", "59");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_C_DC cNew = new CObjectServer_C_DC();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
