/*
 * Defines an IEC 60870 ASDU tree node whose address is held in either ASDUAdr_2Byte or
 * ASDUAdr_1Byte. ASDUAddress reads the visible one and prefers the two-byte property.
 * ChangeASDUAddr writes whichever one exists, with the same preference. The display text
 * "[address] Name {Comment}" is rebuilt at construction, on a language change, and when either
 * address property, Comment or ASDUAddrLen changes. When the node gets a CServer60870_104E1 or
 * CServer60870_104E2 parent, its one-byte address property is removed.
 */
namespace TelecontrolCore.Data.Protocol.IEC60870
{
    using System;
    using TelecontrolCore.Data;
    using TelecontrolCore.Data.Protocol.Basic;
    using TelecontrolCore.Data.PropertyModel;

    internal class CASDULayer : CBaseElement
    {
        #region Public Properties

        public override bool CanExportAsCSV
        {
            get
            {
                // CSV export is offered only while the node holds at least one property.
                return this.Properties.Count > 0;
            }
        }

        public int ASDUAddress
        {
            get
            {
                // Only a property that exists and is not invisible counts. If neither qualifies
                // the result is 0, which the text shows as [00000].
                if (this.Properties.Exists(x => x.Name == "ASDUAdr_2Byte" && x.VisualBehavior.IsInvisible == false))
                {
                    return this.GetPropertyValueByName<int>("ASDUAdr_2Byte");
                }

                if (this.Properties.Exists(x => x.Name == "ASDUAdr_1Byte" && x.VisualBehavior.IsInvisible == false))
                {
                    return this.GetPropertyValueByName<int>("ASDUAdr_1Byte");
                }

                return 0;
            }
        }

        #endregion Public Properties

        #region Public Constructors

        public CASDULayer()
        {
            ImageName = "ASDU.png";
            IsTreeViewMember = true;
            Protocol = CPropertyModel.Protocol.IEC60870;
            GetMyProperties();

            PropertyChanged += Event_PropertyChanged;
            // Runs after the base class has set the bare description of the new language, and
            // builds the numbered text from it again.
            CDataManager.AppProperties.CurrentLanguageChanged += (sender, e) => this.SetText();
            ParentChanged += Event_ParentChanged;
            this.SetText();
        }

        #endregion Public Constructors

        #region Public Methods

        public void ChangeASDUAddr(int iAddr)
        {
            // Chooses by existence alone, not visibility, so when both properties exist only
            // ASDUAdr_2Byte is written. The value is passed as its decimal string.
            if (this.Properties.Exists(x => x.Name == "ASDUAdr_2Byte"))
            {
                this.SetProperty("ASDUAdr_2Byte", iAddr.ToString());
            }
            else if (this.Properties.Exists(x => x.Name == "ASDUAdr_1Byte"))
            {
                this.SetProperty("ASDUAdr_1Byte", iAddr.ToString());
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void Event_PropertyChanged(CProperty cProperty, string sNewValue, string sLastValue)
        {
            // ASDUAddrLen is watched together with the values the text is built from, so the
            // bracketed address is refreshed when the address length setting changes.
            if (cProperty.Name == "ASDUAdr_1Byte"
                || cProperty.Name == "ASDUAdr_2Byte"
                || cProperty.Name == "Comment"
                || cProperty.Name == "ASDUAddrLen")
            {
                SetText();
            }
        }

        private void SetText()
        {
            // Example: address 5 with an empty comment gives "[00005] " plus Name. A comment "x"
            // appends " {x}". A null or empty comment adds nothing.
            var sComment = this.GetPropertyValueByName<string>("Comment");

            // Set asdu addr
            this.Text = "[" + ASDUAddress.ToString("D5") + "]";

            //// Set asdu name
            this.Text = this.Text + " " + Name;

            // Set asdu comment
            this.Text = this.Text + (String.IsNullOrEmpty(sComment) ? "" : " {" + sComment + "}");
        }

        /// <summary>
        /// We have to remove the singleproperty "ASDUAdr_1Byte" cause we dont need it in 104
        /// because only 2 Byte for ASDU Address, 101 uses 1 Byte
        /// </summary>
        /// <param name="obj">The parent element</param>
        private void Event_ParentChanged(IBaseElement obj)
        {
            // Compares exact runtime types, so a CServer60870_101 parent, or any type derived from
            // the two 104 servers, leaves both address properties in place.
            if (obj.GetType() == typeof(CServer60870_104E1) ||
                obj.GetType() == typeof(CServer60870_104E2))
            {
                if (this.Properties.Exists(x => x.Name == "ASDUAdr_1Byte"))
                {
                    // Nothing adds the property back if the node later moves to another parent.
                    // From then on only ASDUAdr_2Byte is read and written.
                    this.Properties.RemoveAll(x => x.Name == "ASDUAdr_1Byte");
                }
            }
        }

        #endregion Private Methods

        #region Clone

        public override object Clone()
        {
            // Starts from a newly constructed CASDULayer with its own handlers and properties,
            // then hands it to the inherited Clone(cNew) overload.
            CASDULayer cNew = new CASDULayer();
            Clone(cNew);
            return cNew;
        }

        #endregion Clone
    }
}
