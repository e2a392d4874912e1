// Stand-in for the CODESYS host's input assistant (_3S.CoDeSys.InputAssistant): lets the user pick
// one of an application's declared variables whose type class a category allows. The dialog
// itself is in InputAssistantDialog.cs.
using System;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.LanguageModel;

namespace _3S.CoDeSys.InputAssistant
{
    public enum CategoryFlags
    {
        WantGlobalConstantsForTask,
        SetTypeClassAccordingToVariableName
    }

    /// <summary>One page of the input assistant.</summary>
    public interface IInputAssistantCategory
    {
        string Name { get; set; }
    }

    /// <summary>A page offering variables of the given type classes.</summary>
    public interface IVariablesInputAssistantCategory : IInputAssistantCategory
    {
        TypeClass[] typeClasses { get; set; }
        void SetFlag(CategoryFlags flag, bool bValue);
    }

    public class VariablesInputAssistantCategory : IVariablesInputAssistantCategory
    {
        public string Name { get; set; }
        public TypeClass[] typeClasses { get; set; } = new TypeClass[0];

        /// <summary>The stand-in's page lists declared variables by type class only, so no flag changes it.</summary>
        public void SetFlag(CategoryFlags flag, bool bValue)
        {
        }
    }

    public interface IInputAssistantService
    {
        string Invoke(IInputAssistantCategory[] aCategories, object o1, object o2, object o3, object o4, object o5,
            int nProjectHandle, Guid applicationGuid, System.Windows.Forms.IWin32Window owner);
    }

    public class InputAssistantService : IInputAssistantService
    {
        /// <summary>
        /// Shows the application's variables that the categories allow and returns the chosen
        /// path, or null when the user cancels. The five unnamed arguments are not used here.
        /// </summary>
        public string Invoke(IInputAssistantCategory[] aCategories, object o1, object o2, object o3, object o4, object o5,
            int nProjectHandle, Guid applicationGuid, System.Windows.Forms.IWin32Window owner)
        {
            return InputAssistantDialog.Choose(string.Join(", ", aCategories.Select(x => x.Name)), Candidates(aCategories, applicationGuid), owner);
        }

        /// <summary>The declared variables whose type class one of the categories allows, by path.</summary>
        public static string[] Candidates(IInputAssistantCategory[] aCategories, Guid applicationGuid)
        {
            var allowed = aCategories.OfType<IVariablesInputAssistantCategory>().SelectMany(x => x.typeClasses).ToList();

            return SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationGuid).Declared
                .Where(x => allowed.Contains(x.Value.Type.Class)).Select(x => x.Key).OrderBy(x => x).ToArray();
        }
    }
}
