using System;
using System.Windows.Input;

namespace IxvaVan.Common
{
    /// <summary>
    /// A command that is always enabled and runs the given action with the command parameter.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;

        public DelegateCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
