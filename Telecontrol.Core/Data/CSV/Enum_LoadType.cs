/*
 * Three choices for loading CSV data, with Cancel as 0.
 */
namespace TelecontrolCore.Data.CSV
{
    public enum Enum_LoadType
    {
        Cancel = 0,
        Suspend = 1,
        Replace = 2
    }
}
