using System;
using System.Windows.Input;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The command the view models hand to their views: ExecuteFunc runs what the command does,
    /// CanExecuteFunc (when set) says whether it may run now.
    /// </summary>
    public class ActionCommand : ICommand
    {
        public Func<object, bool> CanExecuteFunc { get; set; }

        public Action<object> ExecuteFunc { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteFunc == null || CanExecuteFunc(parameter);
        }

        public void Execute(object parameter)
        {
            if (ExecuteFunc != null)
            {
                ExecuteFunc(parameter);
            }
        }
    }
}
