/*
 * Result of comparing boot project versions, with Equal as 0 and Error as 4.
 */
namespace TelecontrolCore.Data.SSH
{
    public enum Enum_Bootproject_Version
    {
        Equal = 0,
        NewPatch = 1,
        NewVersion = 2,
        OldVersion = 3,
        Error = 4
    }
}
