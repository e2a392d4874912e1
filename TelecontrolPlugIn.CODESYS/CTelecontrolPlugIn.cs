using System;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Mapping.Read;
using TelecontrolCore.View.UserInterface;

namespace TelecontrolPlugIn.CODESYS
{
    /// <summary>
    /// The class the host creates: starts the configurator on the host's primary project and active
    /// application, joins the variable check and the input assistant to the host, regenerates the
    /// host's task, program and GVL on every change, and hands the host its ribbon tab and views.
    /// </summary>
    public class CTelecontrolPlugIn
    {
        /// <summary>
        /// The caption of the input assistant page that lists the variables.
        /// </summary>
        private const string C_INPUTASSISTANT_CATEGORY = "Variables";

        public CTelecontrolPlugIn()
        {
            var cPrimaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            Guid guidApplication = cPrimaryProject.ActiveApplication;

            CDataManager.PlugInActive = true;
            CDataManager.StartUp();

            var cInputAssistant = new CInputAssistant(ComponentManager.Singleton, guidApplication, cPrimaryProject.Handle);
            TelecontrolCore.Data.CODESYS.CAutomationPlatform.CheckCODESYSVariable = new CVariableExpression(ComponentManager.Singleton, guidApplication).CheckVariable;
            TelecontrolCore.Data.CODESYS.CAutomationPlatform.F2InputAssistent = sType => cInputAssistant.InvokeInputAssistant(C_INPUTASSISTANT_CATEGORY, sType);

            // A new CCode each time, since an instance keeps the properties it collected.
            CDataManager.IsDirtyChanged += () => new CCode().GenerateCode(ComponentManager.Singleton, guidApplication);
        }

        /// <summary>
        /// The host hands on its hardware configuration: a headStation element with the modules of
        /// its kbusConfiguration/moduleList. They replace the modules of the current mapping (the
        /// local variables stay), and the signal mapping follows.
        /// </summary>
        public void ReadHeadStation(string sXML)
        {
            CDataManager.MappingList.Current.ReadFromXML(sXML, CDataManager.StatusLogging);
        }

        /// <summary>
        /// The host's module catalog hands on one module element at a time; it is added to the
        /// current mapping after the selected module.
        /// </summary>
        public Action<string> AddModuleProperty { get; } = new CReadFromModuleCatalog().AddModuleProperty;

        /// <summary>
        /// The host calls this when it closes.
        /// </summary>
        public void ShutDown()
        {
            CDataManager.ShutDown();
        }

        /// <summary>
        /// The Telecontrol tab, for the host's own ribbon.
        /// </summary>
        public ActiproSoftware.Windows.Controls.Ribbon.Controls.Tab CreateTabTelecontrol()
        {
            return new UIRibbonEC().TabTelecontrol;
        }

        /// <summary>
        /// The four views, for the host's windows. The project tree, the signal mapping and the
        /// status log join their view models themselves; the property box shows the selected
        /// element of the current project.
        /// </summary>
        public UIProjectTree CreateProjectTree() { return new UIProjectTree(); }
        public UIPropertyBox CreatePropertyBox() { return new UIPropertyBox { ListEvent = CDataManager.ProjectList.Current }; }
        public UISignalMapping CreateSignalMapping() { return new UISignalMapping(); }
        public UIStatusLogging CreateStatusLogging() { return new UIStatusLogging(); }
    }
}
