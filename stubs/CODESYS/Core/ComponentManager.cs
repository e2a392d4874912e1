// Stand-in for the CODESYS host's component manager (_3S.CoDeSys.Core.Components): creates the
// host's components by the type GUIDs its callers pass, and hands out its system instances.
using System;
using System.Collections.Generic;
using System.Linq;

namespace _3S.CoDeSys.Core.Components
{
    public class ComponentManager
    {
        public static ComponentManager Singleton { get; } = new ComponentManager();

        /// <summary>The components by type GUID.</summary>
        private static readonly Dictionary<Guid, Func<object>> s_dComponents = new Dictionary<Guid, Func<object>>
        {
            { new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}"), () => new POUObject.POUObject() },
            { new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}"), () => new STObject.STImplementationObjectFactory() },
            { new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}"), () => new GVLObject.GVLObject() },
            { new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}"), () => new TaskConfig.TaskConfigObject() },
            { new Guid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}"), () => new TaskConfig.TaskObject() },
            { new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}"), () => new LibManObject.ManagedLibraryManager() },
            { new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}"), () => new InputAssistant.InputAssistantService() },
            { new Guid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}"), () => new InputAssistant.VariablesInputAssistantCategory() },
        };

        public InstanceFactory InstanceFactory { get; } = new InstanceFactory();

        public T CreateInstance<T>(Guid typeGuid)
        {
            if (!s_dComponents.TryGetValue(typeGuid, out var create))
                throw new ArgumentException($"No component with type GUID {typeGuid}.");
            return (T)create();
        }
    }

    public class InstanceFactory
    {
        private readonly object[] _aSystemInstances = { new LibManObject.LibraryLoader() };

        /// <summary>The stand-in's components take no construction argument.</summary>
        public T CreateInstance<T>(Guid typeGuid, object oArgument)
        {
            return ComponentManager.Singleton.CreateInstance<T>(typeGuid);
        }

        /// <summary>The one host-wide instance of a service.</summary>
        public T GetSystemInstance<T>()
        {
            return _aSystemInstances.OfType<T>().FirstOrDefault();
        }
    }
}
