// Stand-in for the CODESYS host's libraries (_3S.CoDeSys.LibManObject): the library repository of
// installed library versions, an application's library manager and the loader between the two.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.LibManObject
{
    /// <summary>A library referenced by an application.</summary>
    public interface ILibManItem
    {
        string Name { get; }
    }

    /// <summary>An application's library manager: the libraries the application references.</summary>
    public interface ILibManObject : IObject
    {
        ILibManItem[] GetAllLibraries(bool bIndirect);
    }

    public class LibraryManagerObject : ILibManObject
    {
        internal readonly List<ILibManItem> _lItems = new List<ILibManItem>();

        /// <summary>The stand-in holds direct references only, so the flag changes nothing.</summary>
        public ILibManItem[] GetAllLibraries(bool bIndirect)
        {
            return _lItems.ToArray();
        }

        internal class Item : ILibManItem
        {
            public string Name { get; set; }
        }
    }

    /// <summary>One installed version of a library.</summary>
    public interface IManagedLibrary
    {
        string Title { get; }
        Version Version { get; }
        string DisplayName { get; }
    }

    /// <summary>The library repository.</summary>
    public interface IManagedLibraryManager
    {
        IManagedLibrary[] GetAllLibraries(bool bAllVersions);
    }

    public class ManagedLibraryManager : IManagedLibraryManager
    {
        private static readonly List<IManagedLibrary> s_lInstalled = new List<IManagedLibrary>();

        /// <summary>Installs a library version into the repository, once.</summary>
        public static void Install(string sTitle, string sVersion)
        {
            var library = new ManagedLibrary { Title = sTitle, Version = Version.Parse(sVersion) };
            lock (s_lInstalled)
                if (!s_lInstalled.Any(x => x.DisplayName == library.DisplayName))
                    s_lInstalled.Add(library);
        }

        /// <summary>Every installed version, or only the newest of each title.</summary>
        public IManagedLibrary[] GetAllLibraries(bool bAllVersions)
        {
            lock (s_lInstalled)
                return bAllVersions ? s_lInstalled.ToArray()
                    : s_lInstalled.GroupBy(x => x.Title).Select(g => g.OrderByDescending(x => x.Version).First()).ToArray();
        }

        private class ManagedLibrary : IManagedLibrary
        {
            public string Title { get; set; }
            public Version Version { get; set; }
            public string DisplayName => $"{Title}, {Version}";
        }
    }

    /// <summary>Adds installed libraries to an application's library manager and removes them.</summary>
    public interface ILibraryLoader7
    {
        void LoadSystemLibrary(string sDisplayName, int nProjectHandle, Guid applicationGuid);
        void UnloadSystemLibrary(string sDisplayName, int nProjectHandle, Guid applicationGuid);
    }

    public class LibraryLoader : ILibraryLoader7
    {
        public void LoadSystemLibrary(string sDisplayName, int nProjectHandle, Guid applicationGuid)
        {
            if (!new ManagedLibraryManager().GetAllLibraries(true).Any(x => x.DisplayName == sDisplayName))
                throw new ArgumentException($"Library {sDisplayName} is not installed.");

            var libMan = GetLibraryManager(nProjectHandle, applicationGuid);
            if (!libMan._lItems.Any(x => x.Name == sDisplayName))
                libMan._lItems.Add(new LibraryManagerObject.Item { Name = sDisplayName });
        }

        public void UnloadSystemLibrary(string sDisplayName, int nProjectHandle, Guid applicationGuid)
        {
            if (GetLibraryManager(nProjectHandle, applicationGuid)._lItems.RemoveAll(x => x.Name == sDisplayName) == 0)
                throw new ArgumentException($"Library {sDisplayName} is not referenced.");
        }

        private static LibraryManagerObject GetLibraryManager(int nProjectHandle, Guid applicationGuid)
        {
            var application = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid)
                ?? throw new ArgumentException($"Application {applicationGuid} is not in project {nProjectHandle}.");

            return application.SubObjectGuids.Select(x => (SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, x) as IMetaObject)?.Object)
                .OfType<LibraryManagerObject>().FirstOrDefault()
                ?? throw new ArgumentException($"Application {applicationGuid} has no library manager.");
        }
    }
}
