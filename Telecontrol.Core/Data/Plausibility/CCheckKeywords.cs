/*
 * Turns an arbitrary string into a usable variable name. Check_VarName keeps only ASCII letters,
 * digits and underscores, then Check_CODESYSKeyWords prefixes an underscore when the result equals
 * a listed keyword. Finally an underscore is prefixed when the name starts with a digit. No listed
 * keyword starts with a digit, and a keyword-prefixed name starts with '_', so at most one
 * underscore is ever added.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TelecontrolCore.Data.Plausibility
{
    /// <summary>This class is used for checking the given value for some special chars or
    /// for overlapping with CODESYS keywords</summary>
    internal static class CCheckKeywords
    {
        /// <summary>Check for allowed characters and returns the result of this checking</summary>
        public static string Check_VarName(string sValue)
        {
            /// remove special chars
            string sFinalValue = string.Empty;
            // Each char is compared by its UTF-16 code. Accented or other non-ASCII letters are
            // dropped along with spaces, hyphens and dots. A null sValue throws in the foreach,
            // and an empty one returns empty.
            int iCharNr = 0;
            foreach (char cchar in sValue)
            {
                iCharNr = cchar;
                if (iCharNr >= 48 && iCharNr <= 57) // 0-9
                    sFinalValue += cchar;
                else if (iCharNr >= 65 && iCharNr <= 90) // A-Z
                    sFinalValue += cchar;
                else if (iCharNr == 95) //_ for tag
                    sFinalValue += cchar;
                else if (iCharNr >= 97 && iCharNr <= 122) // a-z
                    sFinalValue += cchar;
            }

            // The keyword check runs on the stripped name, so "AND " becomes "_AND", and "END-IF"
            // becomes "ENDIF", which is not in the list and gets no prefix.
            sFinalValue = Check_CODESYSKeyWords(sFinalValue);

            /// could start with a number
            if (!string.IsNullOrEmpty(sFinalValue) &&
                double.TryParse(sFinalValue.Substring(0, 1), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double value))
                sFinalValue = "_" + sFinalValue;

            // Example: "3-Phase L1" strips to "3PhaseL1", is not a keyword and starts with a
            // digit, so the result is "_3PhaseL1". Input made only of dropped characters, such as
            // "-- ", yields an empty string.
            return sFinalValue;
        }

        /// <summary>Checks if the given value is one of following list
        /// and returns it with '_' at the beginning</summary>
        private static string Check_CODESYSKeyWords(string sValue)
        {
            // The list is rebuilt on every call. It includes the single letters R and S, so a
            // variable named "s" or "r" becomes "_s" or "_r". Type names such as INT, REAL and
            // TIME are listed too, so a signal simply called "Time" is returned as "_Time".
            List<string> liCODESysKeyWords = new List<string>();
            liCODESysKeyWords.Add("ABS");
            liCODESysKeyWords.Add("ACOS");
            liCODESysKeyWords.Add("ACTION");
            liCODESysKeyWords.Add("ADD");
            liCODESysKeyWords.Add("ADR");
            liCODESysKeyWords.Add("ADRINST");
            liCODESysKeyWords.Add("AND");
            liCODESysKeyWords.Add("ANDN");
            liCODESysKeyWords.Add("ARRAY");
            liCODESysKeyWords.Add("ASIN");
            liCODESysKeyWords.Add("AT");
            liCODESysKeyWords.Add("ATAN");
            liCODESysKeyWords.Add("BITADR");
            liCODESysKeyWords.Add("BOOL");
            liCODESysKeyWords.Add("BY");
            liCODESysKeyWords.Add("BYTE");
            liCODESysKeyWords.Add("CAL");
            liCODESysKeyWords.Add("CALC");
            liCODESysKeyWords.Add("CALCN");
            liCODESysKeyWords.Add("CASE");
            liCODESysKeyWords.Add("CONSTANT");
            liCODESysKeyWords.Add("COS");
            liCODESysKeyWords.Add("DATE");
            liCODESysKeyWords.Add("DINT");
            liCODESysKeyWords.Add("DIV");
            liCODESysKeyWords.Add("DO");
            liCODESysKeyWords.Add("DT");
            liCODESysKeyWords.Add("DWORD");
            liCODESysKeyWords.Add("ELSE");
            liCODESysKeyWords.Add("ELSIF");
            liCODESysKeyWords.Add("END_ACTION");
            liCODESysKeyWords.Add("END_CASE");
            liCODESysKeyWords.Add("END_FOR");
            liCODESysKeyWords.Add("END_FUNCTION");
            liCODESysKeyWords.Add("END_FUNCTION_BLOCK");
            liCODESysKeyWords.Add("END_IF");
            liCODESysKeyWords.Add("END_PROGRAM");
            liCODESysKeyWords.Add("END_REPEAT");
            liCODESysKeyWords.Add("END_STRUCT");
            liCODESysKeyWords.Add("END_TYPE");
            liCODESysKeyWords.Add("END_VAR");
            liCODESysKeyWords.Add("END_WHILE");
            liCODESysKeyWords.Add("EQ");
            liCODESysKeyWords.Add("EXIT");
            liCODESysKeyWords.Add("EXP");
            liCODESysKeyWords.Add("EXPT");
            liCODESysKeyWords.Add("FALSE");
            liCODESysKeyWords.Add("FOR");
            liCODESysKeyWords.Add("FUNCTION");
            liCODESysKeyWords.Add("FUNCTION_BLOCK");
            liCODESysKeyWords.Add("GE");
            liCODESysKeyWords.Add("GT");
            liCODESysKeyWords.Add("IF");
            liCODESysKeyWords.Add("INDEXOF");
            liCODESysKeyWords.Add("INI");
            liCODESysKeyWords.Add("INT");
            liCODESysKeyWords.Add("JMP");
            liCODESysKeyWords.Add("JMPC");
            liCODESysKeyWords.Add("JMPCN");
            liCODESysKeyWords.Add("LD");
            liCODESysKeyWords.Add("LDN");
            liCODESysKeyWords.Add("LE");
            liCODESysKeyWords.Add("LIMIT");
            liCODESysKeyWords.Add("LINT");
            liCODESysKeyWords.Add("LN");
            liCODESysKeyWords.Add("LOG");
            liCODESysKeyWords.Add("LREAL");
            liCODESysKeyWords.Add("LT");
            liCODESysKeyWords.Add("LWORD");
            liCODESysKeyWords.Add("MAX");
            liCODESysKeyWords.Add("MIN");
            liCODESysKeyWords.Add("MOD");
            liCODESysKeyWords.Add("MOVE");
            liCODESysKeyWords.Add("MUL");
            liCODESysKeyWords.Add("MUX");
            liCODESysKeyWords.Add("NE");
            liCODESysKeyWords.Add("NOT");
            liCODESysKeyWords.Add("OF");
            liCODESysKeyWords.Add("OR");
            liCODESysKeyWords.Add("ORN");
            liCODESysKeyWords.Add("PERSISTENT");
            liCODESysKeyWords.Add("POINTER");
            liCODESysKeyWords.Add("PROGRAM");
            liCODESysKeyWords.Add("R");
            liCODESysKeyWords.Add("READ_ONLY");
            liCODESysKeyWords.Add("READ_WRITE");
            liCODESysKeyWords.Add("REAL");
            liCODESysKeyWords.Add("REPEAT");
            liCODESysKeyWords.Add("RET");
            liCODESysKeyWords.Add("RETAIN");
            liCODESysKeyWords.Add("RETC");
            liCODESysKeyWords.Add("RETCN");
            liCODESysKeyWords.Add("RETURN");
            liCODESysKeyWords.Add("ROL");
            liCODESysKeyWords.Add("ROR");
            liCODESysKeyWords.Add("S");
            liCODESysKeyWords.Add("SEL");
            liCODESysKeyWords.Add("SHL");
            liCODESysKeyWords.Add("SHR");
            liCODESysKeyWords.Add("SIN");
            liCODESysKeyWords.Add("SINT");
            liCODESysKeyWords.Add("SIZEOF");
            liCODESysKeyWords.Add("SQRT");
            liCODESysKeyWords.Add("ST");
            liCODESysKeyWords.Add("STN");
            liCODESysKeyWords.Add("STRING");
            liCODESysKeyWords.Add("STRUCT");
            liCODESysKeyWords.Add("SUB");
            liCODESysKeyWords.Add("TAN");
            liCODESysKeyWords.Add("THEN");
            liCODESysKeyWords.Add("TIME");
            liCODESysKeyWords.Add("TO");
            liCODESysKeyWords.Add("TOD");
            liCODESysKeyWords.Add("TRUE");
            liCODESysKeyWords.Add("TRUNC");
            liCODESysKeyWords.Add("TYPE");
            liCODESysKeyWords.Add("UDINT");
            liCODESysKeyWords.Add("UINT");
            liCODESysKeyWords.Add("ULINT");
            liCODESysKeyWords.Add("UNTIL");
            liCODESysKeyWords.Add("USINT");
            liCODESysKeyWords.Add("VAR");
            liCODESysKeyWords.Add("VAR_ACCESS");
            liCODESysKeyWords.Add("VAR_CONFIG");
            liCODESysKeyWords.Add("VAR_EXTERNAL");
            liCODESysKeyWords.Add("VAR_GLOBAL");
            liCODESysKeyWords.Add("VAR_IN_OUT");
            liCODESysKeyWords.Add("VAR_INPUT");
            liCODESysKeyWords.Add("VAR_OUTPUT");
            liCODESysKeyWords.Add("WHILE");
            liCODESysKeyWords.Add("WORD");
            liCODESysKeyWords.Add("WSTRING");
            liCODESysKeyWords.Add("XOR");
            liCODESysKeyWords.Add("XORN");

            // Only an exact whole-word match counts, so "ANDX" or "MY_INT" pass unchanged. The
            // input is upper-cased for the comparison, but the returned name keeps its original
            // casing: "and" becomes "_and".
            if (liCODESysKeyWords.Exists(x => x == sValue.ToUpper()))
            {
                return "_" + sValue;
            }
            return sValue;
        }
    }
}
