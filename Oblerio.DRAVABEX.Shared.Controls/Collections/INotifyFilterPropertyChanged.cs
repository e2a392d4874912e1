using System;

namespace Oblerio.DRAVABEX.Shared.Controls.Collections
{
	/// <summary>
	/// Interface for objects that notify if their properties used to filter a collection change, which requires to re-evaluate the filter
	/// </summary>
	public interface INotifyFilterPropertyChanged
	{
		/// <summary>
		/// Raised when a property that the filter depends on changes, so the filter is evaluated
		/// again.
		/// </summary>
		event EventHandler FilterPropertyChanged;
	}
}
