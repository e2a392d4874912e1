/*
 * Runs the plugin's CAutomationPlatform and CVariableExpression against a project that is built
 * for each test. xUnit creates a new class instance per test, so the constructor gives every test
 * its own primary project with one application. The platform and the expression take that
 * application's Guid together with the component manager, and the results are looked up through
 * the object manager by the project handle. The tests cover creating, replacing and removing a
 * task, a POU and a GVL, choosing the newest installed library version, and the codes that
 * CheckVariable returns.
 */
using System;
using System.Linq;
using _3S.CoDeSys.Core;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.GVLObject;
using _3S.CoDeSys.LibManObject;
using _3S.CoDeSys.POUObject;
using _3S.CoDeSys.STObject;
using _3S.CoDeSys.TaskConfig;
using _3S.CoDeSys.VarDeclObject;
using TelecontrolPlugIn.CODESYS;
using Xunit;

namespace Telecontrol.Tests.PlugIn
{
    /// <summary>
    /// Each test gets a new primary project with one application on the host stand-in.
    /// </summary>
    public class AutomationPlatformTests
    {
        private readonly Project _project = SystemInstances.Engine.Projects.CreatePrimaryProject("Test");
        private readonly Guid _application;

        public AutomationPlatformTests()
        {
            _application = _project.AddApplication("Application");
        }

        /// <summary>
        /// Single throws unless exactly one object of type T has the name, so every lookup also
        /// asserts that there are no duplicates.
        /// </summary>
        private T Single<T>(string name)
        {
            return (T)SystemInstances.ObjectMgr.FindObjects<T>(_project.Handle).Single(x => x.Name == name).Object;
        }

        [Fact]
        public void TaskPouAndGvlAreCreatedReplacedAndRemoved()
        {
            var platform = new CAutomationPlatform(ComponentManager.Singleton, _application);

            platform.Create_Task("TelecontrolTask", "TelecontrolPRG", "1", "t#10ms");
            platform.Create_POU("TelecontrolPRG", "first;");
            platform.Create_GVL("TelecontrolGVL", "VAR_GLOBAL END_VAR");
            // A second Create_Task and Create_POU with the same names must update the existing
            // objects: the asserts expect one task configuration, priority 2 and t#20ms, and only
            // the second body.
            platform.Create_Task("TelecontrolTask", "TelecontrolPRG", "2", "t#20ms");
            platform.Create_POU("TelecontrolPRG", "second;");

            Assert.Single(SystemInstances.ObjectMgr.FindObjects<ITaskConfigObject>(_project.Handle));
            ITaskObject task = Single<ITaskObject>("TelecontrolTask");
            Assert.Equal("t#20ms", task.Interval);
            Assert.Equal("2", task.Priority);
            Assert.Equal(KindOfTask.Cyclic, task.KindOf);
            Assert.Equal("TelecontrolPRG", task.POUs.Single().Name);
            IPOUObject pou = Single<IPOUObject>("TelecontrolPRG");
            Assert.Equal("second;", ((ISTImplementationObject)pou.Implementation).TextDocument.Text);
            // The declaration is built from the POU name as a PROGRAM with an empty VAR block, and
            // its lines are separated by CRLF.
            Assert.Equal("PROGRAM TelecontrolPRG\r\nVAR\r\nEND_VAR", ((ITextVarDeclObject)pou.Interface).TextDocument.Text);
            Assert.Equal("VAR_GLOBAL END_VAR", ((ITextVarDeclObject)Single<IGVLObject>("TelecontrolGVL").Interface).TextDocument.Text);

            // After Remove_All, none of the three object kinds can be found in the project.
            platform.Remove_All("TelecontrolPRG", "TelecontrolTask", "TelecontrolGVL");
            Assert.Empty(SystemInstances.ObjectMgr.FindObjects<ITaskObject>(_project.Handle));
            Assert.Empty(SystemInstances.ObjectMgr.FindObjects<IPOUObject>(_project.Handle));
            Assert.Empty(SystemInstances.ObjectMgr.FindObjects<IGVLObject>(_project.Handle));
        }

        [Fact]
        public void LibraryReferenceMovesToTheNewestVersion()
        {
            var platform = new CAutomationPlatform(ComponentManager.Singleton, _application);
            // AddLib returns false when no version of the library is installed.
            Assert.False(platform.AddLib("NotInstalledLib"));
            ManagedLibraryManager.Install("TelecontrolLib", "1.0.0.0");
            // A lowercase name still finds TelecontrolLib.
            Assert.True(platform.AddLib("telecontrollib"));

            // 1.10 is installed before 1.9, so the install order does not decide. The parts are
            // compared as numbers, where 10 > 9; text order would put 1.9 last.
            ManagedLibraryManager.Install("TelecontrolLib", "1.10.0.0");
            ManagedLibraryManager.Install("TelecontrolLib", "1.9.0.0");
            Assert.True(platform.AddLib("TelecontrolLib"));
            Assert.True(platform.AddLib("TelecontrolLib"));

            ILibManObject libraries = SystemInstances.ObjectMgr.FindObjects<ILibManObject>(_project.Handle).Single().Object as ILibManObject;
            Assert.Equal(new[] { "TelecontrolLib, 1.10.0.0" }, libraries.GetAllLibraries(false).Select(x => x.Name));
        }

        [Fact]
        public void VariableCheckTellsKnownWrongTypeAndWrongDirection()
        {
            // The names are declared in the application's precompile context, and CheckVariable is
            // expected to resolve them from there.
            PrecompileContext declared = SystemInstances.LanguageModelMgr.GetPrecompileContext(_application);
            declared.Declare("PLC_PRG.xIn", TypeClass.Bool, IdentifierInfoFlag.InputVar, Operator.Program);
            declared.Declare("PLC_PRG.xOut", TypeClass.Bool, IdentifierInfoFlag.None, Operator.Program);
            declared.Declare("PLC_PRG.fb", TypeClass.Bool, IdentifierInfoFlag.None, Operator.Program);
            declared.Declare("PLC_PRG.fb.q", TypeClass.Bool, IdentifierInfoFlag.None, Operator.FunctionBlock);
            var expression = new CVariableExpression(ComponentManager.Singleton, _application);

            // The cases below show these codes: 0 for an unknown name, 1 for a match, 2 for a
            // wrong type and 3 for a wrong direction. 'plc_prg' matches PLC_PRG even though the
            // letter case differs.
            Assert.Equal(1, expression.CheckVariable("plc_prg.xIn", "I", "BOOL"));
            Assert.Equal(0, expression.CheckVariable("PLC_PRG.missing", "I", "BOOL"));
            Assert.Equal(2, expression.CheckVariable("PLC_PRG.xIn", "I", "INT"));
            // xOut has no InputVar flag, so it fails as an input here but passes as an output
            // below.
            Assert.Equal(3, expression.CheckVariable("PLC_PRG.xOut", "I", "BOOL"));
            Assert.Equal(1, expression.CheckVariable("PLC_PRG.xOut", "O", "BOOL"));
            // fb.q has the same type and flags as xOut but is declared with the FunctionBlock
            // operator, and it gets 3 even for direction O.
            Assert.Equal(3, expression.CheckVariable("PLC_PRG.fb.q", "O", "BOOL"));
        }
    }
}
