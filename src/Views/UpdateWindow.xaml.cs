/*
 * Hosts the update window. The view model passed in becomes both the data context and the object
 * that SetUpdateData and SetAutoUpdateChangeCommand write to. Its CloseAction is wired to close
 * this window.
 */
using AutoUpdaterDotNET;

using Portals.ViewModels;

using System.Windows;

namespace Portals.Views
{
   /// <summary>
   /// Interaction logic for UpdateWindow.xaml
   /// </summary>
   public partial class UpdateWindow : Window
   {
      UpdateWindowViewModel viewModel;
      public UpdateWindow(UpdateWindowViewModel vm)
      {
         InitializeComponent();
         DataContext = vm;
         viewModel = vm;
         vm.CloseAction += Close;
      }

      public void SetUpdateData(UpdateInfoEventArgs data)
      {
         viewModel.UpdateData = data;
      }

      public void SetAutoUpdateChangeCommand(Prism.Commands.DelegateCommand command)
      {
         viewModel.AutoUpdateValueChangedCommand = command;
      }
   }
}
