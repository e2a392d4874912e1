// Stand-in for the CODESYS host's object interfaces (_3S.CoDeSys.Core.Objects): objects, their
// meta stubs in the project tree, text documents and object factories.
using System;

namespace _3S.CoDeSys.Core.Objects
{
    /// <summary>Any object that can be placed in a project's object tree.</summary>
    public interface IObject
    {
    }

    /// <summary>An object's place in the tree: name, id, type and children.</summary>
    public interface IMetaObjectStub
    {
        string Name { get; }
        Guid ObjectGuid { get; }
        Type ObjectType { get; }
        Guid[] SubObjectGuids { get; }
    }

    public interface IMetaObjectStub5 : IMetaObjectStub
    {
    }

    /// <summary>A tree entry together with the object it holds.</summary>
    public interface IMetaObject
    {
        IObject Object { get; }
    }

    /// <summary>Editable source text of an object.</summary>
    public interface ITextDocument
    {
        string Text { get; set; }
    }

    public class TextDocument : ITextDocument
    {
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>The factory that is told about objects created for it.</summary>
    public interface IObjectFactory
    {
        void ObjectCreated(int nProjectHandle, Guid objectGuid);
    }

    public class ObjectFactoryManager
    {
        public IObjectFactory GetFactory(Guid factoryGuid)
        {
            return new ObjectFactory(factoryGuid);
        }

        private class ObjectFactory : IObjectFactory
        {
            private readonly Guid _factoryGuid;

            public ObjectFactory(Guid factoryGuid)
            {
                _factoryGuid = factoryGuid;
            }

            /// <summary>The object must be in the project's tree by now.</summary>
            public void ObjectCreated(int nProjectHandle, Guid objectGuid)
            {
                if (SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid) == null)
                    throw new ArgumentException($"Factory {_factoryGuid}: object {objectGuid} is not in project {nProjectHandle}.");
            }
        }
    }
}
