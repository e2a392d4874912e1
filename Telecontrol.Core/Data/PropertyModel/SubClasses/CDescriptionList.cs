/*
 * Stores per-language text and tooltip entries for a property and returns the entry whose Tag
 * matches the application's current language tag, ignoring case.
 */
using System.Collections.Generic;

namespace TelecontrolCore.Data.PropertyModel.SubClasses
{
    public class CDescriptionList : List<CPropDescription>
    {
        /// <summary>Returns the text of the current language tag</summary>
        public   string GetText()
        {
            // Find returns the first matching entry. With no match the result is an empty string
            // rather than null. An entry with a null Tag that is reached before a match throws.
            CPropDescription cDesc = Find(x => x.Tag.ToUpper() == CDataManager.AppProperties.CurrentLangTag.ToUpper());
            if (cDesc != null)
            {
                return cDesc.Text;
            }
            return string.Empty;
        }

        /// <summary>Returns the tooltip of the current language tag</summary>
        public   string GetTooltip()
        {
            CPropDescription cDesc = Find(x => x.Tag.ToUpper() == CDataManager.AppProperties.CurrentLangTag.ToUpper());
            if (cDesc != null)
            {
                return cDesc.Tooltip;
            }
            return string.Empty;
        }
    }

    public class CPropDescription
    {
        public   string Tag { get; set; }
        public   string Tooltip { get; set; }
        public   string Text { get; set; }
        /// <summary>
        /// Clone copies the three strings into a new instance.
        /// </summary>
        public   object Clone()
        {
            return new CPropDescription()
            {
                Tooltip = this.Tooltip,
                Text = this.Text,
                Tag = this.Tag
            };
        }
    }
}
