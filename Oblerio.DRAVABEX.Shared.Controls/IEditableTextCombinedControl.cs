/*
 * Control contract with one method, PropagateValueFromTextControl, returning a bool.
 */
using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls
{
	public interface IEditableTextCombinedControl
	{
		bool PropagateValueFromTextControl();
	}
}
