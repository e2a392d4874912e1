using System;
using System.Windows.Input;

namespace TelecontrolCore.ViewModel.MVVM
{
    /// <summary>
    /// Command that runs an action with the command parameter. Without a can-execute function it
    /// can always run. CanExecuteChanged is raised by OnCanExecuteChanged and whenever WPF
    /// requeries its commands, so rules that depend on other state refresh by themselves.
    /// </summary>
    public class CCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;
        private event EventHandler _canExecuteChanged;

        public CCommand(Action<object> execute) : this(execute, null)
        {
        }

        public CCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                _canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void OnCanExecuteChanged()
        {
            _canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
