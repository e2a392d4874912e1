// Stand-in for the CODESYS host's object manager (_3S.CoDeSys.Core.Object): one in-memory object
// tree per project handle.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.Core.Object
{
    /// <summary>An application: the container of a program's tasks, POUs, GVLs and libraries.</summary>
    public class ApplicationObject : IObject
    {
    }

    /// <summary>One entry of the tree.</summary>
    public class MetaObjectStub : IMetaObjectStub5, IMetaObject
    {
        internal readonly List<Guid> _lSubObjects = new List<Guid>();

        internal MetaObjectStub(Guid parentGuid, Guid objectGuid, IObject iObject, string sName)
        {
            ParentObjectGuid = parentGuid;
            ObjectGuid = objectGuid;
            Object = iObject;
            Name = sName;
        }

        public string Name { get; }
        public Guid ObjectGuid { get; }
        public Guid ParentObjectGuid { get; }
        public IObject Object { get; }
        public Type ObjectType => Object.GetType();
        public Guid[] SubObjectGuids => _lSubObjects.ToArray();
    }

    /// <summary>Adds, finds and removes objects in the tree of each project handle.</summary>
    public class ObjectManager
    {
        private readonly Dictionary<int, Dictionary<Guid, MetaObjectStub>> _dTrees = new Dictionary<int, Dictionary<Guid, MetaObjectStub>>();

        public ObjectFactoryManager ObjectFactoryManager { get; } = new ObjectFactoryManager();

        /// <summary>
        /// Places the object under its parent (Guid.Empty: at the top) at the index, or last when
        /// the index is -1, and returns its id.
        /// </summary>
        public Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject iObject, string sName, int nIndex)
        {
            if (!_dTrees.TryGetValue(nProjectHandle, out var dTree))
                _dTrees[nProjectHandle] = dTree = new Dictionary<Guid, MetaObjectStub>();

            if (objectGuid == Guid.Empty)
                objectGuid = Guid.NewGuid();

            if (parentGuid != Guid.Empty)
            {
                if (!dTree.TryGetValue(parentGuid, out var parent))
                    throw new ArgumentException($"Parent {parentGuid} is not in project {nProjectHandle}.");
                parent._lSubObjects.Insert(nIndex < 0 ? parent._lSubObjects.Count : nIndex, objectGuid);
            }

            dTree.Add(objectGuid, new MetaObjectStub(parentGuid, objectGuid, iObject, sName));
            return objectGuid;
        }

        /// <summary>Returns null when the project has no such object.</summary>
        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
        {
            if (_dTrees.TryGetValue(nProjectHandle, out var dTree) && dTree.TryGetValue(objectGuid, out var stub))
                return stub;

            return null;
        }

        /// <summary>Removes the object with everything under it.</summary>
        public void RemoveObject(int nProjectHandle, Guid objectGuid)
        {
            var stub = (MetaObjectStub)GetMetaObjectStub(nProjectHandle, objectGuid)
                ?? throw new ArgumentException($"Object {objectGuid} is not in project {nProjectHandle}.");
            var dTree = _dTrees[nProjectHandle];

            foreach (Guid subGuid in stub.SubObjectGuids)
                RemoveObject(nProjectHandle, subGuid);

            if (dTree.TryGetValue(stub.ParentObjectGuid, out var parent))
                parent._lSubObjects.Remove(objectGuid);

            dTree.Remove(objectGuid);
        }

        /// <summary>The objects of the given type anywhere in the project.</summary>
        public IEnumerable<MetaObjectStub> FindObjects<T>(int nProjectHandle)
        {
            return _dTrees.TryGetValue(nProjectHandle, out var dTree) ? dTree.Values.Where(x => x.Object is T).ToList() : new List<MetaObjectStub>();
        }
    }
}
