/*
 * Wraps two callbacks set from outside (their getters are private, so only this class calls them)
 * for checking a variable, opening the F2 input assistant and finding the error text for a check
 * result.
 */
using System;
using TelecontrolCore.Data.Language;

namespace TelecontrolCore.Data.CODESYS
{
    public static class CAutomationPlatform
    {
        public static Func<string, string> F2InputAssistent { private get; set; }
        public static Func<string, string, string, int> CheckCODESYSVariable { private get; set; }

        internal static int CheckVariable(string sVarName, string sDirection, string sType)
        {
            // With no checker set, the result is 1, which GetVariable_ErrorText treats as no
            // error.
            return CheckCODESYSVariable?.Invoke(sVarName, sDirection, sType) ?? 1;
        }

        internal static string ShowF2InputAssistent(string sType)
        {
            return F2InputAssistent?.Invoke(sType);
        }

        internal static string GetVariable_ErrorText(int iCheckVariableResult)
        {
            string sErrorText = string.Empty;
            if (iCheckVariableResult != 1)
            {
                // Any other result chooses a language text by number, e.g. result 3 gives the key
                // ending in '_3'.
                sErrorText = CLanguageModel.GetText("msgCheckVariable_Result_" + iCheckVariableResult.ToString());
            }
            return sErrorText;
        }
    }
}
