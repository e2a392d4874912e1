// Stand-in for the CODESYS host's text objects: declarations (_3S.CoDeSys.VarDeclObject),
// ST implementations (_3S.CoDeSys.STObject, _3S.CoDeSys.ImplementationObject), POUs
// (_3S.CoDeSys.POUObject) and global variable lists (_3S.CoDeSys.GVLObject), held in memory.
using _3S.CoDeSys.Core.Objects;

namespace _3S.CoDeSys.VarDeclObject
{
    /// <summary>A declaration part written as text.</summary>
    public interface ITextVarDeclObject : IObject
    {
        ITextDocument TextDocument { get; }
    }

    public class TextVarDeclObject : ITextVarDeclObject
    {
        public ITextDocument TextDocument { get; } = new TextDocument();
    }
}

namespace _3S.CoDeSys.STObject
{
    /// <summary>An implementation part in Structured Text.</summary>
    public interface ISTImplementationObject : IObject
    {
        ITextDocument TextDocument { get; }
    }

    public class STImplementationObject : ISTImplementationObject
    {
        public ITextDocument TextDocument { get; } = new TextDocument();
    }

    public class STImplementationObjectFactory : ImplementationObject.IImplementationObjectFactory
    {
        public IObject Create()
        {
            return new STImplementationObject();
        }
    }
}

namespace _3S.CoDeSys.ImplementationObject
{
    /// <summary>Creates the implementation part of a POU in one language.</summary>
    public interface IImplementationObjectFactory
    {
        IObject Create();
    }
}

namespace _3S.CoDeSys.POUObject
{
    /// <summary>A program organisation unit: its declaration and its implementation.</summary>
    public interface IPOUObject : IObject
    {
        IObject Interface { get; }
        IObject Implementation { get; set; }
    }

    public class POUObject : IPOUObject
    {
        public IObject Interface { get; } = new VarDeclObject.TextVarDeclObject();
        public IObject Implementation { get; set; }
    }
}

namespace _3S.CoDeSys.GVLObject
{
    /// <summary>A global variable list.</summary>
    public interface IGVLObject : IObject
    {
        IObject Interface { get; }
    }

    public class GVLObject : IGVLObject
    {
        public IObject Interface { get; } = new VarDeclObject.TextVarDeclObject();
    }
}
