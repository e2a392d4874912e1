/*
 * Two checks on shared core data: a UDINT value check must accept numbers above the signed 32-bit
 * range, and a language entry with text but no tooltip must give a null tooltip even when a
 * placeholder value is passed.
 */
using System.Xml;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.PropertyModel.SubClasses;
using Xunit;

namespace Telecontrol.Tests.Core
{
    [Collection("Settings")]
    public class PropertyAndLanguageTests
    {
        [Fact]
        public void NumericCheckTakesTheWholeUnsignedRange()
        {
            var value = new CPropValue { Type = "UDINT", Min = "0", Max = "4294967295" };

            // 4000000000 is above int.MaxValue (2147483647) but inside 0..4294967295, and the
            // empty result is what the test expects for an accepted value.
            Assert.Equal(string.Empty, value.CheckValue("4000000000"));
        }

        [Fact]
        public void EntryWithoutTooltipGivesNoTooltipAlsoWithPlaceholders()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Language><Item InternName=\"testNoTooltip\"><en><Text>Pump ###1</Text></en></Item></Language>");
            CLanguageModel.ReadLanguage(doc.DocumentElement);
            string language = CDataManager.AppProperties.CurrentLangTag;
            try
            {
                // The language tag is global, so the value read before the try is put back in the
                // finally block.
                CDataManager.AppProperties.CurrentLangTag = "en";
                Assert.Null(CLanguageModel.GetToolTip("testNoTooltip", "1"));
            }
            finally
            {
                CDataManager.AppProperties.CurrentLangTag = language;
            }
        }
    }
}
