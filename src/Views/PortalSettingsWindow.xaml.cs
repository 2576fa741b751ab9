using Portals.ViewModels;
using System.Windows;

namespace Portals.Views
{
    /// <summary>
    /// A portal's own settings: the Styling and Portal behaviour pages with the portal's view
    /// model as their DataContext, and its copy, paste and reset commands.
    /// </summary>
    public partial class PortalSettingsWindow : Window
    {
        public PortalSettingsWindow(PortalWindowViewModel pwvm)
        {
            DataContext = pwvm;
            InitializeComponent();
            Title = Properties.Resources.CustomizePortal + " - " + pwvm.PortalName;
            // Settings copied in another portal's window enable Paste here.
            Activated += (s, e) => pwvm.PtlSettings.NotifyPropertyChanged(nameof(PortalWindowSettingsViewModel.ClipboardPopulated));
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
