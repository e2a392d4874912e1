/*
 * Abstract base for IEC 60870 information-object tree nodes. Each node keeps its object address in
 * three byte properties, InfoObjAdr1 to InfoObjAdr3, lowest byte first. ObjectAddr and SetText
 * assemble them into one number, and ChangeDataObjectAddr splits a number back into them. The
 * display text is rebuilt on address, comment, InfoObjAddrLen and language changes. A change to
 * any InfoObjTyp_ property stores a timestamp preselection in the shared
 * CDataManager.AppProperties. Subclasses implement ChangeDataObjectType to write a type code into
 * their own InfoObjTyp_ property from a time index and a measure index.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870.DataObject
{
    using System;
    using TelecontrolCore.Data;
    using TelecontrolCore.Data.Protocol.Basic;
    using TelecontrolCore.Data.PropertyModel;

    internal abstract class CBaseObjectServer : CBaseElement, IInfoObjectServer
    {
        #region Public Properties

        public int ObjectTypeIndex
        {
            get
            {
                // Looks the type property up by CfgTag, not by Name. Convert.ToInt32 throws
                // FormatException if its text is not a number. The result is 0 when no such
                // property exists.
                if (Properties.Exists(x => x.CfgTag == "Type"))
                {
                    return Convert.ToInt32(Properties.Find(x => x.CfgTag == "Type").Value.Value);
                }
                else
                {
                    return 0;
                }
            }
        }

        public UInt32 ObjectAddr
        {
            get
            {
                // The fourth byte is fixed at zero, so the value stays within 0 to 16777215. On a
                // little-endian machine, bytes 0x10, 0x27, 0x00 give 0x2710 = 10000.
                byte[] bArray = { GetPropertyValueByName<byte>("InfoObjAdr1"), GetPropertyValueByName<byte>("InfoObjAdr2"), GetPropertyValueByName<byte>("InfoObjAdr3"), 0x00 };
                return BitConverter.ToUInt32(bArray, 0);
            }
        }

        public override bool CanExportAsCSV
        {
            get
            {
                return false;
            }
        }

        #endregion Public Properties

        #region Public Constructors

        /// <summary>
        /// This constructor runs before each subclass constructor body, so the handlers are already
        /// attached when the subclass loads its properties and calls SetText.
        /// </summary>
        public CBaseObjectServer()
        {
            PropertyChanged += Event_PropertyChanged;
            CDataManager.AppProperties.CurrentLanguageChanged += Event_CurrentLanguageChanged;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Each subclass maps the given indexes to one code in its own InfoObjTyp_ property.
        /// Combinations a subclass does not handle leave the type unchanged.
        /// </summary>
        public abstract void ChangeDataObjectType(int iPreselectTimeIndex, int iMeasureIndex);

        public void ChangeDataObjectAddr(UInt32 uiAddr)
        {
            // All three address properties must exist, otherwise nothing is written.
            if (Properties.Exists(x => x.Name == "InfoObjAdr1") &&
                Properties.Exists(x => x.Name == "InfoObjAdr2") &&
                Properties.Exists(x => x.Name == "InfoObjAdr3"))
            {
                // Only the low three bytes are kept, so bits above 24 are dropped: 16777216 writes
                // 0, 0, 0. The bytes are written as decimal strings, so 10000 becomes "16", "39",
                // "0".
                SetProperty("InfoObjAdr1", BitConverter.GetBytes(uiAddr)[0].ToString());
                SetProperty("InfoObjAdr2", BitConverter.GetBytes(uiAddr)[1].ToString());
                SetProperty("InfoObjAdr3", BitConverter.GetBytes(uiAddr)[2].ToString());
            }
        }

        public void SetText()
        {
            byte[] bArray = new byte[4];
            var sComment = GetPropertyValueByName<string>("Comment");
            bArray[0] = GetPropertyValueByName<byte>("InfoObjAdr1");
            bArray[1] = GetPropertyValueByName<byte>("InfoObjAdr2");
            bArray[2] = GetPropertyValueByName<byte>("InfoObjAdr3");
            var uiAddr = BitConverter.ToUInt32(bArray, 0);

            // Set object addr
            Text = "[" + bArray[2] + "." + bArray[1] + "." + bArray[0] + " = " + uiAddr + "]";

            //// Set object name
            Text = Text + " " + Name;

            // Set object comment
            Text = Text + (String.IsNullOrEmpty(sComment) ? "" : " {" + sComment + "}");
        }

        #endregion Public Methods

        #region Private Methods

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            if (cProperty.Name == "InfoObjAdr1" ||
                cProperty.Name == "InfoObjAdr2" ||
                cProperty.Name == "InfoObjAdr3" ||
                cProperty.Name == "Comment" ||
                cProperty.Name == "InfoObjAddrLen")
            {
                SetText();
            }
            else
            {
                // Only properties outside the address and comment group reach this branch.
                if (cProperty.Name.StartsWith("InfoObjTyp_"))
                {
                    EditPreSelect_TimeStamp(cProperty);
                }
            }
        }

        private void Event_CurrentLanguageChanged(object sender, EventArgs e)
        {
            SetText();
        }

        private void EditPreSelect_TimeStamp(CProperty cRaiseProperty)
        {
            // Reads the property's current value, not the sNewValue argument of the event.
            string sNewValue = cRaiseProperty.Value.Value;

            // Codes 1 to 16 set the monitoring preselection to 0 for odd codes and 1 for even
            // codes, and codes 30 to 37 set it to 2. Codes 45 to 51 set the control preselection
            // to 0, and codes 58 to 64 set it to 2. Any other code changes neither, so "9" gives
            // monitoring 0 and "62" gives control 2.
            switch (sNewValue)
            {
                //// 24bit Time norm
                case "1":
                case "3":
                case "5":
                case "7":
                case "9":
                case "11":
                case "13":
                case "15":
                    CDataManager.AppProperties.Preselect60870TimestampMon = 0;
                    break;

                //// Time24bit
                case "2":
                case "4":
                case "6":
                case "8":
                case "10":
                case "12":
                case "14":
                case "16":
                    CDataManager.AppProperties.Preselect60870TimestampMon = 1;
                    break;

                //// Time56bit
                case "30":
                case "31":
                case "32":
                case "33":
                case "34":
                case "35":
                case "36":
                case "37":
                    CDataManager.AppProperties.Preselect60870TimestampMon = 2;
                    break;

                //// 24bit Time norm
                case "45":
                case "46":
                case "47":
                case "48":
                case "49":
                case "50":
                case "51":
                    CDataManager.AppProperties.Preselect60870TimestampCtl = 0;
                    break;

                //// Time56bit
                case "58":
                case "59":
                case "60":
                case "61":
                case "62":
                case "63":
                case "64":
                    CDataManager.AppProperties.Preselect60870TimestampCtl = 2;
                    break;
            }
        }

        #endregion Private Methods

        #region Clone

        public override abstract object Clone();

        /// <summary>
        /// Performs the inherited copy onto cNew and returns the same instance typed as
        /// CBaseObjectServer.
        /// </summary>
        public CBaseObjectServer Clone(CBaseObjectServer cNew)
        {
            base.Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
