/*
 * Covers two kinds of core behaviour: how variable names are turned into legal identifiers, and a
 * round trip of the application settings and the layout through their files under the common
 * application data folder. The round trip writes the real files, so it first saves their content.
 * At the end it either rewrites each file or deletes it, which also returns a machine that had no
 * files to the state it was in.
 */
using System;
using System.IO;
using TelecontrolCore.Data.AppProperties;
using TelecontrolCore.Data.Plausibility;
using Xunit;

namespace Telecontrol.Tests.Core
{
    [Collection("Settings")]
    public class SettingsAndNamesTests
    {
        /// <summary>
        /// One case for each rule: a keyword ('time', 'END_IF') gets a leading underscore, spaces
        /// and '!' are removed, a leading digit gets an underscore, and a legal name comes back
        /// unchanged.
        /// </summary>
        [Theory]
        [InlineData("time", "_time")]
        [InlineData("END_IF", "_END_IF")]
        [InlineData("Pump 1!", "Pump1")]
        [InlineData("1st_Pump", "_1st_Pump")]
        [InlineData("Pump_1", "Pump_1")]
        public void VariableNamesAvoidKeywordsAndSpecialCharacters(string name, string expected)
        {
            Assert.Equal(expected, CCheckKeywords.Check_VarName(name));
        }

        [Fact]
        public void SettingsAndLayoutAreWrittenAndReadBack()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"OBLERIO Software\TelecontrolCore\");
            string settings = folder + "WTCC.ini", layout = folder + "WTCCLayout.ini";
            // Null marks a file that did not exist, so Restore deletes that file instead of
            // leaving an empty one behind.
            string oldSettings = File.Exists(settings) ? File.ReadAllText(settings) : null;
            string oldLayout = File.Exists(layout) ? File.ReadAllText(layout) : null;
            try
            {
                var written = new CAppProperties
                {
                    WindowPos_Top = 12.5, WindowPos_Width = 800, WindowPos_Maximized = true,
                    CurrentLangTag = "de", SelectedConnection = "device", PreselectAIType = 3,
                    Preselect60870MeasureCtl = 2, ShowOnlyVarnames = true, MappingViewIx = 1
                };
                written.ConnectionList.Add(new CConnectionPara("127.0.0.1", "admin", "s3cret"));
                written.Save();
                written.SaveLayout("<Layout><Pane Name=\"Tree\" /></Layout>");
                // This second layout is not XML and must not replace the first one: the read below
                // still expects the XML text.
                written.SaveLayout("not xml");

                // This is a separate instance, so every value checked below must have been loaded
                // from the files that Save and SaveLayout wrote.
                var read = new CAppProperties();
                Assert.Equal(12.5, read.WindowPos_Top);
                Assert.Equal(800, read.WindowPos_Width);
                Assert.True(read.WindowPos_Maximized);
                Assert.Equal("de", read.CurrentLangTag);
                Assert.Equal("device", read.SelectedConnection);
                Assert.Equal(3, read.PreselectAIType);
                Assert.Equal(2, read.Preselect60870MeasureCtl);
                Assert.True(read.ShowOnlyVarnames);
                Assert.Equal(1, read.MappingViewIx);
                CConnectionPara connection = Assert.Single(read.ConnectionList);
                Assert.Equal(("127.0.0.1", "admin", "s3cret"), (connection.IPAddress, connection.User, connection.Password));
                // The password comes back intact but must not appear in the file as written text,
                // so Save stores it in some other form.
                Assert.DoesNotContain("s3cret", File.ReadAllText(settings));
                Assert.Equal("<Layout><Pane Name=\"Tree\" /></Layout>", read.ReadLayout());
            }
            finally
            {
                Restore(settings, oldSettings);
                Restore(layout, oldLayout);
            }
        }

        /// <summary>
        /// A null content means the file did not exist before the test.
        /// </summary>
        private static void Restore(string file, string content)
        {
            if (content == null) File.Delete(file); else File.WriteAllText(file, content);
        }
    }
}
