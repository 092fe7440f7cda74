// Stand-in for Prism 4.1's commands (Microsoft.Practices.Prism.Commands).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// A command whose parameter is handed to its delegates as T.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            // This stub has no null check on execute and fails only when the command runs. Prism's
            // DelegateCommand throws ArgumentNullException in the constructor.
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(T parameter)
        {
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute((T)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }
    }

    /// <summary>
    /// A command without a parameter.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
            : base(o => execute(), canExecute == null ? (Func<object, bool>)null : o => canExecute())
        {
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public void Execute()
        {
            Execute(null);
        }
    }

    /// <summary>
    /// Runs every registered command; it can run when all of them can.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> _commands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            // This stub accepts duplicates and the composite itself without complaint. Prism's
            // RegisterCommand rejects both with an exception.
            _commands.Add(command);
            command.CanExecuteChanged += (s, e) =>
            {
                var handler = CanExecuteChanged;
                if (handler != null) handler(this, e);
            };
        }

        public bool CanExecute(object parameter)
        {
            return _commands.Count > 0 && _commands.All(c => c.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            foreach (var command in _commands.ToList()) command.Execute(parameter);
        }
    }
}
