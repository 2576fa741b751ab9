using Portals.Views;
using Prism.Commands;
using System;
using System.Media;
using System.Windows.Media;

namespace Portals.Services.ProvidedServices
{
    /// <summary>
    /// Singleton. Every method runs its dialog through the UI dispatcher with Invoke, so it can be
    /// called from any thread and blocks the caller while the lambda runs.
    /// </summary>
    public sealed class MessageBoxService
    {

        private static readonly Lazy<MessageBoxService> lazy = new Lazy<MessageBoxService>(() => new MessageBoxService());

        public static MessageBoxService Instance { get { return lazy.Value; } }

        private MessageBoxService()
        {

        }

        /// <summary>
        /// When modal is true, this returns only after the window closes. When false, it returns as
        /// soon as the window is shown.
        /// </summary>
        public void ShowInputWindow(string title, string message, bool modal, Action<string> inputChangedCommand, string inputBoxText = null, Action<string> onWindowCloseCommand = null)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var rb = new MaterialInputWindow();
                rb.setTitle(title);
                rb.setMessage(message);
                rb.setInputBoxText(inputBoxText);
                rb.setTitlebarColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation0"]);
                // Only the negative button is shown, labelled Done. Input reaches the caller
                // through inputChangedCommand as it changes, not through a confirm button.
                rb.setPositiveButtonVisible(false);
                rb.setNegativeButtonText(Properties.Resources.Done);
                rb.setNegativeButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLButtonBackground"]);
                // A null callback is skipped, so the window gets no command for that event.
                if (inputChangedCommand != null)
                {
                    rb.setInputChangedCommand(new DelegateCommand<string>(inputChangedCommand));
                }
                if(onWindowCloseCommand != null)
                {
                    rb.setOnWindowClosedCommand(new DelegateCommand<string>(onWindowCloseCommand));
                }
                if (modal)
                {
                    rb.ShowDialog();
                } else
                {
                    rb.Show();
                }
            });
        }

        public void ShowError(string title, string message)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var rb = new MaterialMessageBox();
                rb.setTitle(title);
                rb.setMessage(message);
                rb.setTitlebarColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation0"]);
                rb.setIcon("\xF8B6");
                rb.setIconColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLForeground"]);
                rb.setNegativeButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation1"]);
                rb.setPositiveButtonVisible(false);
                rb.setNegativeButtonText(Properties.Resources.OK);
                // The sound plays before ShowDialog because ShowDialog blocks until the box is
                // closed.
                SystemSounds.Hand.Play();
                rb.ShowDialog();
            });
            
        }

        public void ShowMessage(string title, string message)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var rb = new MaterialMessageBox();
                rb.setTitle(title);
                rb.setMessage(message);
                rb.setTitlebarColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation0"]);
                rb.setIcon("\xE88E");
                rb.setIconColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLForeground"]);
                rb.setNegativeButtonVisible(false);
                rb.setPositiveButtonText(Properties.Resources.OK);
                rb.setPositiveButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLButtonBackground"]);
                SystemSounds.Beep.Play();
                rb.ShowDialog();
            });
        }

        /// <summary>
        /// Invoke plus ShowDialog means this returns only after the dialog closes. CloseAllPortals
        /// and ImportSettings rely on that and read a flag set by yesCommand right after the call.
        /// </summary>
        public void ShowYesNo(string title, string message, Action yesCommand, Action noCommand = null)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var rb = new MaterialMessageBox();
                rb.setTitle(title);
                rb.setMessage(message);
                rb.setTitlebarColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation0"]);
                rb.setIcon("\xE88E");
                rb.setIconColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLForeground"]);
                rb.setPositiveButtonText(Properties.Resources.Yes);
                rb.setPositiveButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLButtonBackground"]);
                // Null commands are left unset, so that button gets no action.
                if (yesCommand != null)
                {
                    rb.setPositiveButtonCommand(new DelegateCommand(yesCommand));
                }
                rb.setNegativeButtonText(Properties.Resources.No);
                rb.setNegativeButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLButtonBackground"]);
                if (noCommand != null)
                {
                    rb.setNegativeButtonCommand(new DelegateCommand(noCommand));
                }
                SystemSounds.Beep.Play();
                rb.ShowDialog();
            });
        }
    }
}
