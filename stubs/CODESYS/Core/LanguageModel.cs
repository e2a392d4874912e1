// Stand-in for the CODESYS host's language model (_3S.CoDeSys.Core.LanguageModel): the identifier
// infos of the variables that the host side declares, one precompile context per application.
using System;
using System.Collections.Generic;

namespace _3S.CoDeSys.Core.LanguageModel
{
    /// <summary>The class of a variable's data type.</summary>
    public enum TypeClass
    {
        Bool, Byte, SInt, Int, Word, UInt, DInt, DWord, UDInt, Real, Time
    }

    [Flags]
    public enum IdentifierInfoFlag
    {
        None = 0,
        Const = 1,
        InputVar = 2,
        InputParameter = 4
    }

    /// <summary>The kind of POU that declares a variable.</summary>
    public enum Operator
    {
        Program, Function, FunctionBlock
    }

    public interface IIdentifierInfo
    {
        VariableInfo Variable { get; }
        TypeInfo Type { get; }
        IdentifierInfoFlag Flags { get; }
        SignatureInfo Signature { get; }
    }

    public class VariableInfo
    {
        public string Name { get; internal set; }
    }

    public class TypeInfo
    {
        public TypeClass Class { get; internal set; }
    }

    /// <summary>The POU in which a variable is declared.</summary>
    public class SignatureInfo
    {
        public Operator POUType { get; internal set; }
    }

    internal class IdentifierInfo : IIdentifierInfo
    {
        public VariableInfo Variable { get; set; }
        public TypeInfo Type { get; set; }
        public IdentifierInfoFlag Flags { get; set; }
        public SignatureInfo Signature { get; set; }
    }

    public class LanguageModelManager
    {
        private readonly Dictionary<Guid, PrecompileContext> _dContexts = new Dictionary<Guid, PrecompileContext>();

        public PrecompileContext GetPrecompileContext(Guid applicationGuid)
        {
            if (!_dContexts.TryGetValue(applicationGuid, out var context))
                _dContexts[applicationGuid] = context = new PrecompileContext();
            return context;
        }
    }

    /// <summary>The declared variables of one application, by full path (case-insensitive, as in IEC 61131-3).</summary>
    public class PrecompileContext
    {
        private readonly Dictionary<string, IdentifierInfo> _dIdentifiers = new Dictionary<string, IdentifierInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Declares a variable, e.g. "PLC_PRG.fbIn.xIn", declared in a POU of the given kind.</summary>
        public void Declare(string sPath, TypeClass typeClass, IdentifierInfoFlag flags, Operator declaringPOU)
        {
            _dIdentifiers[sPath] = new IdentifierInfo
            {
                Variable = new VariableInfo { Name = sPath.Substring(sPath.LastIndexOf('.') + 1) },
                Type = new TypeInfo { Class = typeClass },
                Flags = flags,
                Signature = new SignatureInfo { POUType = declaringPOU }
            };
        }

        /// <summary>The declared variable of that path, or none.</summary>
        public IIdentifierInfo[] GetIdentifierInfo(Guid applicationGuid, string sExpression)
        {
            return _dIdentifiers.TryGetValue(sExpression, out var info) ? new IIdentifierInfo[] { info } : new IIdentifierInfo[0];
        }

        internal IEnumerable<KeyValuePair<string, IdentifierInfo>> Declared => _dIdentifiers;
    }
}
