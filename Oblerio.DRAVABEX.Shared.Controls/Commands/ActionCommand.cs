/*
 * Adapts a parameterless action and an availability check to WPF's ICommand; any command parameter
 * is ignored.
 */
using System;
using System.Windows.Input;

namespace Oblerio.DRAVABEX.Shared.Controls.Commands
{
	internal class ActionCommand : ICommand
	{
		private readonly Action _executeAction;
		private readonly Func<bool> _canExecuteFunc;

		/// <summary>
		/// Hooks CommandManager.RequerySuggested, so CanExecute is re-queried whenever WPF suggests
		/// a requery.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		/// <summary>
		/// With no check supplied, the command is always executable.
		/// </summary>
		public ActionCommand(Action executeAction) : this(() => true, executeAction)
		{
		}

		public ActionCommand(Func<bool> canExecuteFunc, Action executeAction)
		{
			_canExecuteFunc = canExecuteFunc;
			_executeAction = executeAction;
		}

		public bool CanExecute(object parameter)
		{
			return _canExecuteFunc();
		}

		public void Execute(object parameter)
		{
			_executeAction();
		}
	}
}
