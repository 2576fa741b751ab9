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
   }
}
