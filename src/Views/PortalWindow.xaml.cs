using Portals.Model;
using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.ViewModels;
using System.Linq;
using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;

namespace Portals.Views
{

   ///<summary>
   ///Interaction logic for PortalWindow.xaml
   ///</summary>
   public partial class PortalWindow : Window
   {
      public PortalWindow(PortalWindowViewModel pwvm)
      {
         // DataContext is set before InitializeComponent so XAML bindings resolve against the view
         // model from the first pass.
         DataContext = pwvm;

         InitializeComponent();
         // The view model raises these events and the window supplies the behaviour; WPF's
         // DragMove throws unless the left mouse button is down.
         pwvm.DragMoveWindow += DragMove;
         pwvm.Close += Close;
      }
      protected override void OnSourceInitialized(System.EventArgs e)
      {
         base.OnSourceInitialized(e);
      }

      private void TabItem_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
      {
         if (e.Source is not TabItem tabItem)
         {
            return;
         }

         // Initiate drag-drop flow when mouse moves over tab items
         if (Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed)
         {
            // DoDragDrop blocks until the drop ends; the TabItem itself is the payload that
            // TabItem_Drop reads back by type.
            System.Windows.DragDrop.DoDragDrop(tabItem, tabItem, System.Windows.DragDropEffects.All);
         }
      }

      private void TabItem_Drop(object sender, System.Windows.DragEventArgs e)
      {
         var target = e.Source is TabItem ? e.Source as TabItem : null;
         var source = e.Data.GetData(typeof(TabItem)) is TabItem ? e.Data.GetData(typeof(TabItem)) as TabItem : null;

         // Only reorders between distinct tabs of the same TabControl, so tabs dropped from
         // elsewhere are ignored.
         if (target != null && source != null && !target.Equals(source) && target.Parent == source.Parent)
         {
            // Move the source tab to the target's position
            Log.Debug("Re-ordering!");

            if (DataContext is PortalWindowViewModel)
            {
               PortalTabViewModel SourceItem = source.DataContext as PortalTabViewModel;
               PortalTabViewModel TargetItem = target.DataContext as PortalTabViewModel;

               // Index is taken before Remove, so the source takes the target's old slot: [A,B,C],
               // A onto C gives [B,C,A]; C onto A gives [C,A,B].
               int targetIndex = (DataContext as PortalWindowViewModel).Tabs.IndexOf(TargetItem);
               (DataContext as PortalWindowViewModel).Tabs.Remove(SourceItem);
               (DataContext as PortalWindowViewModel).Tabs.Insert(targetIndex, SourceItem);
               (DataContext as PortalWindowViewModel).SelectedTab = SourceItem;

               (DataContext as PortalWindowViewModel).ThisPortal.Tabs.Value.Clear();
               // Rebuild the model's tab list in display order so the saved order matches what is
               // shown.
               foreach (PortalTabViewModel ptvm in (DataContext as PortalWindowViewModel).Tabs)
               {
                  (DataContext as PortalWindowViewModel).ThisPortal.Tabs.Value.Add(ptvm.ThisTab);
               }
               // Saves every portal, not just this one; the result is discarded.
               _ = SerializerService.Instance.SavePortals(PortalService.Instance.Portals.Select(pwvm => pwvm.ThisPortal).ToList());
            }
         }
      }

      private void PortalWindow_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         Log.Info("Tab Changed!");
         if (DataContext is PortalWindowViewModel)
         {
            (DataContext as PortalWindowViewModel).NotifyAll();
         }
      }
   }
}
