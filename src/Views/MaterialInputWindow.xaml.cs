/*
 * Builds a text prompt whose visible state lives entirely in a view model created with the window.
 * The set methods only copy values onto that view model, and the XAML reads them back through
 * DataContext. The view model gets the window's Close as its CloseAction, so its own commands can
 * end the prompt. Only the closed command is kept on the window rather than on the view model,
 * because it is run from the window's Closed event.
 */
using Portals.ViewModels;
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Portals.Views
{
    /// <summary>
    /// Text prompt over MaterialInputWindowViewModel, filled by MessageBoxService.ShowInputWindow.
    /// Each change of the text goes to the input-changed command, and the final text to the
    /// window-closed command when the window closes.
    /// </summary>
    public partial class MaterialInputWindow : Window
    {
        private readonly MaterialInputWindowViewModel viewModel = new MaterialInputWindowViewModel();
        private DelegateCommand<string> onWindowClosedCommand;

        public MaterialInputWindow()
        {
            InitializeComponent();
            viewModel.CloseAction = Close;
            DataContext = viewModel;
        }

        public void setTitle(string title)
        {
            viewModel.MessageBoxTitle = title;
        }

        public void setMessage(string message)
        {
            viewModel.Message = message;
        }

        public void setInputBoxText(string text)
        {
            viewModel.InputBoxText = text;
        }

        public void setTitlebarColor(SolidColorBrush color)
        {
            viewModel.TitlebarColor = color;
        }

        public void setPositiveButtonVisible(bool visible)
        {
            viewModel.ShowPositiveButton = visible;
        }

        public void setNegativeButtonText(string text)
        {
            viewModel.NegativeButtonText = text;
        }

        public void setNegativeButtonColor(SolidColorBrush color)
        {
            viewModel.NegativeButtonColor = color;
        }

        public void setInputChangedCommand(DelegateCommand<string> command)
        {
            viewModel.InputChangedCommand = command;
        }

        public void setOnWindowClosedCommand(DelegateCommand<string> command)
        {
            // Stored here because Window_Closed reads it; if it is never set, closing the prompt
            // sends nothing.
            onWindowClosedCommand = command;
        }

        private void InputBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The text is read straight from the box and goes through InputChangedCommandLocal,
            // not directly through the command passed to setInputChangedCommand.
            viewModel.InputChangedCommandLocal.Execute(InputBox.Text);
        }

        private void Titlebar_MouseMove(object sender, MouseEventArgs e)
        {
            viewModel.TitlebarMouseMove.Execute(this);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs on every close, however the window was closed, with the text the box holds at
            // that moment; with no command set, the null check skips it.
            onWindowClosedCommand?.Execute(InputBox.Text);
        }
    }
}
