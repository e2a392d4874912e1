// Stand-in for the CODESYS host's task configuration (_3S.CoDeSys.TaskConfig): a task
// configuration and its tasks, each calling programs by name.
using System.Collections.Generic;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.TaskConfig
{
    public enum KindOfTask
    {
        Cyclic
    }

    /// <summary>A program call of a task.</summary>
    public interface ITaskPOUCall
    {
        string Name { get; }
    }

    public interface ITaskObject : IObject
    {
        string Interval { get; set; }
        string Priority { get; set; }
        KindOfTask KindOf { get; set; }
        IList<ITaskPOUCall> POUs { get; }
        ITaskPOUCall CreatePOU(string sPOUName);
    }

    public class TaskObject : ITaskObject
    {
        public string Interval { get; set; }
        public string Priority { get; set; }
        public KindOfTask KindOf { get; set; }
        public IList<ITaskPOUCall> POUs { get; } = new List<ITaskPOUCall>();

        public ITaskPOUCall CreatePOU(string sPOUName)
        {
            return new TaskPOUCall { Name = sPOUName };
        }

        private class TaskPOUCall : ITaskPOUCall
        {
            public string Name { get; set; }
        }
    }

    /// <summary>The container of an application's tasks.</summary>
    public interface ITaskConfigObject : IObject
    {
    }

    public class TaskConfigObject : ITaskConfigObject
    {
    }
}
