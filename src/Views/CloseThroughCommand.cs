using Prism.Commands;
using System;
using System.Windows;

namespace Portals.Views
{
    /// <summary>
    /// For the windows whose view model saves and then closes them through CloseCommand(window):
    /// every close (the window's own close box, or Close from its Close button) goes through it.
    /// </summary>
    internal static class CloseThroughCommand
    {
        public static void Attach(Window window, DelegateCommand<Window> closeCommand)
        {
            bool commandRan = false;
            window.Closing += (s, e) =>
            {
                if (commandRan)
                {
                    return;
                }
                // Close may not be called while Closing runs, so this close is cancelled and the
                // command runs right after it; its own Close then goes through.
                commandRan = true;
                e.Cancel = true;
                window.Dispatcher.BeginInvoke(new Action(() => closeCommand.Execute(window)));
            };
        }
    }
}
