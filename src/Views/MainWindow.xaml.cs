using Portals.ViewModels;
using System.ComponentModel;
using System.Windows;

namespace Portals.Views
{
    /// <summary>
    /// The main window: the portal list, settings, licence and links, one page at a time.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainWindowViewModel _vm;

        public MainWindow(MainWindowViewModel vm)
        {
            InitializeComponent();
            _vm = vm;
            DataContext = vm;
            vm.ThisWindow = this;
        }

        /// <summary>
        /// Closing the main window only hides it; the program keeps running with its portals.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            _vm.CloseWindowCommand.Execute(null);
        }
    }
}
