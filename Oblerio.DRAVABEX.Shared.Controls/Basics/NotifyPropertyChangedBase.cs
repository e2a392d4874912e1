/*
 * Gives subclasses a way to raise PropertyChanged: property setters call SetValue, which stores a
 * new value and notifies under the caller's name only when it differs.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Oblerio.DRAVABEX.Shared.Controls.Basics
{
	public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
	{
		#region Events

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Protected methods

		protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
		{
			PropertyChanged?.Invoke(this, args);
		}

		protected void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void NotifyThisPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected bool SetValue<TValue>(ref TValue member, TValue value, [CallerMemberName] string propertyName = null)
		{
			// Static object.Equals treats two nulls as equal; an equal value returns false and
			// raises no event.
			if (Equals(member, value)) { return false; }

			member = value;
			NotifyPropertyChanged(propertyName);
			return true;
		}

		#endregion
	}
}
