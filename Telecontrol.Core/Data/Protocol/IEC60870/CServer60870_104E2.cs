/*
 * Defines an IEC 60870 server tree node that cannot be exported as CSV and only sets its display
 * defaults and loads its properties. CASDULayer checks for this exact type as a parent and then
 * removes its ASDUAdr_1Byte property.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870
{
    using TelecontrolCore.Data;
    using TelecontrolCore.Data.Protocol.Basic;
    using TelecontrolCore.Data.PropertyModel;

    internal class CServer60870_104E2 : CBaseElement
    {
        public override bool CanExportAsCSV
        {
            get
            {
                return false;
            }
        }

        public CServer60870_104E2()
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
            CServer60870_104E2 cNew = new CServer60870_104E2();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
