using TelecontrolCore.Data.AppProperties;
using TelecontrolCore.Data.Mapping;
using TelecontrolCore.Data.Protocol;
using TelecontrolCore.Data.PropertyModel;
using TelecontrolCore.Data.Status;

using System;

namespace TelecontrolCore.Data
{

    /// <summary>
    /// Process-wide shared state: application settings, open projects, status log and the mapping
    /// list.
    /// </summary>
    public static class CDataManager
    {
        #region Consts
        public const string C_PRG_NAME = "Telecontrol Configurator";
        public const string C_PRG_VERSION = "1.0.13.2";
        public const string C_PRG_DATE = "2019-03-12";
        public const string C_PRG_GUID = "97D586C1-8DD1-48F3-880F-8853A6485540";

        public const int C_MAX_CONNECTIONS = 4;
        public const int C_MAX_OBJECTS = 800;
        public const int C_MAX_SERVER = 1;
        #endregion Consts

        #region delegates
        /// <summary>
        /// Change notifications are suppressed until AcceptChanges(true), so edits made while
        /// loading do not mark the project dirty.
        /// </summary>
        private static bool _xAcceptChanges = false;

        public static event Action IsDirtyChanged;

        public static void IsDirty()
        { if (_xAcceptChanges) IsDirtyChanged?.Invoke(); }

        public static void AcceptChanges(bool xAccept)
        { _xAcceptChanges = xAccept; }
        #endregion delegates

        /// <summary>
        /// Flag if a Plugin in running
        /// </summary>
        public static bool PlugInActive { get; set; }

        #region Properties

        public static IAppProperties AppProperties { get; private set; } = new CAppProperties();
        public static CProjectList ProjectList { get; set; } = new CProjectList();
        public static IStatusLogging StatusLogging { get; private set; } = new CStatusLogging();
        public static CMappingList MappingList { get; private set; } = new CMappingList();

        /// <summary>
        /// Shared start-up of the standalone program and the plug-in: reads the property model and
        /// gives the lists a current project and mapping. AppProperties read their file when they
        /// are created.
        /// </summary>
        public static void StartUp()
        {
            CPropertyModel.ReadPropertyModel();

            ProjectList.AddProject(new CProject());

            // Created after the property model is read, so the local module made by the
            // constructor gets its text, as ProjectNew makes it.
            MappingList.AddMappingItem(new CMapping());

            AcceptChanges(true);
        }

        /// <summary>
        /// Saves the application settings (window position, language, preselections) at the end.
        /// </summary>
        public static void ShutDown()
        {
            AppProperties.Save();
        }

        /// <summary>
        /// Clears the held lists but keeps the instances, so references taken earlier stay valid.
        /// </summary>
        public static void Dispose()
        {
            ProjectList.Clear();
            StatusLogging.Clear();
            MappingList.Clear();
        }
        #endregion Properties
    }
}
