/*
 * Wraps delegates as a WPF command: Execute hands the command parameter to the action, CanExecute
 * asks the optional predicate, and CanExecuteChanged handlers are attached to
 * CommandManager.RequerySuggested, so bound controls re-query whenever WPF suggests it.
 */
using System;
using System.Windows.Input;

namespace Welsaro.Components.MVVM
{
    /// <summary>
    /// A command that runs the given action with the command parameter. Without a predicate it can
    /// always execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled; otherwise the predicate's answer
            // for this parameter decides.
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
