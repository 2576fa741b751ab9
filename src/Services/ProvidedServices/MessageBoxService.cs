/*
 * Builds and shows themed dialog windows for the rest of the app through one lazily created
 * instance. Each public method moves onto the UI thread with Dispatcher.Invoke, creates a new
 * window, and sets its title and message. It also sets brushes from the application resources,
 * button text and visibility, and wraps any caller actions as Prism commands before showing the
 * window. Invoke is synchronous and the message boxes use ShowDialog, so the caller blocks until
 * the user closes the box. An Action passed in can therefore set a local flag that the caller
 * reads right after the call returns.
 */
using Portals.Views;
using Prism.Commands;
using System;
using System.Media;
using System.Windows.Media;

namespace Portals.Services.ProvidedServices
{
    public sealed class MessageBoxService
    {

        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode builds the instance on the first read of
        /// Instance, so concurrent first callers still share one object.
        /// </summary>
        private static readonly Lazy<MessageBoxService> lazy = new Lazy<MessageBoxService>(() => new MessageBoxService());

        public static MessageBoxService Instance { get { return lazy.Value; } }

        /// <summary>
        /// Private, so Instance is the only way to obtain the service.
        /// </summary>
        private MessageBoxService()
        {

        }

        /// <summary>
        /// Shows a text-input window. inputChangedCommand and onWindowCloseCommand are wrapped as
        /// DelegateCommand&lt;string&gt; and passed to the window only when non-null; when they
        /// fire and with what string depends on the window. inputBoxText is passed through even
        /// when null.
        /// </summary>
        public void ShowInputWindow(string title, string message, bool modal, Action<string> inputChangedCommand, string inputBoxText = null, Action<string> onWindowCloseCommand = null)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var inputWindow = new MaterialInputWindow();
                inputWindow.setTitle(title);
                inputWindow.setMessage(message);
                inputWindow.setInputBoxText(inputBoxText);
                inputWindow.setTitlebarColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation0"]);
                // The positive button is hidden, so the negative button, relabelled Done, is the
                // remaining button.
                inputWindow.setPositiveButtonVisible(false);
                inputWindow.setNegativeButtonText(Properties.Resources.Done);
                inputWindow.setNegativeButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLButtonBackground"]);
                if (inputChangedCommand != null)
                {
                    inputWindow.setInputChangedCommand(new DelegateCommand<string>(inputChangedCommand));
                }
                if(onWindowCloseCommand != null)
                {
                    inputWindow.setOnWindowClosedCommand(new DelegateCommand<string>(onWindowCloseCommand));
                }
                // With modal true, ShowDialog keeps Invoke, and so the caller, blocked until the
                // window closes; with false, Show returns at once and this method returns while
                // the window stays open.
                if (modal)
                {
                    inputWindow.ShowDialog();
                } else
                {
                    inputWindow.Show();
                }
            });
        }

        /// <summary>
        /// Error box: only the negative button is shown, labelled OK on an elevated background, and
        /// the Hand system sound plays before the dialog opens. ShowDialog blocks the caller until
        /// the box is dismissed.
        /// </summary>
        public void ShowError(string title, string message)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var messageBox = new MaterialMessageBox();
                messageBox.setTitle(title);
                messageBox.setMessage(message);
                messageBox.setTitlebarColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation0"]);
                messageBox.setIcon("\xF8B6");
                messageBox.setIconColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLForeground"]);
                messageBox.setNegativeButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation1"]);
                messageBox.setPositiveButtonVisible(false);
                messageBox.setNegativeButtonText(Properties.Resources.OK);
                SystemSounds.Hand.Play();
                messageBox.ShowDialog();
            });
            
        }

        /// <summary>
        /// Plain message, the mirror of ShowError: the negative button is hidden, the positive one
        /// is labelled OK, and the Beep sound plays instead of Hand.
        /// </summary>
        public void ShowMessage(string title, string message)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var messageBox = new MaterialMessageBox();
                messageBox.setTitle(title);
                messageBox.setMessage(message);
                messageBox.setTitlebarColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation0"]);
                messageBox.setIcon("\xE88E");
                messageBox.setIconColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLForeground"]);
                messageBox.setNegativeButtonVisible(false);
                messageBox.setPositiveButtonText(Properties.Resources.OK);
                messageBox.setPositiveButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLButtonBackground"]);
                SystemSounds.Beep.Play();
                messageBox.ShowDialog();
            });
        }

        /// <summary>
        /// Yes/No confirmation. Each action is bound to its button through a DelegateCommand only
        /// when non-null. Because ShowDialog blocks inside the synchronous Invoke, whichever action
        /// the user triggered has already run when this method returns; callers such as
        /// CloseAllPortals depend on that.
        /// </summary>
        public void ShowYesNo(string title, string message, Action yesCommand, Action noCommand = null)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var messageBox = new MaterialMessageBox();
                messageBox.setTitle(title);
                messageBox.setMessage(message);
                messageBox.setTitlebarColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLBackgroundElevation0"]);
                messageBox.setIcon("\xE88E");
                messageBox.setIconColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLForeground"]);
                messageBox.setPositiveButtonText(Properties.Resources.Yes);
                messageBox.setPositiveButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLButtonBackground"]);
                if (yesCommand != null)
                {
                    messageBox.setPositiveButtonCommand(new DelegateCommand(yesCommand));
                }
                messageBox.setNegativeButtonText(Properties.Resources.No);
                messageBox.setNegativeButtonColor((SolidColorBrush)System.Windows.Application.Current.Resources["PTLButtonBackground"]);
                if (noCommand != null)
                {
                    messageBox.setNegativeButtonCommand(new DelegateCommand(noCommand));
                }
                SystemSounds.Beep.Play();
                messageBox.ShowDialog();
            });
        }
    }
}
