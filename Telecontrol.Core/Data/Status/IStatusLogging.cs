/*
 * Status log contract: AddStatus takes up to three optional replacement texts that default to
 * empty; NewStatus and Cleared notify subscribers.
 */
namespace TelecontrolCore.Data.Status
{
    public interface IStatusLogging
    {
        event NewStatus_EventHandler NewStatus;
        event System.Action Cleared;

        void AddStatus(ENUM_MSG_TYPE eType, object oSource, string sMessage, string sReplaceText1 = "", string sReplaceText2 = "", string sReplaceText3 = "");

        void Clear();
    }
}
