/*
 * IEC 60870 information object contract: the object type index and address are read-only here and
 * can be changed only through the two Change methods.
 */
using System;
using TelecontrolCore.Data.Protocol.Basic;

namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    public interface IInfoObjectServer : IBaseElement, ICloneable
    {
        int ObjectTypeIndex { get; }
        uint ObjectAddr { get; }

        void ChangeDataObjectType(int iPreselectTimeIndex, int iMeasureIndex);
        void ChangeDataObjectAddr(uint uiAddr);
    }
}
