/*
 * Shows the mapping list as a tree of module rows, each holding its signal rows, and rebuilds it
 * from CDataManager.MappingList.Current whenever the list reports an update or a type filter is
 * toggled. Five toggle filters choose which module types enter the tree, and the up, down and
 * delete commands act on the selected module row and mirror each change in the mapping catalog.
 * Selecting a module row passes its module to the catalog, and a rebuild reselects the module that
 * was selected before. Added and deleted local variables are only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Language;
using TelecontrolCore.Data.Mapping;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Status;
using TelecontrolCore.ViewModel.MVVM;
using TelecontrolCore.ViewModel.TreeView;
using Path = System.IO.Path;
using Task = System.Threading.Tasks.Task;

namespace TelecontrolCore.ViewModel.UserInterface
{
	class CUISignalMapping_ViewModel : CBaseViewModel
	{
		#region Public Property
		/// <summary>
		/// signal mapping commands
		/// </summary>
		public CCommand Command_Filter_BI { get; set; }
		public CCommand Command_Filter_BO { get; set; }
		public CCommand Command_Filter_AI { get; set; }
		public CCommand Command_Filter_AO { get; set; }
		public CCommand Command_Filter_Local { get; set; }
		public CCommand Command_Down { get; set; }
		public CCommand Command_Up { get; set; }
		public CCommand Command_KeyDelete { get; set; }

		/// <summary>
		/// The File tree
		/// </summary>
		public CTreeListMember MappingTree { get; set; } = new CTreeListMember();

		public bool? IsChecked_Filter_BI { get; set; } = false;
		public bool? IsChecked_Filter_BO { get; set; } = false;
		public bool? IsChecked_Filter_AI { get; set; } = false;
		public bool? IsChecked_Filter_AO { get; set; } = false;
		public bool? IsChecked_Filter_Local { get; set; } = false;
		#endregion

		#region Construction
		public CUISignalMapping_ViewModel()
		{
			//inside the data of the mapping list
			CDataManager.MappingList.Current.ListUpdate +=
				new Action<CMapping>(Event_MappingList_ReadDone);

			CDataManager.MappingList.Current.LocalsUpdated +=
				new Action<UpdateReason, CSignal>(Event_LocalsUpdated);

			//inside the view model
			this.Command_Filter_BI = new CCommand(new Action<object>(Filter_BI));
			this.Command_Filter_BO = new CCommand(new Action<object>(Filter_BO));
			this.Command_Filter_AI = new CCommand(new Action<object>(Filter_AI));
			this.Command_Filter_AO = new CCommand(new Action<object>(Filter_AO));
			this.Command_Filter_Local = new CCommand(new Action<object>(Filter_Local));
			this.Command_Down = new CCommand(new Action<object>(ItemDown));
			this.Command_Up = new CCommand(new Action<object>(ItemUp));
			this.Command_KeyDelete = new CCommand(new Action<object>(KeyDelete));

			// Builds the tree at once when the list already holds entries, so the view is not
			// empty until the next ListUpdate.
			if (CDataManager.MappingList.Current.Count() > 0)
				Event_MappingList_ReadDone(CDataManager.MappingList.Current);
		}

		
		/// <summary>
		/// Only top-level module rows are searched, so a selected signal row deletes nothing. The
		/// catalog's Delete, ShiftUp and ShiftDown take no argument; this class hands the catalog a
		/// module only through SetCurrentModule when a row becomes selected.
		/// </summary>
		private void KeyDelete(object obj)
		{
			CTreeListMember cSelected = MappingTree.Subnodes.FirstOrDefault(x => x.IsSelected == true);

			// Only a device module is deleted; the Local module holds the project's variables.
			if (cSelected?.Module != null && cSelected.Module.SignalType != ENUM_SignalType.Local)
			{
				// MODULE
				CDataManager.MappingList.Current.MappingCatalog.Delete();

				MappingTree.Subnodes.Remove(cSelected);
			}
        }

        private void ItemUp(object obj)
		{
			if (MappingTree.Subnodes.Any(x => x.IsSelected == true))
			{
				int iIndex = MappingTree.Subnodes.IndexOf(MappingTree.Subnodes.FirstOrDefault(x => x.IsSelected == true));
				
				// A row moves up only from index 2 or higher, so a module at index 2 goes to 1 and
				// never reaches 0.
				if (iIndex > 1)
				{
					// MODULE
					CDataManager.MappingList.Current.MappingCatalog.ShiftUp();

					MappingTree.Subnodes.Move(iIndex, iIndex-1);
				}
			}
		}

		private void ItemDown(object obj)
		{
			if (MappingTree.Subnodes.Any(x => x.IsSelected == true))
			{
				int iIndex = MappingTree.Subnodes.IndexOf(MappingTree.Subnodes.FirstOrDefault(x => x.IsSelected == true));
				
				// The first and last rows stay put, so in a tree of 4 rows only indices 1 and 2
				// can move down. Here the tree changes before the catalog, the reverse of ItemUp.
				if (iIndex < MappingTree.Subnodes.Count - 1 && iIndex > 0)
				{
					MappingTree.Subnodes.Move(iIndex, iIndex+1);

					// MODULE
					CDataManager.MappingList.Current.MappingCatalog.ShiftDown();
				}
			}
		}


		private void Filter_BI(object obj)
		{
			// The command parameter must be the ToggleButton itself; any other value gives null
			// here and throws on the next line. A null IsChecked from an indeterminate button is
			// stored as is.
			ToggleButton tbtnFilter = obj as ToggleButton;
			IsChecked_Filter_BI = tbtnFilter.IsChecked;

			CreateMappingTree(CDataManager.MappingList.Current);
		}
		private void Filter_BO(object obj)
		{
			ToggleButton tbtnFilter = obj as ToggleButton;
			IsChecked_Filter_BO = tbtnFilter.IsChecked;

			CreateMappingTree(CDataManager.MappingList.Current);
		}
		private void Filter_AI(object obj)
		{
			ToggleButton tbtnFilter = obj as ToggleButton;
			IsChecked_Filter_AI = tbtnFilter.IsChecked;

			CreateMappingTree(CDataManager.MappingList.Current);
		}
		private void Filter_AO(object obj)
		{
			ToggleButton tbtnFilter = obj as ToggleButton;
			IsChecked_Filter_AO = tbtnFilter.IsChecked;

			CreateMappingTree(CDataManager.MappingList.Current);
		}
		private void Filter_Local(object obj)
		{
			ToggleButton tbtnFilter = obj as ToggleButton;
			IsChecked_Filter_Local = tbtnFilter.IsChecked;

			CreateMappingTree(CDataManager.MappingList.Current);
		}

		
        #endregion

        #region Function
        /// <summary>
        /// Event_MappingList_ReadDone
        /// </summary>
        /// <param name="cMappingList"></param>
        private void Event_MappingList_ReadDone(CMapping cMappingList)
		{
			// The worker task returns to the caller at once, and Invoke runs the rebuild on the UI
			// thread, which is the only thread that touches the tree.
			Task.Factory.StartNew(() =>
			{
				//work in the UI
				System.Windows.Application.Current.Dispatcher.Invoke(() =>
				{
					CreateMappingTree(CDataManager.MappingList.Current);
				});
			});
		}

		//Refresh all views when modules or signals are added / deleted to mapping, for example
		private void Event_LocalsUpdated(UpdateReason eUpdateReason, CSignal cSignal)
		{
			// Only Add and Delete are logged; any other reason is ignored, and the tree is not
			// rebuilt here.
			if (eUpdateReason == UpdateReason.Add)
				CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgAddLocalVar"), cSignal.Variable, cSignal.DataType.ToString());

			if (eUpdateReason == UpdateReason.Delete)
				CDataManager.StatusLogging.AddStatus(ENUM_MSG_TYPE.ENUM_MSG_INFO, null, CLanguageModel.GetText("msgDeleteLocalVar"), cSignal.Variable);
		}
		#endregion

		#region TreeView

		private void CreateMappingTree(CMapping cMappingList)
		{
			if (cMappingList == null) return;

			// The rows are all recreated, so reselection after the rebuild matches on the module
			// reference, not on the row.
			CTreeListMember cCurrentSelected = MappingTree.Subnodes.FirstOrDefault(x => x.IsSelected == true);

			//reset local list
			MappingTree.Subnodes.Clear();
			List<CModule> lModuleList = new List<CModule>();

			// A null (indeterminate) filter counts as on. A DIDO module matches both BI and BO,
			// but the BO query skips modules already listed, so with both filters on it appears
			// once.
			if (IsChecked_Filter_BI ?? true)
				lModuleList.AddRange(cMappingList.GetAllModules().FindAll(x =>
					x.SignalType == ENUM_SignalType.DI || x.SignalType == ENUM_SignalType.DIDO));

			if (IsChecked_Filter_BO ?? true)
				lModuleList.AddRange(
					cMappingList.GetAllModules()
						.FindAll(
							x => !lModuleList.Contains(x) &&
								 (x.SignalType == ENUM_SignalType.DO || x.SignalType == ENUM_SignalType.DIDO)));

			if (IsChecked_Filter_AI ?? true)
				lModuleList.AddRange(
					cMappingList.GetAllModules().FindAll(x => x.SignalType == ENUM_SignalType.AI));

			if (IsChecked_Filter_AO ?? true)
				lModuleList.AddRange(
					cMappingList.GetAllModules().FindAll(x => x.SignalType == ENUM_SignalType.AO));

			if (IsChecked_Filter_Local ?? true)
				lModuleList.AddRange(
					cMappingList.GetAllModules().FindAll(x => x.SignalType == ENUM_SignalType.Local));

			// With every filter off, the tree shows all modules instead of none; a single null
			// filter is enough to skip this fallback.
			if (IsChecked_Filter_BI == false && IsChecked_Filter_BO == false && IsChecked_Filter_AI == false &&
				IsChecked_Filter_AO == false && IsChecked_Filter_Local == false)
			{
				lModuleList.AddRange(cMappingList.GetAllModules());
			}


			foreach (CModule module in lModuleList)
			{
				CTreeListMember mmbNode = new CTreeListMember
				{ Slot = module.Slot.ToString(), Text = module.Name, ImageString = module.Image, Module = module };

				if (module.Slot == 0)
					mmbNode.Slot = string.Empty;

				mmbNode.Selected += Event_Module_Selected;

				MappingTree.Subnodes.Add(mmbNode);


				foreach (var signal in module.Subnodes)
				{
					// Signal is assigned after SignalTypeChoiceVisibility, so the Signal setter
					// can still hide the type choice for a signal under a Special module.
					CTreeListMember memberChild = new CTreeListMember
					{
						VariableVisibility = Visibility.Visible,
						SignalTypeChoiceVisibility = Visibility.Visible,
						Signal = (CSignal)signal
					};

					mmbNode.Subnodes.Add(memberChild);
				}
			}

			// Setting IsSelected raises Selected, which runs Event_Module_Selected and sets the
			// catalog's current module again.
			if (cCurrentSelected != null && MappingTree.Subnodes.Any(x => x.Module != null && x.Module == cCurrentSelected.Module))
				MappingTree.Subnodes.FirstOrDefault(x => x.Module == cCurrentSelected.Module).IsSelected = true;
		}


		/// <summary>
		/// Event_Module_Selected
		/// </summary>
		/// <param name="cRaiseMember"></param>
		private void Event_Module_Selected(CTreeListMember cRaiseMember)
		{
			// Only module rows subscribe to this handler.
			if (cRaiseMember.Module != null)
				CDataManager.MappingList.Current.MappingCatalog.SetCurrentModule(cRaiseMember.Module);
		}

		#endregion
	}
}
