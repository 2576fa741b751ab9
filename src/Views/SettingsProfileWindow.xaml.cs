/*
 * Shows the settings profile window with the given view model as its data context, and hands the
 * window and the view model's CloseCommand to CloseThroughCommand; the close button closes it
 * directly.
 */
using Portals.ViewModels;
using System.Windows;

namespace Portals.Views
{
   /// <summary>
   /// Interaction logic for SettingsProfileWindow.xaml
   /// </summary>
   public partial class SettingsProfileWindow : Window
   {
      public SettingsProfileWindow(SettingsProfilesWindowViewModel vm)
      {
         InitializeComponent();
         DataContext = vm;
         CloseThroughCommand.Attach(this, vm.CloseCommand);
      }

      private void CloseButton_Click(object sender, RoutedEventArgs e)
      {
         Close();
      }
   }
}
