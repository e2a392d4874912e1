/*
 * Wraps one row of the signal-mapping tree for WPF binding. A row carries either a module, set
 * through Module with Slot, Text and ImageString filled by the caller, or a signal, set through
 * Signal, which copies the signal's text, tooltip, image, link state, variable and data type into
 * bindable properties. Both setters subscribe to events on the wrapped object, so later changes to
 * text, slot or links update the row through PropChanged. Selecting a row raises Selected, and the
 * preprocess command opens a modal dialog for the row's signal and then refreshes its icon.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelecontrolCore.Data;
using TelecontrolCore.Data.Mapping.Objects;
using TelecontrolCore.Data.Status;
using TelecontrolCore.ViewModel.MVVM;
using TelecontrolCore.View;

namespace TelecontrolCore.ViewModel.TreeView
{
	class CTreeListMember : CBaseViewModel
	{

		#region Construction

		/// <summary>
		/// Constructor
		/// </summary>
		public CTreeListMember()
		{
			// Field initializers run before this body, so Subnodes and _syncLock already exist
			// here; registering them makes WPF bindings use the same lock when Subnodes is changed
			// off the UI thread.
			BindingOperations.EnableCollectionSynchronization(Subnodes, _syncLock);

			Command_PreProcess = new CCommand(new Action<object>(PreProcess));
		}

		/// <summary>
		/// Does nothing for a module row or for a signal without properties. ShowDialog blocks
		/// until the window closes, so the refresh below reads IsPreProcessActive after the dialog
		/// may have changed it.
		/// </summary>
		public void PreProcess(object obj)
		{
			if (Signal != null && Signal.Properties.Count > 0)
			{
				var window = new WindowPreProcess() { Owner = Application.Current.MainWindow };
				window.Signal = new CPreProcessProperties() { Signal = Signal };
				window.Signal.ShowFrameProperties();
				window.ShowDialog();

				//refresh visibility
				PreProcessIconVisibility = Signal.IsPreProcessActive ? Visibility.Visible : Visibility.Hidden;
			}
		}
		#endregion

		#region Event
		/// <summary>
		/// Runs when the linked object of an attached signal reports a change, and refreshes both
		/// link icons and their tooltips from its current state.
		/// </summary>
		private void Event_LinkChanged(CLinkedObject cLinkedObject)
		{
			LinkedIconVisibility = cLinkedObject.IsLinked ? Visibility.Visible : Visibility.Collapsed;
			LinkedIconToolTip = cLinkedObject.ObjectsNames;
			PreProcessLinkedIconVisibility = cLinkedObject.IsPreProcessLinked ? Visibility.Visible : Visibility.Collapsed;
			PreProcessLinkedIconToolTip = cLinkedObject.PreProcessObjectsNames;
		}

		private void Event_TextChanged()
		{
			Text = Signal.Text;
		}

		/// <summary>
		/// Slot 0 is shown as an empty cell and any other number as its digits, so 3 becomes "3".
		/// </summary>
		private void Event_SlotChanged(int obj)
		{
			Slot = obj == 0 ? string.Empty : obj.ToString();
		}
		#endregion

		public delegate void SelectedEventHandler(CTreeListMember cRaiseMember);

		public event SelectedEventHandler Selected;
		/// <summary>
		/// Lock for thread sync
		/// </summary>
		private readonly object _syncLock = new object();

		public CSignal Signal 
		{ 
			get { return _Signal; }
			// The assigned signal must not be null, since every line dereferences it. Each
			// assignment subscribes this row to the signal's LinkChanged and SignalTextChanged
			// events.
			set
			{
				_Signal = value;
				Text = _Signal.Text;
				ToolTip = _Signal.Description;
				ImageString = _Signal.Image;
				LinkedIconVisibility = _Signal.LinkedObject.IsLinked ? Visibility.Visible : Visibility.Hidden;
				LinkedIconToolTip = _Signal.LinkedObject.ObjectsNames;
				PreProcessLinkedIconVisibility = _Signal.LinkedObject.IsPreProcessLinked ? Visibility.Visible : Visibility.Hidden;
				PreProcessLinkedIconToolTip = _Signal.LinkedObject.PreProcessObjectsNames;
				Variable = _Signal.Variable;
				Type = _Signal.DataType.ToString();
				// The variable is editable only while no plug-in is active and the signal is not
				// Local. Type and VariableIsEnabled raise no change notice, so bindings see only
				// the value present when they read it.
				VariableIsEnabled = !CDataManager.PlugInActive && _Signal.SignalType != ENUM_SignalType.Local;
				PreProcessIconVisibility = _Signal.IsPreProcessActive ? Visibility.Visible : Visibility.Hidden;
				_Signal.LinkedObject.LinkChanged += Event_LinkChanged;
				_Signal.SignalTextChanged += Event_TextChanged;

				// A signal under a Special module hides the type choice and never gets the
				// preprocess button, even if it is DI, DO, AI or AO. Other signal types, such as
				// Local, keep the button at its Hidden default.
				if(value.Parent != null && value.Parent is CModule && (value.Parent as CModule).SignalType == ENUM_SignalType.Special)
				{
					SignalTypeChoiceVisibility = Visibility.Hidden;
				}
				else if (_Signal.SignalType == ENUM_SignalType.DI)
				{
					PreProcessButtonVisibility = Visibility.Visible;
				}
				else if (_Signal.SignalType == ENUM_SignalType.DO)
				{
					PreProcessButtonVisibility = Visibility.Visible;
				}
				else if (_Signal.SignalType == ENUM_SignalType.AI)
				{
					PreProcessButtonVisibility = Visibility.Visible;
				}
				else if (_Signal.SignalType == ENUM_SignalType.AO)
				{
					PreProcessButtonVisibility = Visibility.Visible;
				}
			}
		}

		public CModule Module
		{
			get { return _Module; }
			set
			{
				// The module must not be null; each assignment subscribes Event_SlotChanged, so
				// the row follows later slot changes.
				_Module = value;
				_Module.SlotChanged += Event_SlotChanged;
			}
		}


		/// <summary>
		/// Exposes the signal's data type as its integer enum value, or 0 when no signal is
		/// attached.
		/// </summary>
		public int SignalTypeChoice
		{
			get => Signal != null ? (int)Signal.DataType : 0;
			set
			{
				// The int is turned into text and parsed back, so 2 becomes "2" and then the
				// ENUM_DataType value 2. The change notice is raised even when no signal is
				// attached.
				if (Signal != null)
					Signal.DataType = (ENUM_DataType)Enum.Parse(typeof(ENUM_DataType), value.ToString());

				//Because SignalTypeChoice not a normal property automatic property changing was sometimes not called, therefore this line:
				PropChanged(nameof(SignalTypeChoice));
			}
		}


		/// <summary>
		/// Every icon, button and optional column starts hidden. A row shows one only after the
		/// Signal setter or the creating code turns it on.
		/// </summary>
		private Visibility _PreProcessLinkedIconVisibility = Visibility.Hidden;
		private Visibility _LinkedIconVisibility = Visibility.Hidden;
		private Visibility _PreProcessIconVisibility = Visibility.Hidden;
		private Visibility _VariableVisibility = Visibility.Hidden;
		private Visibility _PreProcessButtonVisibility = Visibility.Hidden;
		private Visibility _SignalTypeChoiceVisibility = Visibility.Hidden;



		/// <summary>
		/// The Object images
		/// </summary>
		public ImageSource Image { get; set; }
		/// <summary>
		/// The Subnodes of the Treeview
		/// </summary>
		public ObservableCollection<CTreeListMember> Subnodes { get; set; } = new ObservableCollection<CTreeListMember>();


		private string _Image;
		public string ImageString
		{
			get => _Image;
			set
			{
				if (value != null)
				{
					_Image = value.StartsWith("/Resources/") ? value : "/Resources/" + value;

					//Create BitmapImage object with the given ImageIcon Name, ignore empty strings
					if (!string.IsNullOrEmpty(value))
					{
						Image = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component" + _Image));
					}
					PropChanged("ImageString");
				}
			}
		}

		private bool _IsSelected;
		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value>true if this instance is selected; otherwise, false.</value>
		public bool IsSelected
		{
			get
			{
				return _IsSelected;
			}
			set
			{
				_IsSelected = value;
				// Selected is raised on every assignment to true, also when the value does not
				// change, but not when it becomes false.
				if (value)
					Selected?.Invoke(this);

				PropChanged("IsSelected");
			}
		}

		private bool _IsExpanded;
		/// <summary>
		/// Gets or sets a value indicating whether this instance is expanded.
		/// </summary>
		/// <value>true if this instance is expanded; otherwise, false.</value>
		public bool IsExpanded
		{
			get { return _IsExpanded; }
			set
			{
				_IsExpanded = value;

				PropChanged("IsExpanded");
			}
		}

		private string _Text;
		/// <summary>
		/// Gets or sets the name of the object.
		/// </summary>
		/// <value>The name of the object.</value>
		public string Text
		{
			get
			{
				return _Text;
			}
			set
			{
				_Text = value;

				PropChanged("Text");
			}
		}

		/// <summary>
		/// Gets or sets the tool tip of the object.
		/// </summary>
		/// <value>The tool tip of the object.</value>
		private string _ToolTip;
		public string ToolTip
		{
			get
			{
				return _ToolTip;
			}
			set
			{
				_ToolTip = value;

				PropChanged("ToolTip");
			}
		}

		private string _Slot;

		/// <summary>
		/// Gets or sets the slot of the object.
		/// </summary>
		/// <value>The slot of the object.</value>
		public string Slot
		{
			get
			{
				return _Slot;
			}
			set
			{
				_Slot = value;

				PropChanged("Slot");
			}
		}

		private CSignal _Signal;
		private CModule _Module;

		public Visibility LinkedIconVisibility
		{
			get { return _LinkedIconVisibility; }
			set
			{
				_LinkedIconVisibility = value;
				PropChanged("LinkedIconVisibility");
			}
		}

		public Visibility PreProcessLinkedIconVisibility
		{
			get { return _PreProcessLinkedIconVisibility; }
			set
			{
				_PreProcessLinkedIconVisibility = value;
				PropChanged("PreProcessLinkedIconVisibility");
			}
		}

		public Visibility PreProcessIconVisibility
		{
			get { return _PreProcessIconVisibility; }
			set
			{
				_PreProcessIconVisibility = value;
				PropChanged("PreProcessIconVisibility");
			}
		}

		public Visibility VariableVisibility
		{
			get { return _VariableVisibility; }
			set
			{
				_VariableVisibility = value;
				PropChanged("VariableVisibility");
			}
		}

		public Visibility PreProcessButtonVisibility
		{
			get { return _PreProcessButtonVisibility; }
			set
			{
				_PreProcessButtonVisibility = value;
				PropChanged("PreProcessButtonVisibility");
			}
		}

		public Visibility SignalTypeChoiceVisibility
		{
			get { return _SignalTypeChoiceVisibility; }
			set
			{
				_SignalTypeChoiceVisibility = value;
				PropChanged("SignalTypeChoiceVisibility");
			}
		}

		public string Variable
		{
			// Reads and writes pass straight to the attached signal. Without a signal the getter
			// returns an empty string, and the setter drops the value but still raises the change
			// notice.
			get { return Signal != null ? Signal.Variable : string.Empty; }
			set
			{
				if (Signal != null)
					Signal.Variable = value;
				PropChanged("Variable");
			}
		}

		private string _LinkedIconToolTip;
		public string LinkedIconToolTip
		{
			get { return _LinkedIconToolTip; }
			set
			{
				_LinkedIconToolTip = value;
				PropChanged("LinkedIconToolTip");
			}
		}

		private string _PreProcessLinkedIconToolTip;
		public string PreProcessLinkedIconToolTip
		{
			get { return _PreProcessLinkedIconToolTip; }
			set
			{
				_PreProcessLinkedIconToolTip = value;
				PropChanged("PreProcessLinkedIconToolTip");
			}
		}

		public CCommand Command_PreProcess { get; set; }

		public string Type { get; set; }

		public bool? VariableIsEnabled { get; set; } = false;
	}
}
