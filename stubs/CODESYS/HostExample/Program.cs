// Example host for the CODESYS stand-in: a primary project with one application that declares a few
// variables, the plug-in's library in the repository, a head station and a catalog module handed to the
// plug-in, and a window whose ribbon takes the Telecontrol plug-in's tab and which shows its views.
using System;
using System.Windows;
using System.Windows.Controls;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.LibManObject;
using ActiproSoftware.Windows.Controls.Ribbon;
using TelecontrolPlugIn.CODESYS;

static class Program
{
    [STAThread]
    static void Main()
    {
        Guid application = SystemInstances.Engine.Projects.CreatePrimaryProject("Example").AddApplication("Application");
        ManagedLibraryManager.Install("OblerioAppRTU", "1.0.0.0");

        // Inputs of the program are taken for monitor points, its other variables for commands.
        PrecompileContext declared = SystemInstances.LanguageModelMgr.GetPrecompileContext(application);
        declared.Declare("PLC_PRG.xDoorContact", TypeClass.Bool, IdentifierInfoFlag.InputVar, Operator.Program);
        declared.Declare("PLC_PRG.iTemperature", TypeClass.Int, IdentifierInfoFlag.InputVar, Operator.Program);
        declared.Declare("PLC_PRG.rPressure", TypeClass.Real, IdentifierInfoFlag.InputVar, Operator.Program);
        declared.Declare("PLC_PRG.xPump", TypeClass.Bool, IdentifierInfoFlag.None, Operator.Program);
        declared.Declare("PLC_PRG.diSetpoint", TypeClass.DInt, IdentifierInfoFlag.None, Operator.Program);

        var app = new Application();
        var plugIn = new CTelecontrolPlugIn();
        app.Exit += (s, e) => plugIn.ShutDown();

        plugIn.ReadHeadStation(
            "<headStation articleNo=\"0750-8202\"><kbusConfiguration><moduleList>" +
            "<module orderNumber=\"0750-0402\"><parameterList><parameter><subElementList>" +
            "<subElement iecAddress=\"%IX1.00\" description=\"DI 1\"/><subElement iecAddress=\"%IX1.01\" description=\"DI 2\"/>" +
            "</subElementList></parameter></parameterList></module>" +
            "<module orderNumber=\"0750-0504\"><parameterList><parameter><subElementList>" +
            "<subElement iecAddress=\"%QX0.00\" description=\"DO 1\"/><subElement iecAddress=\"%QX0.01\" description=\"DO 2\"/>" +
            "</subElementList></parameter></parameterList></module>" +
            "<module orderNumber=\"0750-0467\"><parameterList>" +
            "<parameter iecAddress=\"%IW1\" baseType=\"int\" description=\"AI 1\"/><parameter iecAddress=\"%IW2\" baseType=\"int\" description=\"AI 2\"/>" +
            "</parameterList></module>" +
            "<module orderNumber=\"0750-0550\"><parameterList>" +
            "<parameter iecAddress=\"%QW1\" baseType=\"int\" description=\"AO 1\"/><parameter iecAddress=\"%QW2\" baseType=\"int\" description=\"AO 2\"/>" +
            "</parameterList></module>" +
            "</moduleList></kbusConfiguration></headStation>");
        plugIn.AddModuleProperty(
            "<module orderNumber=\"0750-0400\"><signals>" +
            "<signal AddressType=\"i\" dataType=\"bool\" description=\"DI 1\"/><signal AddressType=\"i\" dataType=\"bool\" description=\"DI 2\"/>" +
            "</signals></module>");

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
