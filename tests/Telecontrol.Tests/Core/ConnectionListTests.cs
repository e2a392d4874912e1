/*
 * Checks that the connect wizard's Continue command appends the entered address to the shared
 * connection list and drops the oldest entry once ten are held. The test changes the live list
 * from CDataManager.AppProperties, so it keeps a copy and puts the old content back at the end,
 * leaving the list unchanged for the other Settings tests.
 */
using System.Collections.Generic;
using System.Linq;
using TelecontrolCore.Data;
using TelecontrolCore.Data.AppProperties;
using TelecontrolCore.ViewModel.Wizard;
using Xunit;

namespace Telecontrol.Tests.Core
{
    // The settings and CDataManager are shared, so these classes run one after another.
    [Collection("Settings")]
    public class ConnectionListTests
    {
        [Fact]
        public void WizardKeepsTheTenNewestConnectionsWhenOneIsAdded()
        {
            List<CConnectionPara> connections = CDataManager.AppProperties.ConnectionList;
            // The copy is needed because the list itself is cleared and refilled below; the
            // finally block restores from it even when an assertion fails.
            var saved = new List<CConnectionPara>(connections);
            try
            {
                connections.Clear();
                for (int i = 0; i < 10; i++)
                {
                    connections.Add(new CConnectionPara("device-" + i, i % 2 == 0 ? "root" : "admin", "pw"));
                }

                var wizard = new CUIWizard02_Connect_ViewModel { IPAddess = "device-new" };
                wizard.Command_Continue.Execute(null);

                Assert.Equal(10, connections.Count);
                // Ten entries plus the new one would make eleven, so device-0, the first one
                // added, must be the entry that was dropped.
                Assert.Equal("device-1", connections.First().IPAddress);
                Assert.Equal("device-new", connections.Last().IPAddress);
            }
            finally
            {
                connections.Clear();
                connections.AddRange(saved);
            }
        }
    }
}
