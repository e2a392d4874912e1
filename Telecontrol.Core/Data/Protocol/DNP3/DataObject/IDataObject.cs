/*
 * DNP3 data object contract adding a read-only Index and StartIndex, which the interface lets
 * callers change only through UpdateIndex.
 */
using System;
using System.ComponentModel;
using TelecontrolCore.Data.Protocol.Basic;

namespace TelecontrolCore.Data.Protocol.DNP3.DataObject
{
    interface IDataObject : IBaseElement, ICloneable
    {
        int Index { get; }
        int StartIndex { get; }

        string DevDescGrp { get; }
        string DevDescNodeName { get; }

        void UpdateIndex(int iIndex);
    }
}
