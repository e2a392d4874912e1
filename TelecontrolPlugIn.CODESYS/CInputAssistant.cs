/*
 * Opens the CODESYS input assistant so a user can pick a variable, with the choice filtered by a
 * type name, and returns the string that the dialog gives back. InvokeInputAssistant creates the
 * service and passes it one variables category. CreateVarInputCategory builds that category,
 * naming it with the caption and setting the type classes from GetTypeClass. The stored project
 * handle and application GUID are handed to the service call. Wpf32Window turns the WPF main
 * window into the WinForms owner that the call expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.InputAssistant;

using Point = System.Windows.Point;

namespace TelecontrolPlugIn.CODESYS
{
    class CInputAssistant
    {
        private ComponentManager _CODEYS_ComponentManager;
        private int _iProjectHandle;
        private Guid _applicationGuid;

        /// <summary>
        /// The unique identifier inputassistant service
        /// </summary>
        private readonly Guid GUID_INPUTASSISTANTSERVICE = new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");

        /// <summary>
        /// The unique identifier category variables
        /// </summary>
        private readonly Guid GUID_CATEGORY_VARIABLES = new Guid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");

        /// <summary>
        /// Initializes a new instance of the <see cref="CInputAssistant"/> class.
        /// </summary>
        /// <param name="cComponentManager">The c component manager.</param>
        public CInputAssistant(ComponentManager cComponentManager, Guid guidApplication, int iProjectHandle)
        {
            // The constructor stores the values as given, without checks. Every later call uses
            // them.
            _CODEYS_ComponentManager = cComponentManager;
            _applicationGuid = guidApplication;
            _iProjectHandle = iProjectHandle;
        }


        /// <summary>
        /// Invokes the input assistant.
        /// </summary>
        /// <param name="stCategoryName">Name of the st category.</param>
        /// <param name="sType">Type of the s.</param>
        /// <returns></returns>
        public string InvokeInputAssistant(string stCategoryName, string sType)
        {
            // A new service instance is created on each call. Its result goes straight back to the
            // caller.
            return _CODEYS_ComponentManager.CreateInstance<IInputAssistantService>(GUID_INPUTASSISTANTSERVICE).Invoke(CreateCategories(stCategoryName, sType), null, null, null, null, null, _iProjectHandle, _applicationGuid, new Wpf32Window(Application.Current.MainWindow));
        }

        /// <summary>
        /// Creates the categories.
        /// </summary>
        /// <param name="stCategoryName">Name of the st category.</param>
        /// <param name="sType">Type of the s.</param>
        /// <returns></returns>
        private IInputAssistantCategory[] CreateCategories(string stCategoryName, string sType)
        {
            // The array always holds exactly one category.
            return new IInputAssistantCategory[]
            { CreateVarInputCategory(stCategoryName,GetTypeClass(sType))
        }       ;
        }

        /// <summary>
        /// Creates the variable input category.
        /// </summary>
        /// <param name="stCategoryName">Name of the st category.</param>
        /// <param name="typeClasses">The type classes.</param>
        private IVariablesInputAssistantCategory CreateVarInputCategory(string stCategoryName, IEnumerable<TypeClass> typeClasses)
        {
            var cVariablesInputAssistantCategory = _CODEYS_ComponentManager.CreateInstance<IVariablesInputAssistantCategory>(GUID_CATEGORY_VARIABLES);

            // The name given by the caller is used as the category's caption.
            cVariablesInputAssistantCategory.Name = stCategoryName;

            cVariablesInputAssistantCategory.SetFlag(CategoryFlags.WantGlobalConstantsForTask,false);
            // A type name that GetTypeClass does not recognize yields an empty array here.
            cVariablesInputAssistantCategory.typeClasses = typeClasses.ToArray();
            cVariablesInputAssistantCategory.SetFlag(CategoryFlags.SetTypeClassAccordingToVariableName, false);

            return cVariablesInputAssistantCategory;
        }

        /// <summary>
        /// Gets the type class.
        /// </summary>
        /// <param name="sType">Type of the s.</param>
        /// <returns></returns>
        private TypeClass[] GetTypeClass(string sType)
        {
            List<TypeClass> lstTypeClasses = new List<TypeClass>();

            // ToUpper makes the match case-insensitive, so "dint" matches "DINT". A null sType
            // throws before the switch is reached.
            switch (sType.ToUpper())
            {
                case "BOOL":
                    lstTypeClasses.Add(TypeClass.Bool);
                    break;
                // Related types of the same size are offered together. For example, "WORD" allows
                // Int, Word and UInt.
                case "BYTE":
                case "SINT":
                    lstTypeClasses.Add(TypeClass.Byte);
                    lstTypeClasses.Add(TypeClass.SInt);
                    break;
                case "UINT":
                case "INT":
                case "WORD":
                    lstTypeClasses.Add(TypeClass.Int);
                    lstTypeClasses.Add(TypeClass.Word);
                    lstTypeClasses.Add(TypeClass.UInt);
                    break;
                case "UDINT":
                case "DINT":
                case "DWORD":
                    lstTypeClasses.Add(TypeClass.DInt);
                    lstTypeClasses.Add(TypeClass.DWord);
                    lstTypeClasses.Add(TypeClass.UDInt);
                    break;
                case "REAL":
                    lstTypeClasses.Add(TypeClass.Real);
                    break;
                case "TIME":
                    lstTypeClasses.Add(TypeClass.Time);
                    break;
            }

            return lstTypeClasses.ToArray();
        }
    }

    /// <summary>
    /// Adapts a WPF window to IWin32Window by exposing its native window handle.
    /// </summary>
    class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public Wpf32Window(Window wpfWindow)
        {
            // The handle is read once, when the object is constructed. A window without a native
            // handle yet gives IntPtr.Zero.
            Handle = new System.Windows.Interop.WindowInteropHelper(wpfWindow).Handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
