using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelecontrolCore.Data.Protocol.Basic;
using TelecontrolCore.ViewModel.MVVM;

namespace TelecontrolCore.ViewModel.TreeView
{
	/// <summary>
	/// Generic tree node wrapping an IBaseElement, following the element's text changes.
	/// </summary>
	public class CTreeMember : CBaseViewModel
	{

		#region Construction
		/// <summary>
		/// Constructor
		/// </summary>
		public CTreeMember()
		{
		}

		/// <summary>
		/// The element must not be null; its text changes are forwarded to Text.
		/// </summary>
		public CTreeMember(IBaseElement itfElement)
		{
			RefElement = itfElement;
			Text = itfElement.Text;
			ImageString = itfElement.ImageName;

			RefElement.TextChanged += Event_Element_TextChanged;
		}

		#endregion

		#region Events
		private void Event_Element_TextChanged()
		{
			Text = RefElement.Text;
		}
		#endregion

		public delegate void SelectedEventHandler(CTreeMember cRaiseMember);

		public event SelectedEventHandler Selected;

		#region Public Property

		public IBaseElement RefElement { get; set; }

		#region Image Property
		public ImageSource Image { get; set; }

		private string _Image;
		private string _Text;
		public string ImageString
		{
			get => _Image;
			set
			{
				if (value != null)
				{
					// Same prefix rule as in CTreeListMember, but here an empty name still creates
					// a BitmapImage.
					_Image = value.StartsWith("/Resources/") ? value : "/Resources/" + value;

					//Create BitmapImage object with the given ImageIcon Name
					Image = new BitmapImage(new Uri("pack://application:,,,/Telecontrol.Core;component" + _Image));
					PropChanged("ImageString");
				}
			}
		}
		#endregion

		public string Text
		{
			get
			{
				//Replace "_" to "__" for tree library bug which can't handle "_"
				//whenever non ExtTree uses this class , changes have to be made
				return _Text.Replace("_", "__");
			}
			set
			{
				_Text = value;
				PropChanged("Text");
			}
		}

		private bool _IsSelected;
		public bool IsSelected
		{
			get { return _IsSelected; }
			set
			{
				_IsSelected = value;
				PropChanged("IsSelected");

				// Unlike CTreeListMember, PropChanged is raised before Selected here. Selected is
				// raised only for the member that becomes selected, not for the one left.
				if (value)
					Selected?.Invoke(this);
			}
		}

		private bool _IsExpanded;
		public bool IsExpanded
		{
			get { return _IsExpanded; }
			set
			{
				_IsExpanded = value;
				PropChanged("IsExpanded");
			}
		}

		public MTObservableCollection<CTreeMember> Subnodes { get; set; } = new MTObservableCollection<CTreeMember>();
		#endregion
	}
}
