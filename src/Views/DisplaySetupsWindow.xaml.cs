using Portals.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;

namespace Portals.Views
{
    /// <summary>
    /// Lists the saved display setups with their associated layouts, saves the current displays
    /// as a setup, and shows a setup's displays in the details dialog.
    /// </summary>
    public partial class DisplaySetupsWindow : Window
    {
        private readonly DisplaySetupsWindowViewModel viewModel;

        /// <summary>
        /// Set once CloseCommand has been asked to close the window, so the Closing that its own
        /// Close call raises lets the window close.
        /// </summary>
        private bool closeCommandRan;

        public DisplaySetupsWindow(DisplaySetupsWindowViewModel vm)
        {
            InitializeComponent();
            viewModel = vm;
            DataContext = vm;
        }

        /// <summary>
        /// The details dialog shows the selected setup, so the row's setup is selected first.
        /// </summary>
        private void DetailsButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SelectedDisplaySetup = (DisplaySetupViewModel)((FrameworkElement)sender).DataContext;
            viewModel.DialogOpenCommand.Execute();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            closeCommandRan = true;
            viewModel.CloseCommand.Execute(this);
        }

        /// <summary>
        /// The window's own close box also goes through CloseCommand. Close may not be called while
        /// Closing runs, so this close is cancelled and the command runs right after it.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (closeCommandRan)
            {
                return;
            }
            closeCommandRan = true;
            e.Cancel = true;
            Dispatcher.BeginInvoke(new Action(() => viewModel.CloseCommand.Execute(this)));
        }
    }
}
