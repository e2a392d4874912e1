/*
 * Kinds of change reported for mapping data: Add (0) or Delete (1).
 */
namespace TelecontrolCore.Data.Mapping
{
    public enum UpdateReason
    {
        Add = 0,
        Delete = 1
    }
}
