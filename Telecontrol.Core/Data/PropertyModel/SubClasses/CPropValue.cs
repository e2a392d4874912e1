/*
 * Holds one property value as a string, together with the type name, limits and default that
 * govern it. Setting Value raises PropChanged and then ValueChanged with the new and old values,
 * even when the value is unchanged. Validation is dispatched on the upper-cased Type. The
 * IDataErrorInfo indexer covers only IP, TIME and STRING and stores its result in Error, while
 * CheckValue covers every type and just returns the message. Each check returns an empty string
 * for a valid value and a localized message otherwise; the numeric checks throw instead when Min
 * or Max cannot be parsed.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.Data.PropertyModel.SubClasses
{
    public   class CPropValue : CBaseViewModel, IDataErrorInfo, ICloneable
    {
        /// <summary>Identifies if the property is editable</summary>
        public   bool IsEditable { get; set; } = true;
        /// <summary>Identifies if the property should be saved</summary>
        public   bool Save { get; set; }
        public   CPropertyModel.CEnum ReferencedEnum { get; set; }

        private string _Value;
        public   string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                string sOldValue = _Value;
                _Value = value;
                PropChanged(nameof(Value));
                // ValueChanged is invoked with a null sender. Handlers get the new value first and
                // the previous one second.
                ValueChanged?.Invoke(null, value, sOldValue);
            }

        }
        public   string Default { get; set; }
        public   string Type { get; set; }
        public   string TypeDir { get; set; }
        public   string Min { get; set; }
        public   string Max { get; set; }
        public   bool IsVariable { get; set; }

        public   event CProperty.ValueChangedEventHandler ValueChanged;

        #region Clone

        public   object Clone()
        {
            // Value is assigned through its setter, but the new instance has no ValueChanged
            // subscribers yet, so only PropChanged fires.
            return new CPropValue()
            {
                Value = this.Value,
                Default = this.Default,
                Type = this.Type,
                TypeDir = this.TypeDir,
                Min = this.Min,
                Max = this.Max,
                Save = this.Save,
                IsVariable = this.IsVariable,
                IsEditable = this.IsEditable
            };
        }

        #endregion

        #region Error check

        //Error
        //  _Error is empty if property has no error
        //  _Error is an error message if an error exists

        private string _Error = string.Empty;
        public   string Error { get { return _Error; } }
        public   string this[string columnName]
        {
            // columnName is ignored, so the same check runs for whichever property the binding
            // asks about. Type must not be null, since ToUpper is called on it.
            get
            {
                switch (this.Type.ToUpper())
                {
                    case "IP":
                        _Error = this.Check_IP(this.Value);
                        break;
                    case "TIME":
                        _Error = this.Check_Time(this.Value);
                        break;
                    case "STRING":
                        _Error = this.Check_String(this.Value);
                        break;
                    // ENUM, BOOL and the numeric types are not validated through this indexer and
                    // always report no error here.
                    default:
                        _Error = string.Empty;
                        break;
                }
                // Raising Error lets bindings on the Error property refresh after each lookup.
                PropChanged(nameof(Error));
                return _Error;
            }
        }

        //Type Available
        //  Enum
        //  IP
        //  String
        //  Time
        //  Bool
        //  Byte
        //  Word
        //  Numeric

        public   string CheckValue(string sValue)
        {
            // Unlike the indexer, this checks the passed sValue rather than Value, so a candidate
            // can be tested before it is assigned.
            switch (this.Type.ToUpper())
            {
                case "ENUM":
                    return this.Check_Enum(sValue);
                case "IP":
                    return this.Check_IP(sValue);
                case "TIME":
                    return this.Check_Time(sValue);
                case "STRING":
                    return this.Check_String(sValue);
                case "BYTE":
                case "UINT":
                case "UDINT":
                case "INT":
                case "DINT":
                case "DWORD":
                case "WORD":
                    // All integer types are parsed as Int64, so the full DWORD or UDINT range fits.
                    return this.Check_Numeric(sValue);
                case "REAL":
                    return this.Check_Double(sValue);
                case "BOOL":
                    return this.Check_Bool(sValue);
                // Any unlisted type falls back to the enum check, which accepts every value when
                // ReferencedEnum is null.
                default:
                    return this.Check_Enum(sValue);
            }
        }

        //Type: IP
        //  Min, Max
        //          Dont care
        //  Value:
        //          leer
        //          String.Empty    -> MsgText
        //          Aufbau um ein IP String nach erwartung
        //              (0~255).(0~255).(0~255).(0~255)     -> ok           string.Empty
        //              *.*.*.*                             -> ok           string.Empty
        //              !(0~255).(0~255).(0~255).(0~255)    -> error        MsgText
        private   string Check_IP(string sValue)
        {
            string sError = string.Empty;
            //is empty
            if (string.IsNullOrEmpty(sValue))
            {
                // A null or empty value fails.
                sError = CLanguageModel.GetText("msgIPStringError", sValue, "", "", "");
            }
                //does not match regex
            else if (!Regex.IsMatch(sValue, "\\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\\b") && sValue != "*.*.*.*")
            {
                sError = CLanguageModel.GetText("msgIPStringError", sValue, "", "", "");
            }
                //got more than 3 dots
            else if (sValue.Where(f => f == '.').Count() > 3)
            {
                // The dot count catches that case, since "10.0.0.1.5" has four dots. The wildcard
                // "*.*.*.*" skips the regex test and has three dots, so it passes.
                sError = CLanguageModel.GetText("msgIPStringError", sValue, "", "", "");
            }
            return sError;
        }

        //Type: Time
        //  Min, Max
        //          Validate(Value >= Min and Value <= Max)
        //  Value:  Validate(Dont care!) -> CoDeSysTime -> C#TimeSpan
        private   string Check_Time(string sValue)
        {
            string sError = string.Empty;
            try
            {
                // Min, Max and the value all go through the same CoDeSys time parser. A failure in
                // any of them, including a null or malformed Min or Max, lands in the catch and is
                // reported as a bad time string for the value.
                TimeSpan minTimeSpan = CoDeSysTime_To_TimeSpan(this.Min);
                TimeSpan maxTimeSpan = CoDeSysTime_To_TimeSpan(this.Max);
                TimeSpan valueTimeSpan = CoDeSysTime_To_TimeSpan(sValue);

                int nResult_Min = valueTimeSpan.CompareTo(minTimeSpan);
                int nResult_Max = valueTimeSpan.CompareTo(maxTimeSpan);

                // TimeSpan.CompareTo returns -1, 0 or 1, so this accepts Min <= value <= Max
                // inclusive. Example: Min "t#1s", Max "t#1m" and value "t#90s" give 90 seconds,
                // which is above 60, so the value gets the min-max message.
                if (!((nResult_Min == 1 || nResult_Min == 0) && (nResult_Max == -1 || nResult_Max == 0)))
                {
                    sError = CLanguageModel.GetText("msgValueErrorMinMax", sValue, this.Type, this.Min, this.Max);
                }
            }
            catch (Exception)
            {
                // The message text carries a ###1 placeholder that is replaced with the rejected
                // value.
                sError = CLanguageModel.GetText("msgTimeStringError", "", "", "", "").Replace("###1", sValue);
            }

            return sError;
        }

        //Type: String
        //  Max
        //          Length:
        //                  !Length(Value) > Max
        //  Value
        //                  Length(Value)
        private   string Check_String(string sValue)
        {
            string sError = string.Empty;

            // A Max that does not parse as an integer disables the length limit, and Min is never
            // used. Example: Max "8" rejects "Station_01" because it has 10 characters. sValue
            // must not be null when Max parses.
            if (Int32.TryParse(this.Max, out int iMax))
            {
                if (sValue.Length > iMax)
                {
                    sError = CLanguageModel.GetText("msgStringError", sValue, iMax.ToString(), "", "");
                }
            }
            return sError;
        }

        //Type:
        //   BYTE, WORD, DWORD, UINT, UDINT, INT, DINT
        //  Min, Max                Validate(Value >= Min and Value <= Max)
        //  Value                   Validate(Dont care!)
        //  Default                 Dont care!
        private   string Check_Numeric(string sValue)
        {
            string sError = string.Empty;

            // Both limits must parse as Int64. Otherwise an exception is thrown instead of an
            // error string, and CheckValue passes it on to its caller.
            bool bMin = Int64.TryParse(this.Min, out long min);
            bool bMax = Int64.TryParse(this.Max, out long max);

            if (bMin && bMax)
            {
                bool bValue = Int64.TryParse(sValue, out long value);
                if (bValue)
                {
                    // Bounds are inclusive. Example: a WORD with Min "0" and Max "65535" reports
                    // "70000" as out of range and "12a" as not numeric.
                    if (value < min || value > max)
                    {
                        sError = CLanguageModel.GetText("msgValueErrorMinMax", sValue, this.Type, this.Min, this.Max);
                    }
                }
                else
                {
                    sError = CLanguageModel.GetText("msgValueNumericError", sValue, this.Type, "", "");
                }
            }
            else
            {
                throw new Exception("Value of Min/Max are invalid of type '" + this.Type + "'. Min '" + this.Min + "'. Max: '" + this.Max + "'");
            }
            return sError;
        }

        //Type:
        //   Real
        //  Min, Max                Validate(Value >= Min and Value <= Max)
        //  Value                   Validate(Dont care!)
        //  Default                 Dont care!
        private   string Check_Double(string sValue)
        {
            string sError = string.Empty;

            // Commas are turned into dots and parsed with the "en" culture, so "1,5" and "1.5"
            // both read as 1.5. A value with a thousands separator such as "1,000.5" becomes
            // "1.000.5" and fails to parse.
            CultureInfo oFormat = new CultureInfo("en");
            // Replace is called on Min, Max and sValue before any check, so none of them may be
            // null.
            bool bMin = Double.TryParse(this.Min.Replace(",", "."), NumberStyles.Float, oFormat, out double min);
            bool bMax = Double.TryParse(this.Max.Replace(",", "."), NumberStyles.Float, oFormat, out double max);
            bool bValue = Double.TryParse(sValue.Replace(",", "."), NumberStyles.Float, oFormat, out double value);

            // Invalid limits throw as in Check_Numeric, even when the value itself parsed.
            if (bMin && bMax)
            {
                if (bValue)
                {
                    if (value < min || value > max)
                    {
                        sError = CLanguageModel.GetText("msgValueErrorMinMax", sValue, this.Type, this.Min, this.Max);
                    }
                }
                else
                {
                    sError = CLanguageModel.GetText("msgValueNumericError", sValue, this.Type, "", "");
                }
            }
            else
            {
                throw new Exception("Value of Min/Max are invalid of type '" + this.Type + "'. Min '" + this.Min + "'. Max: '" + this.Max + "'");
            }
            return sError;
        }

        //Type:
        //  Enum
        //  Value                   Validate(Value == EnumID)
        private   string Check_Enum(string sValue)
        {
            string sError = string.Empty;

            if (ReferencedEnum != null)
            {
                // The value must equal the string form of some entry ID. Without a ReferencedEnum,
                // any value is accepted.
                if (!ReferencedEnum.Entries.Exists(x => x.ID.ToString() == sValue))
                    sError = CLanguageModel.GetText("msgValueEnumError", sValue, this.Type, "", "");
            }
            return sError;
        }

        //Type:
        //  Bool
        //          Value == True or False     
        private   string Check_Bool(string sValue)
        {
            // bool.ToString gives "True" and "False", so the comparison is case-sensitive and
            // "true" or "1" is rejected. The rejection uses the numeric error message.
            if (sValue == true.ToString() || sValue == false.ToString())
            {
                return string.Empty;
            }
            return CLanguageModel.GetText("msgValueNumericError", sValue, this.Type, "", "");
        }

        #endregion

        #region Helper functions

        /// <summary> Converts from the current CoDeSys format to a .Net TimeSpan </summary>
        /// <param name="sCoDeSysTime">CoDeSys time format (t#1d2h3m4s5ms)</param>
        /// <returns> Decoded TimeSpan </returns>
        private   TimeSpan CoDeSysTime_To_TimeSpan(string sCoDeSysTime)
        {
            TimeSpan oTimeSpan = new TimeSpan(0);
            // Input is lower-cased first, so an upper-case "T#" and upper-case unit letters are
            // accepted. A null input throws here. Anything of three characters or fewer, or not
            // starting with "t#", throws below.
            sCoDeSysTime = sCoDeSysTime.ToLower();
            if (sCoDeSysTime.Length > 3)
            {
                if (sCoDeSysTime.Substring(0, 2).ToLower() == "t#") // Format von CoDeSy hat t# voran
                {
                    oTimeSpan = new TimeSpan(0);
                    string sTemp = String.Empty;
                    // Digits accumulate in sTemp until a unit letter applies them and clears the
                    // buffer. Any other character, such as '_' or '.', throws. Example:
                    // "t#1d2h3m4s5ms" gives 1 day, 2 hours, 3 minutes, 4 seconds and 5
                    // milliseconds.
                    for (int i = 2; i < sCoDeSysTime.Length; i++)
                    {
                        switch (sCoDeSysTime[i])
                        {
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                sTemp += sCoDeSysTime[i];
                                break;
                            case 'd':
                                // A unit letter with no digits before it makes Convert.ToInt32
                                // parse an empty string, which throws, and a number too large for
                                // Int32 throws as well.
                                oTimeSpan = oTimeSpan.Add(new TimeSpan(Convert.ToInt32(sTemp), 0, 0, 0, 0));
                                sTemp = String.Empty;
                                break;
                            case 'h':
                                oTimeSpan = oTimeSpan.Add(new TimeSpan(0, Convert.ToInt32(sTemp), 0, 0, 0));
                                sTemp = String.Empty;
                                break;
                            case 'm':
                                // An 'm' followed by 's' means milliseconds, and i++ skips that
                                // 's'. An 'm' followed by anything else, or at the end of the
                                // string, means minutes. Example: "t#3ms" is 3 milliseconds, while
                                // "t#3m" is 3 minutes.
                                if (i < sCoDeSysTime.Length - 1)
                                {
                                    if (sCoDeSysTime[i + 1] == 's')
                                    {
                                        oTimeSpan = oTimeSpan.Add(new TimeSpan(0, 0, 0, 0, Convert.ToInt32(sTemp)));
                                        i++;
                                    }
                                    else
                                    {
                                        oTimeSpan = oTimeSpan.Add(new TimeSpan(0, 0, Convert.ToInt32(sTemp), 0, 0));
                                    }
                                }
                                else
                                {
                                    oTimeSpan = oTimeSpan.Add(new TimeSpan(0, 0, Convert.ToInt32(sTemp), 0, 0));
                                }
                                sTemp = String.Empty;
                                break;
                            case 's':
                                oTimeSpan = oTimeSpan.Add(new TimeSpan(0, 0, 0, Convert.ToInt32(sTemp), 0));
                                sTemp = String.Empty;
                                break;
                            default:
                                throw new Exception();
                        }
                    }
                }
                else
                {
                    throw new Exception();
                }
            }
            else
            {
                throw new Exception();
            }
            return oTimeSpan;
        }

        #endregion

    }
}
