/*
 * Message severities, with error as 0, plus the delegate that NewStatus subscribers must match.
 */
namespace TelecontrolCore.Data.Status
{
    public enum ENUM_MSG_TYPE
    {
        ENUM_MSG_ERROR = 0,
        ENUM_MSG_WARNING = 1,
        ENUM_MSG_INFO = 2
    }
    public delegate void NewStatus_EventHandler(ENUM_MSG_TYPE eType, object oSource, string sMessage);
}
