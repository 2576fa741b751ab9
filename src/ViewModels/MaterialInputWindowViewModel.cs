/*
 * Holds the state and commands behind a material-styled input dialog: a title, a message, a text
 * box, and two optional buttons whose caption, brush and visibility can be changed. The hosting
 * window assigns CloseAction, and the caller assigns PositiveButtonCommand, NegativeButtonCommand
 * and InputChangedCommand. The view binds to the Local commands. Each button command first invokes
 * CloseAction and then runs the caller's command, so the dialog still closes when the caller left
 * a command null. Typed text is passed unchanged to InputChangedCommand, and the title bar drags
 * the window while the left button is held.
 */
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Portals.ViewModels
{
    internal class MaterialInputWindowViewModel : Utils.Bindable
    {
        /// <summary>
        /// Set by the window that shows this model. While it is null, the button commands skip
        /// closing but still forward to the caller's commands.
        /// </summary>
        public Action CloseAction;
        private DelegateCommand _closeCommand;
        /// <summary>
        /// Created on first read and cached, so later reads return the same command instance.
        /// </summary>
        public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand));
        void ExecuteCloseCommand()
        {
            CloseAction?.Invoke();
        }

        private DelegateCommand _positiveButtonCommandLocal;
        public DelegateCommand PositiveButtonCommandLocal => _positiveButtonCommandLocal ?? (_positiveButtonCommandLocal = new DelegateCommand(ExecutePositiveButtonCommandLocal));
        /// <summary>
        /// CloseAction runs before the caller's command, so the close request has already been made
        /// by the time the caller's callback runs.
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

        private DelegateCommand<string> _inputChangedCommandLocal;
        public DelegateCommand<string> InputChangedCommandLocal => _inputChangedCommandLocal = new DelegateCommand<string>(ExecuteInputChangedCommandLocal);
        /// <summary>
        /// Forwards the text as is. If no InputChangedCommand was assigned, the input is dropped
        /// here.
        /// </summary>
        void ExecuteInputChangedCommandLocal(string text)
        {
            InputChangedCommand?.Execute(text);
        }

        private DelegateCommand _positiveButtonCommand = null;
        /// <summary>
        /// Null by default. The Local commands check for null, so assigning this is optional.
        /// </summary>
        public DelegateCommand PositiveButtonCommand { get => _positiveButtonCommand; set => SetProperty(ref _positiveButtonCommand, value); }

        private DelegateCommand _negativeButtonCommand = null;
        public DelegateCommand NegativeButtonCommand { get => _negativeButtonCommand; set => SetProperty(ref _negativeButtonCommand, value); }

        private DelegateCommand<string> _inputChangedCommand = null;
        public DelegateCommand<string> InputChangedCommand { get => _inputChangedCommand; set => SetProperty(ref _inputChangedCommand, value); }

        private string _inputBoxText = string.Empty;
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string InputBoxText { get => _inputBoxText; set => SetProperty(ref _inputBoxText, value); }

        private string _messageBoxTitle = "Message";
        public string MessageBoxTitle { get => _messageBoxTitle; set => SetProperty(ref _messageBoxTitle, value); }

        private string _message = "This is a message, you are not supposed to see this, something went wrong";
        public string Message { get => _message; set => SetProperty(ref _message, value); }

        /// <summary>
        /// Button captions default to the Yes and No strings from the project resources.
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
        /// <summary>
        /// Both buttons start visible.
        /// </summary>
        public bool ShowPositiveButton { get => _showPositiveButton; set => SetProperty(ref _showPositiveButton, value); }

        private bool _showNegativeButton = true;
        public bool ShowNegativeButton { get => _showNegativeButton; set => SetProperty(ref _showNegativeButton, value); }


        /// <summary>
        /// Parsed once from a hex string when the model is built. The cast to Color holds because
        /// the converter yields a Color for a valid hex colour string.
        /// </summary>
        private SolidColorBrush _titlebarColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#222f3e"));
        public SolidColorBrush TitlebarColor { get => _titlebarColor; set => SetProperty(ref _titlebarColor, value); }

        #region TitlebarMouseMoveCommand
        private DelegateCommand<Window> _titlebarMouseMove;
        public ICommand TitlebarMouseMove => _titlebarMouseMove ?? (_titlebarMouseMove = new DelegateCommand<Window>(ExecuteTitlebarMouseMove));

        /// <summary>
        /// The window arrives as the command parameter. DragMove is called only while the left
        /// button is down, because WPF's DragMove throws when the primary button is not pressed,
        /// and mouse-move events also arrive with no button held.
        /// </summary>
        void ExecuteTitlebarMouseMove(Window w)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                w.DragMove();
            }
        }
        #endregion
    }
}
