using Portals.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;

namespace Portals.Views
{
   /// <summary>
   /// Interaction logic for SettingsProfileWindow.xaml
   /// </summary>
   public partial class SettingsProfileWindow : Window
   {
      /// <summary>
      /// DataContext is set after InitializeComponent, so bindings re-evaluate once it arrives.
      /// </summary>
      public SettingsProfileWindow(SettingsProfilesWindowViewModel vm)
      {
         InitializeComponent();
         DataContext = vm;
      }

      /// <summary>
      /// Set once CloseCommand has been asked to close the window, so the Closing that its own
      /// Close call raises lets the window close.
      /// </summary>
      private bool closeCommandRan;

      private void CloseButton_Click(object sender, RoutedEventArgs e)
      {
         closeCommandRan = true;
         ((SettingsProfilesWindowViewModel)DataContext).CloseCommand.Execute(this);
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
         Dispatcher.BeginInvoke(new Action(() => ((SettingsProfilesWindowViewModel)DataContext).CloseCommand.Execute(this)));
      }
   }
}
