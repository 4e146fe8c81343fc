using System;
using System.Diagnostics;
using System.Windows.Input;

namespace SyvoDor.Widget
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other objects
    /// by invoking delegates. The default return value for the CanExecute method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        #endregion // Fields

        #region Constructors

        //Instantiates a new instance of RelayCommand
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        //Instantiates a new instance of RelayCommand
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null execute action is rejected here so that Execute never has to check for it.
            if (execute == null)
                throw new ArgumentNullException("execute");

            this._execute = execute;
            this._canExecute = canExecute;
        }
        #endregion // Constructors

        #region ICommand Members
        //defines the method that determines whether the command can execute in its current state

        [DebuggerStepThrough]
        public bool CanExecute(object parameters)
        {
            // When no predicate is given, the command can always execute.
            return _canExecute == null ? true : _canExecute(parameters);
        }

        //Occurs when changes occur that affect whether or not the command should execute.
        public event EventHandler CanExecuteChanged
        {
            // The event is routed through CommandManager.RequerySuggested, so WPF re-evaluates
            // CanExecute on input and focus changes without an explicit raise. That event holds
            // handlers weakly, so subscribers must keep their own reference.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        //Defines the method to be called when the command is invoked.
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        #endregion //ICommand Members
    }
}
