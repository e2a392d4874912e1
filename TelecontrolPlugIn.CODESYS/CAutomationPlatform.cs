using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.GVLObject;
using _3S.CoDeSys.ImplementationObject;
using _3S.CoDeSys.InputAssistant;
using _3S.CoDeSys.LibManObject;
using _3S.CoDeSys.POUObject;
using _3S.CoDeSys.STObject;
using _3S.CoDeSys.TaskConfig;
using _3S.CoDeSys.VarDeclObject;
using _3S.CoDeSys.Core;

namespace TelecontrolPlugIn.CODESYS
{
    /// <summary>
    /// Wraps object-manager operations on one application in the primary project. The project
    /// handle is read once here, so later calls keep working on that project.
    /// </summary>
    class CAutomationPlatform
    {
        public CAutomationPlatform(ComponentManager cComponentManager, Guid guidApplication)
        {
            _CODEYS_ComponentManager = cComponentManager;

            _applicationGuid = guidApplication;

            _iProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
        }


        /// <summary>
        /// Adds the L ib.
        /// </summary>
        /// <param name="sLibraryName">Name of the s library.</param>
        /// <returns>bool.</returns>
        public bool AddLib(string sLibraryName)
        {
            string sMaxVersion;
            var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;

            if (primaryProject != null)
            {
                var managedLibraryManager = ComponentManager.Singleton.InstanceFactory.CreateInstance<IManagedLibraryManager>(new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}"), null);

                if (managedLibraryManager != null)
                {
                    var referencedLibrary = GetLibrary(sLibraryName);

                    // Null titles drop out through the null-conditional, since null never equals
                    // the lowered name.
                    List<IManagedLibrary> allLibraries = managedLibraryManager.GetAllLibraries(true).ToList().FindAll(x => x.Title?.ToLowerInvariant() == sLibraryName.ToLowerInvariant());

                    sMaxVersion = allLibraries.Select(s => s.Version).Max()?.ToString();

                    var managedLibrary = allLibraries.FirstOrDefault(x => x.Version.ToString() == sMaxVersion);

                    if (managedLibrary != null)
                    {
                        var libraryLoader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ILibraryLoader7>();

                        // The project already references the newest version, so nothing is
                        // unloaded or reloaded.
                        if (referencedLibrary != null && referencedLibrary.Name == managedLibrary.DisplayName)
                            return true;

                        // Unloads the old reference before loading, so the application never holds
                        // two versions at once.
                        if (referencedLibrary != null)
                            RemoveLibrary(referencedLibrary.Name);

                        if (libraryLoader != null)
                            libraryLoader.LoadSystemLibrary(managedLibrary.DisplayName, this._iProjectHandle, this._applicationGuid);

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the task.
        /// </summary>
        /// <param name="sTaskName">Name of the s task.</param>
        /// <param name="sPOUName">Name of the s pou.</param>
        /// <param name="sPriority">Name of the s priority.</param>
        /// <param name="sInterval">Name of the s interval.</param>
        public void Create_Task(string sTaskName, string sPOUName, string sPriority, string sInterval)
        {
            // The task goes under the application's task configuration; one is added only when the
            // application has none, since a host allows one per application.
            Guid guidTaskConfig = SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _applicationGuid).SubObjectGuids
                .FirstOrDefault(x => typeof(ITaskConfigObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjectHandle, x).ObjectType));
            if (guidTaskConfig == Guid.Empty)
            {
                IObject iTaskConfig = _CODEYS_ComponentManager.CreateInstance<IObject>(GUID_TASKCONFIGOBJECT);
                guidTaskConfig = SystemInstances.ObjectMgr.AddObject(_iProjectHandle, _applicationGuid, Guid.NewGuid(), iTaskConfig, "TaskConfig", -1);
            }

            // Replace semantics: an existing task of this name is removed first. Only the first
            // match is removed, so if a second one remains, no task is created.
            Remove(sTaskName, typeof(ITaskObject));

            if (!ObjectExists(sTaskName, typeof(ITaskObject)))
            {
                ITaskObject taskObj = _CODEYS_ComponentManager.CreateInstance<ITaskObject>(GUID_TASKOBJECT);
                
                taskObj.Interval = sInterval;
                taskObj.KindOf = KindOfTask.Cyclic;
                taskObj.Priority = sPriority;
                // The task refers to the program only by name, so the POU may be created after the
                // task.
                taskObj.POUs.Add(taskObj.CreatePOU(sPOUName));

                Guid guidTask = SystemInstances.ObjectMgr.AddObject(_iProjectHandle, guidTaskConfig, Guid.NewGuid(), taskObj, sTaskName, -1);

                SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_TASKCONFIGFACTORY).ObjectCreated(_iProjectHandle, guidTask);
            }
        }

        /// <summary>
        /// Creates the G v l.
        /// </summary>
        /// <param name="sGVLName">Name of the s g v l.</param>
        /// <param name="sImplementation">The s implementation.</param>
        public void Create_GVL(string sGVLName, string sImplementation)
        {
            // Same replace-then-create rule as for tasks: a GVL is created only when no object of
            // that name and type remains.
            this.Remove(sGVLName, typeof(IGVLObject));

            if (!ObjectExists(sGVLName, typeof(IGVLObject)))
            {
                IGVLObject gvlObject = _CODEYS_ComponentManager.CreateInstance<IGVLObject>(GUID_GVLOBJECT);
                
                ((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text = sImplementation;

                SystemInstances.ObjectMgr.AddObject(_iProjectHandle, _applicationGuid, Guid.NewGuid(), gvlObject, sGVLName, -1);
            }

        }

        /// <summary>
        /// Creates the P o u.
        /// </summary>
        /// <param name="sPOUName">Name of the s pou.</param>
        /// <param name="sImplementation">The s implementation.</param>
        public void Create_POU(string sPOUName, string sImplementation)
        {
            Remove(sPOUName, typeof(IPOUObject));

            if (!ObjectExists(sPOUName, typeof(IPOUObject)))
            {
                IPOUObject pouObject = ComponentManager.Singleton.CreateInstance<IPOUObject>(GUID_POUOBJECT);
                IImplementationObjectFactory impObjFac= ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(GUID_STIMPLEMENTATIONOBJECTFACTORY);

                ((ITextVarDeclObject)pouObject.Interface).TextDocument.Text = "PROGRAM " + sPOUName + "\r\nVAR\r\nEND_VAR";
                // The ST implementation must be attached before its text can be set through the
                // cast below.
                pouObject.Implementation = impObjFac.Create();

                ((ISTImplementationObject)pouObject.Implementation).TextDocument.Text = sImplementation;

                SystemInstances.ObjectMgr.AddObject(this._iProjectHandle, _applicationGuid, Guid.NewGuid(), pouObject, sPOUName, -1);
            }
        }

        /// <summary>
        /// Gets the name of the application.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetApplicationName()
        {
            // Returns an empty string when the application stub cannot be resolved.
            var applicationStub = SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _applicationGuid);

            if (applicationStub != null)
                return applicationStub.Name;

            return String.Empty;
        }

        /// <summary>
        /// Finds the object.
        /// </summary>
        /// <param name="sObjectName">Name of the s object.</param>
        /// <param name="tObjectType">Type of the t object.</param>
        /// <returns>Guid.</returns>
        private Guid FindObject(string sObjectName, Type tObjectType)
        {
            var applicationStub = SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _applicationGuid);

            return (FindObject(sObjectName, applicationStub, tObjectType));
        }

        /// <summary>
        /// Finds the object.
        /// </summary>
        /// <param name="sObjectName">Name of the s object.</param>
        /// <param name="itfStub">The itf stub.</param>
        /// <param name="tObjectType">Type of the t object.</param>
        /// <returns>Guid.</returns>
        private Guid FindObject(string sObjectName, IMetaObjectStub itfStub, Type tObjectType)
        {
            if (itfStub != null)
            {
                foreach (Guid guid in itfStub.SubObjectGuids)
                {
                    IMetaObjectStub subObj = SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjectHandle, guid);

                    if (subObj.Name == sObjectName && tObjectType.IsAssignableFrom(subObj.ObjectType))
                    {
                        return subObj.ObjectGuid;
                    }

                    // Descends into every child, including ones that did not match, so objects
                    // nested under folders or task configurations are found.
                    Guid foundChildID = FindObject(sObjectName, subObj, tObjectType);

                    if (foundChildID != Guid.Empty)
                    {
                        return foundChildID;
                    }
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Objects the exists.
        /// </summary>
        /// <param name="sObjectName">Name of the s object.</param>
        /// <param name="tObjectType">Type of the t object.</param>
        /// <returns>bool.</returns>
        private bool ObjectExists(string sObjectName, Type tObjectType)
        {
            Guid objectGuid = FindObject(sObjectName, tObjectType);

            return (objectGuid != Guid.Empty);
        }

        /// <summary>
        /// Gets the lib mananger.
        /// </summary>
        /// <returns>ILibManObject.</returns>
        private ILibManObject GetLibMananger()
        {
            foreach (Guid guid in SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjectHandle, _applicationGuid).SubObjectGuids.ToList())
            {
                if (SystemInstances.ObjectMgr.GetMetaObjectStub(_iProjectHandle, guid) is IMetaObjectStub5 subObject && subObject is IMetaObject metaObject && metaObject.Object is ILibManObject)
                {
                    return metaObject.Object as ILibManObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the library.
        /// </summary>
        /// <param name="sName">Name of the s.</param>
        /// <returns>ILibManItem.</returns>
        private ILibManItem GetLibrary(string sName)
        {
            try
            {
                // Prefix match, case-sensitive, so any referenced library whose name begins with
                // sName counts. Any exception, including one from a missing library manager,
                // yields null.
                return this.GetLibMananger().GetAllLibraries(false).FirstOrDefault(x => x.Name.StartsWith(sName));
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Removes the specified s name.
        /// </summary>
        /// <param name="sPOUName">Name of the s pou.</param>
        /// <param name="sTaskName">Name of the s task.</param>
        /// <param name="sGVLName">Name of the s GVL.</param>
        public void Remove_All(string sPOUName, string sTaskName, string sGVLName)
        {

            Guid iPOUGuid = FindObject(sPOUName, typeof(IPOUObject));
            Guid iTaskGuid = FindObject(sTaskName, typeof(ITaskObject));
            Guid iGVLGuid = FindObject(sGVLName, typeof(IGVLObject));

            if (iPOUGuid != Guid.Empty)
            {
                SystemInstances.ObjectMgr.RemoveObject(this._iProjectHandle, iPOUGuid);
            }

            if (iTaskGuid != Guid.Empty)
            {
                SystemInstances.ObjectMgr.RemoveObject(this._iProjectHandle, iTaskGuid);
            }

            if (iGVLGuid != Guid.Empty)
            {
                SystemInstances.ObjectMgr.RemoveObject(this._iProjectHandle, iGVLGuid);
            }
        }

        /// <summary>
        /// Removes the specified s name.
        /// </summary>
        /// <param name="sName">Name of the s.</param>
        /// <param name="tType">Type of the t.</param>
        public void Remove(string sName, Type tType)
        {

            Guid iGuid = FindObject(sName, tType);

            if (iGuid != Guid.Empty)
            {
                SystemInstances.ObjectMgr.RemoveObject(this._iProjectHandle, iGuid);
            }
        }
        /// <summary>
        /// Removes the library.
        /// </summary>
        /// <param name="sLibraryName">Name of the s library.</param>
        private void RemoveLibrary(string sLibraryName)
        {
            ILibraryLoader7 itfLibraryLoader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ILibraryLoader7>();

            try
            {
                // Unload failures are swallowed, and AddLib goes on to load the new version
                // regardless.
                itfLibraryLoader.UnloadSystemLibrary(sLibraryName, this._iProjectHandle, this._applicationGuid);
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Fixed type and factory identifiers of platform components, passed to the component
        /// manager and object factory manager.
        /// </summary>
        readonly Guid GUID_STIMPLEMENTATIONOBJECTFACTORY = new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}");
        readonly Guid GUID_POUOBJECT = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        readonly Guid GUID_TASKCONFIGOBJECT = new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}");
        readonly Guid GUID_TASKOBJECT = new Guid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}");
        readonly Guid GUID_TASKCONFIGFACTORY = new Guid("{977AAA11-CA74-4883-9815-218B43EEE295}");
        readonly Guid GUID_GVLOBJECT = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");

        private ComponentManager _CODEYS_ComponentManager;
        private int _iProjectHandle;
        private Guid _applicationGuid;


    }
}
