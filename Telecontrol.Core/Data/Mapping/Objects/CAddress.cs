/*
 * Holds a byte address, bit address and signal type, and round-trips the byte address and type
 * through a "byte|type" string such as "4|DI"; BitAddress is never written or read there.
 */
using System;

namespace TelecontrolCore.Data.Mapping.Objects
{
    public class CAddress
    {
        public int ByteAddress { get; set; }
        public int BitAddress { get; set; }
        public ENUM_SignalType SignalType { get; set; }
        public override string ToString()
        {
            return ByteAddress.ToString() + "|" + SignalType.ToString();
        }

        public void FromString(string sValue)
        {
            string[] arrValues = sValue.Split('|');
            if (arrValues.Length == 2)
            {
                ByteAddress = System.Convert.ToInt32(arrValues[0]);
                ENUM_SignalType eSignalType;
                // An unknown type name leaves the enum's default value.
                Enum.TryParse(arrValues[1], out eSignalType);
                SignalType = eSignalType;
            }
        }

    }
}
