/*
 * Fills placeholders into status messages and passes them to subscribers through the NewStatus and
 * Cleared events.
 */
using System;

namespace TelecontrolCore.Data.Status
{
    internal class CStatusLogging : IStatusLogging
    {
        public void AddStatus(ENUM_MSG_TYPE eType, object oSource, string sMessage, string sReplaceText1 = "", string sReplaceText2 = "", string sReplaceText3 = "")
        {
            // Placeholders ###1 to ###3 are replaced in turn; any left unused get the empty
            // default and vanish from the message.
            sMessage = sMessage.Replace("###1", sReplaceText1);
            sMessage = sMessage.Replace("###2", sReplaceText2);
            sMessage = sMessage.Replace("###3", sReplaceText3);

            // Without subscribers the message is dropped.
            if (NewStatus != null)
                NewStatus(eType, oSource, sMessage);
        }

        public void Clear()
        {
            if (Cleared != null)
                Cleared();
        }

        public event NewStatus_EventHandler NewStatus;
        public event Action Cleared;        
    }
}
