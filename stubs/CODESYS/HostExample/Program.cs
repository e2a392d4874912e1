// Example host for the CODESYS stand-in: a primary project with one application, and a window whose
// ribbon takes the Telecontrol plug-in's tab and which shows the plug-in's views.
using System;
using System.Windows;
using System.Windows.Controls;
using _3S.CoDeSys.Core;
using ActiproSoftware.Windows.Controls.Ribbon;
using TelecontrolPlugIn.CODESYS;

static class Program
{
    [STAThread]
    static void Main()
    {
        SystemInstances.Engine.Projects.CreatePrimaryProject("Example").AddApplication("Application");

        var app = new Application();
        var plugIn = new CTelecontrolPlugIn();
        app.Exit += (s, e) => plugIn.ShutDown();

        var ribbon = new Ribbon();
        ribbon.Tabs.Add(plugIn.CreateTabTelecontrol());

        var dock = new DockPanel();
        void Place(FrameworkElement view, Dock side, double size)
        {
            if (side == Dock.Top || side == Dock.Bottom) view.Height = size; else view.Width = size;
            DockPanel.SetDock(view, side);
            dock.Children.Add(view);
        }
        Place(ribbon, Dock.Top, double.NaN);
        Place(plugIn.CreateStatusLogging(), Dock.Bottom, 150);
        Place(plugIn.CreateProjectTree(), Dock.Left, 250);
        Place(plugIn.CreatePropertyBox(), Dock.Right, 350);
        dock.Children.Add(plugIn.CreateSignalMapping());

        app.Run(new Window { Title = "CODESYS host example", Width = 1280, Height = 800, Content = dock });
    }
}
