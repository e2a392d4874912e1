/*
 * Signal categories from None (0) to Special (8); combined kinds such as DIDO and AIAO have values
 * of their own, not combined flag bits.
 */
namespace TelecontrolCore.Data.Mapping.Objects
{
    public enum ENUM_SignalType
    {
        None = 0,
        Local = 1,
        DI = 2,
        DO = 3,
        DIDO = 4,
        AI = 5,
        AO = 6,
        AIAO = 7,
        Special = 8
    }
}
