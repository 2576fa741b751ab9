using Portals.ViewModels;
using System.Windows;

namespace Portals.Views
{
   /// <summary>
   /// Interaction logic for SplashScreen.xaml
   /// </summary>
   public partial class SplashScreen : Window
   {
      /// <summary>
      /// Builds its own view model rather than receiving one.
      /// </summary>
      public SplashScreen()
      {
         InitializeComponent();
         DataContext = new SplashScreenViewModel();
      }

      /// <summary>
      /// Starts the app's initialization, which closes this window when it completes.
      /// </summary>
      private void SplashScreen_Loaded(object sender, RoutedEventArgs e)
      {
         ((SplashScreenViewModel)DataContext).SplashScreenLoadedCommand.Execute(this);
      }
   }
}
