// Stand-in for Prism.Core's Prism.Commands.DelegateCommand and DelegateCommand<T> (Prism.Core is not
// served here): an ICommand that runs the delegate it is given and can always execute.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        /// <summary>
        /// In this stub, handlers are dropped and CanExecuteChanged never fires. Prism's
        /// DelegateCommand keeps handlers and raises the event through RaiseCanExecuteChanged.
        /// DelegateCommand&lt;T&gt; below does the same.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute() => _executeMethod();

        bool ICommand.CanExecute(object parameter) => true;

        void ICommand.Execute(object parameter) => Execute();
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute(T parameter) => _executeMethod(parameter);

        bool ICommand.CanExecute(object parameter) => true;

        void ICommand.Execute(object parameter) => Execute(parameter == null ? default : (T)parameter);
    }
}
