/*
 * Binds the welcome window to its view model and lets the model close it through CloseWindow.
 */
using System.Windows;
using Portals.ViewModels;

namespace Portals.Views;

/// <summary>
///     Interaction logic for WelcomeWindow.xaml
/// </summary>
public partial class WelcomeWindow
{
    public WelcomeWindow(WelcomeWindowViewModel vm)
    {
        InitializeComponent();
        DataContext = vm;
        vm.CloseWindow += Close;
    }
}
