/*
 * Defines the C_RC information-object node. Its constructor loads its properties and builds the
 * address text, and ChangeDataObjectType writes a type code into InfoObjTyp_RC.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using TelecontrolCore.Data.PropertyModel;

    internal class CObjectServer_C_RC : CBaseObjectServer
    {
        #region Public Constructors

        public CObjectServer_C_RC()
        {
            ImageName = "Tree_60870_RC.png";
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
            //// 47 = "C_RC_TA_1"
            //// 60 = "C_RC_TA_2"
            switch (iPreselectTimeIndex)
            {
                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex24BitNorm:
                    SetProperty("InfoObjTyp_RC", "47");
                    break;

                case (int)CPropertyModel.IndexTimeIEC60870.TimeIndex56BitIP:
                    SetProperty("InfoObjTyp_RC", "60");
                    break;
            }
        }

        #endregion Public Methods

        #region Clone

        public override object Clone()
        {
            CObjectServer_C_RC cNew = new CObjectServer_C_RC();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
