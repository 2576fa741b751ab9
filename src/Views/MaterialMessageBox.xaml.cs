/*
 * Keeps every visible part of the message box in a view model created with the window. The set
 * methods copy the title, message, icon, button texts, colours, visibility and commands onto it,
 * and the XAML binds to it through DataContext. The view model's CloseAction is the window's
 * Close, which is how its button handling ends the box. A left press on the titlebar starts
 * DragMove, so the box can be moved.
 */
using Portals.ViewModels;
using Prism.Commands;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Portals.Views
{
    /// <summary>
    /// Message box over MaterialMessageBoxViewModel. MessageBoxService fills it through the set
    /// methods and shows it with ShowDialog; each button closes it and then runs its command.
    /// </summary>
    public partial class MaterialMessageBox : Window
    {
        private readonly MaterialMessageBoxViewModel viewModel = new MaterialMessageBoxViewModel();

        public MaterialMessageBox()
        {
            InitializeComponent();
            // Gives the view model the window's Close, so its button handling can close the box
            // before it runs that button's command.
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

        public void setTitlebarColor(SolidColorBrush color)
        {
            viewModel.TitlebarColor = color;
        }

        public void setIcon(string icon)
        {
            viewModel.Icon = icon;
        }

        public void setIconColor(SolidColorBrush color)
        {
            viewModel.IconColor = color;
        }

        public void setPositiveButtonText(string text)
        {
            viewModel.PositiveButtonText = text;
        }

        public void setNegativeButtonText(string text)
        {
            viewModel.NegativeButtonText = text;
        }

        public void setPositiveButtonColor(SolidColorBrush color)
        {
            viewModel.PositiveButtonColor = color;
        }

        public void setNegativeButtonColor(SolidColorBrush color)
        {
            viewModel.NegativeButtonColor = color;
        }

        public void setPositiveButtonVisible(bool visible)
        {
            viewModel.ShowPositiveButton = visible;
        }

        public void setNegativeButtonVisible(bool visible)
        {
            viewModel.ShowNegativeButton = visible;
        }

        public void setPositiveButtonCommand(DelegateCommand command)
        {
            viewModel.PositiveButtonCommand = command;
        }

        public void setNegativeButtonCommand(DelegateCommand command)
        {
            viewModel.NegativeButtonCommand = command;
        }

        private void Titlebar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF allows DragMove only while the left mouse button is down, which is why it runs
            // from the button-down handler.
            DragMove();
        }
    }
}
