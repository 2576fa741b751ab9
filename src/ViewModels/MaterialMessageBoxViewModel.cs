/*
 * Holds the state and commands behind a material-styled message box: a title, a message, an
 * optional icon character with its brush, and up to two buttons whose caption, brush and
 * visibility can be changed. The hosting window sets CloseAction, and the caller sets
 * PositiveButtonCommand and NegativeButtonCommand. The view binds to the Local commands. Each
 * Local command first invokes CloseAction and then runs the caller's command if one was given.
 * Unlike the input dialog model, it has no text input and no title-bar drag command.
 */
using Prism.Commands;
using System;
using System.Windows.Media;

namespace Portals.ViewModels
{
    public class MaterialMessageBoxViewModel : Utils.Bindable
    {
        /// <summary>
        /// Assigned by the hosting window. If it stays null, the button commands still run the
        /// caller's commands but request no close.
        /// </summary>
        public Action CloseAction;
        private DelegateCommand _closeCommand;
        /// <summary>
        /// Built lazily on first read and reused afterwards.
        /// </summary>
        public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand));
        void ExecuteCloseCommand()
        {
            CloseAction?.Invoke();
        }

        private DelegateCommand _positiveButtonCommandLocal;
        public DelegateCommand PositiveButtonCommandLocal => _positiveButtonCommandLocal ?? (_positiveButtonCommandLocal = new DelegateCommand(ExecutePositiveButtonCommandLocal));
        /// <summary>
        /// Closing comes first, then the caller's command. A null caller command is skipped, so the
        /// button still just closes the box.
        /// </summary>
        void ExecutePositiveButtonCommandLocal()
        {
            CloseAction?.Invoke();
            PositiveButtonCommand?.Execute();
        }

        private DelegateCommand _negativeButtonCommandLocal;
        public DelegateCommand NegativeButtonCommandLocal => _negativeButtonCommandLocal ?? (_negativeButtonCommandLocal = new DelegateCommand(ExecuteNegativeButtonCommandLocal));
        void ExecuteNegativeButtonCommandLocal()
        {
            CloseAction?.Invoke();
            NegativeButtonCommand?.Execute();
        }

        private DelegateCommand _positiveButtonCommand = null;
        /// <summary>
        /// Both caller commands default to null and are optional.
        /// </summary>
        public DelegateCommand PositiveButtonCommand { get => _positiveButtonCommand; set => SetProperty(ref _positiveButtonCommand, value); }

        private DelegateCommand _negativeButtonCommand = null;
        public DelegateCommand NegativeButtonCommand { get => _negativeButtonCommand; set => SetProperty(ref _negativeButtonCommand, value); }

        private string _messageBoxTitle = "Message";
        public string MessageBoxTitle { get => _messageBoxTitle; set => SetProperty(ref _messageBoxTitle, value); }

        private string _message = "This is a message, you are not supposed to see this, something went wrong";
        public string Message { get => _message; set => SetProperty(ref _message, value); }

        /// <summary>
        /// The default is a one-character string written as a hexadecimal escape. Callers may
        /// replace it together with IconColor.
        /// </summary>
        private string _icon = "\xE88E";
        public string Icon { get => _icon; set => SetProperty(ref _icon, value); }

        private SolidColorBrush _iconColor = new SolidColorBrush(Colors.CornflowerBlue);
        public SolidColorBrush IconColor { get => _iconColor; set => SetProperty(ref _iconColor, value); }

        /// <summary>
        /// Captions default to the Yes and No resource strings.
        /// </summary>
        private string _positiveButtonText = Properties.Resources.Yes;
        public string PositiveButtonText { get => _positiveButtonText; set => SetProperty(ref _positiveButtonText, value); }

        private string _negativeButtonText = Properties.Resources.No;
        public string NegativeButtonText { get => _negativeButtonText; set => SetProperty(ref _negativeButtonText, value); }

        private SolidColorBrush _positiveButtonColor = new SolidColorBrush(Colors.DarkGreen);
        public SolidColorBrush PositiveButtonColor { get => _positiveButtonColor; set => SetProperty(ref _positiveButtonColor, value); }

        private SolidColorBrush _negativeButtonColor = new SolidColorBrush(Colors.DarkRed);
        public SolidColorBrush NegativeButtonColor { get => _negativeButtonColor; set => SetProperty(ref _negativeButtonColor, value); }

        private bool _showPositiveButton = true;
        public bool ShowPositiveButton { get => _showPositiveButton; set => SetProperty(ref _showPositiveButton, value); }

        private bool _showNegativeButton = true;
        public bool ShowNegativeButton { get => _showNegativeButton; set => SetProperty(ref _showNegativeButton, value); }

        private bool _showIcon = true;
        /// <summary>
        /// The icon starts visible, like both buttons.
        /// </summary>
        public bool ShowIcon { get => _showIcon; set => SetProperty(ref _showIcon, value); }

        /// <summary>
        /// Parsed once from a hex string when the model is created, as in the input dialog model.
        /// </summary>
        private SolidColorBrush _titlebarColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#222f3e"));
        public SolidColorBrush TitlebarColor { get => _titlebarColor; set => SetProperty(ref _titlebarColor, value); }
    }
}
