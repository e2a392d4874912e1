// Stand-in for the CODESYS host's system instances (_3S.CoDeSys.Core): the engine with its
// projects, the object manager and the language model manager, all held in memory.
using System;
using System.Threading;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Object;

namespace _3S.CoDeSys.Core
{
    /// <summary>Entry point to the host's services.</summary>
    public static class SystemInstances
    {
        public static Engine Engine { get; } = new Engine();
        public static ObjectManager ObjectMgr { get; } = new ObjectManager();
        public static LanguageModelManager LanguageModelMgr { get; } = new LanguageModelManager();
    }

    public class Engine
    {
        public Projects Projects { get; } = new Projects();
    }

    /// <summary>The open projects; the one created last is the primary project.</summary>
    public class Projects
    {
        private int _iLastHandle;

        public Project PrimaryProject { get; private set; }

        public Project CreatePrimaryProject(string sName)
        {
            PrimaryProject = new Project(sName, Interlocked.Increment(ref _iLastHandle));
            return PrimaryProject;
        }
    }

    /// <summary>A project, known to the object manager by its handle.</summary>
    public class Project
    {
        internal Project(string sName, int iHandle)
        {
            Name = sName;
            Handle = iHandle;
        }

        public string Name { get; }
        public int Handle { get; }
        public Guid ActiveApplication { get; set; }

        /// <summary>
        /// Adds an application with its library manager at the top of the project and makes it the
        /// active application.
        /// </summary>
        public Guid AddApplication(string sName)
        {
            ActiveApplication = SystemInstances.ObjectMgr.AddObject(Handle, Guid.Empty, Guid.NewGuid(), new ApplicationObject(), sName, -1);
            SystemInstances.ObjectMgr.AddObject(Handle, ActiveApplication, Guid.NewGuid(), new LibManObject.LibraryManagerObject(), "Library Manager", -1);
            return ActiveApplication;
        }
    }
}
