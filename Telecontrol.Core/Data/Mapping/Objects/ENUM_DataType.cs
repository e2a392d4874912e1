/*
 * Data type codes for mapping objects; the values have gaps, with None at -1 and BOOL at 10.
 */
namespace TelecontrolCore.Data.Mapping.Objects
{
    public enum ENUM_DataType
    {
        INT = 0,
        DINT = 1,
        REAL = 2,
        BYTE = 3,
        WORD = 4,
        DWORD = 5,
        SINT = 6,

        None = -1,
        BOOL = 10,

    }
}
