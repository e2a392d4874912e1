/*
 * Defines an IEC 60870 server tree node that cannot be exported as CSV. It only sets its image,
 * tree membership and protocol and loads its properties. Unlike the two 104 server types, a
 * CASDULayer placed under this parent keeps its ASDUAdr_1Byte property.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870
{
    using TelecontrolCore.Data;
    using TelecontrolCore.Data.Protocol.Basic;
    using TelecontrolCore.Data.PropertyModel;

    internal class CServer60870_101 : CBaseElement
    {
        public override bool CanExportAsCSV
        {
            get
            {
                return false;
            }
        }

        public CServer60870_101()
        {
            ImageName = "IEC60870_32.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.IEC60870;
            GetMyProperties();
        }

        #region Clone

        public override object Clone()
        {
            // Builds a fresh server through the constructor, then passes it to the inherited
            // Clone(cNew) overload.
            CServer60870_101 cNew = new CServer60870_101();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
