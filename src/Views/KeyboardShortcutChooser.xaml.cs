using Portals.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Portals.Views
{
    /// <summary>
    /// Lets the user press a key combination; Done hands its key codes to onDone and closes.
    /// </summary>
    public partial class KeyboardShortcutChooser : Window
    {
        private readonly KeyboardShortcutChooserViewModel viewModel;

        public KeyboardShortcutChooser(Action<List<int>> onDone)
        {
            InitializeComponent();
            viewModel = new KeyboardShortcutChooserViewModel(onDone);
            viewModel.CloseAction = Close;
            DataContext = viewModel;
        }

        /// <summary>
        /// Every key pressed in the box goes to the view model and is marked handled, so the box
        /// itself never acts on it.
        /// </summary>
        private void ShortcutBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            viewModel.KeyDownCommand.Execute(e);
            e.Handled = true;
        }
    }
}
