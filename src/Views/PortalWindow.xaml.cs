using Portals.Model;
using Portals.Services.ProvidedServices;
using Portals.Static;
using Portals.ViewModels;
using System.Linq;
using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;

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
         // A portal closes only through ClosePortal (which removes it from the list first), so a
         // window closed any other way (Alt+F4) is not left behind in PortalService.Portals.
         Closing += (s, e) => e.Cancel = PortalService.Instance.Portals.Contains(pwvm);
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
         var target = e.Source as TabItem;
         var source = e.Data.GetData(typeof(TabItem)) as TabItem;

         // Only reorders between distinct tabs of the same TabControl, so tabs dropped from
         // elsewhere are ignored.
         if (target != null && source != null && !target.Equals(source) && target.Parent == source.Parent)
         {
            // Move the source tab to the target's position
            Log.Debug("Re-ordering!");

            if (DataContext is PortalWindowViewModel viewModel)
            {
               PortalTabViewModel sourceTab = source.DataContext as PortalTabViewModel;
               PortalTabViewModel targetTab = target.DataContext as PortalTabViewModel;

               // Index is taken before Remove, so the source takes the target's old slot: [A,B,C],
               // A onto C gives [B,C,A]; C onto A gives [C,A,B].
               int targetIndex = viewModel.Tabs.IndexOf(targetTab);
               viewModel.Tabs.Remove(sourceTab);
               viewModel.Tabs.Insert(targetIndex, sourceTab);
               viewModel.SelectedTab = sourceTab;

               viewModel.ThisPortal.Tabs.Value.Clear();
               // Rebuild the model's tab list in display order so the saved order matches what is
               // shown.
               foreach (PortalTabViewModel ptvm in viewModel.Tabs)
               {
                  viewModel.ThisPortal.Tabs.Value.Add(ptvm.ThisTab);
               }
               // Saves every portal, not just this one; the result is discarded.
               _ = SerializerService.Instance.SavePortals(PortalService.Instance.Portals.Select(pwvm => pwvm.ThisPortal).ToList());
            }
         }
      }

      private void PortalWindow_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         Log.Info("Tab Changed!");
         if (DataContext is PortalWindowViewModel viewModel)
         {
            viewModel.NotifyAll();
         }
      }

      #region Portal header, content and item events

      /// <summary>
      /// Where the left button went down on an item, and that item, to start dragging it out.
      /// </summary>
      private Point _dragStartPoint;
      private ListBoxItem _pressedItem;
      /// <summary>
      /// A press on an item of a multiple selection leaves the selection as it is, so all of it can
      /// be dragged; releasing without dragging then selects that item alone.
      /// </summary>
      private bool _selectOnlyOnRelease;
      private ListView _detailsList;

      private PortalWindowViewModel ViewModel => (PortalWindowViewModel)DataContext;

      /// <summary>
      /// Null for a container whose item has gone (WPF's disconnected item after a reload).
      /// </summary>
      private static PortalItemViewModel Item(object sender) => ((FrameworkElement)sender).DataContext as PortalItemViewModel;

      private void Header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         if (e.ClickCount == 1)
         {
            ViewModel.HeaderPressed();
         }
      }

      private void MenuButton_Click(object sender, RoutedEventArgs e)
      {
         // A context menu opened from code gets its DataContext and place only when given them.
         var button = (Button)sender;
         button.ContextMenu.PlacementTarget = button;
         button.ContextMenu.DataContext = button.DataContext;
         button.ContextMenu.IsOpen = true;
      }

      /// <summary>
      /// Reaches the list only from its empty part: items, scroll bars and column headers handle
      /// the press themselves.
      /// </summary>
      private void Content_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         ViewModel.ContentPressed();
      }

      private void Items_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         ViewModel.SelectedItems = ((ListBox)sender).SelectedItems.Cast<PortalItemViewModel>().ToList();
         // Item selection stops here; the tab control's handler is for changes of tab.
         e.Handled = true;
      }

      private void Items_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         // Keys typed in a rename box are the box's.
         if (e.OriginalSource is TextBox)
         {
            return;
         }
         e.Handled = ViewModel.ItemKeyDown(e.Key);
      }

      private void Item_MouseEnter(object sender, MouseEventArgs e)
      {
         Item(sender)?.ItemMouseEnterCommand.Execute();
      }

      private void Item_MouseLeave(object sender, MouseEventArgs e)
      {
         Item(sender)?.ItemMouseLeaveCommand.Execute();
      }

      private void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         if (e.ChangedButton == MouseButton.Left && Item(sender)?.RenameActive == false)
         {
            Item(sender)?.ItemDoubleClickCommand.Execute();
         }
      }

      private void Item_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         var container = (ListBoxItem)sender;
         _pressedItem = container;
         _dragStartPoint = e.GetPosition(this);
         _selectOnlyOnRelease = false;
         if (e.ClickCount == 1 && container.IsSelected && Keyboard.Modifiers == ModifierKeys.None
            && ((ListBox)ItemsControl.ItemsControlFromItemContainer(container)).SelectedItems.Count > 1)
         {
            _selectOnlyOnRelease = true;
            e.Handled = true;
         }
      }

      private void Item_PreviewMouseMove(object sender, MouseEventArgs e)
      {
         if (_pressedItem != sender || e.LeftButton != MouseButtonState.Pressed || !ViewModel.PtlSettings.DragDropEnabled || Item(sender)?.RenameActive != false)
         {
            return;
         }
         Vector moved = e.GetPosition(this) - _dragStartPoint;
         if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
         {
            return;
         }
         _pressedItem = null;
         _selectOnlyOnRelease = false;

         // The selection drags out as files; within the app the view models travel too, for
         // reordering in a custom order.
         PortalItemViewModel[] items = ViewModel.SelectedItems.ToArray();
         var data = new DataObject(DataFormats.FileDrop, items.Select(item => item.ThisItem.FullPath).ToArray());
         data.SetData(typeof(PortalItemViewModel[]), items);
         System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, data, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
      }

      private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         var container = (ListBoxItem)sender;
         if (_selectOnlyOnRelease && _pressedItem == container)
         {
            ((ListBox)ItemsControl.ItemsControlFromItemContainer(container)).SelectedItems.Clear();
            container.IsSelected = true;
         }
         _selectOnlyOnRelease = false;
         _pressedItem = null;
         // Ctrl or Shift clicks only select.
         if (Keyboard.Modifiers == ModifierKeys.None)
         {
            Item(sender)?.ItemSingleClickCommand.Execute();
         }
      }

      private void Item_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
      {
         // A rename box keeps its own context menu.
         if (Item(sender)?.RenameActive == true)
         {
            return;
         }
         e.Handled = true;
         Item(sender)?.ItemPreviewMouseRightButtonUpCommand.Execute();
      }

      private void Item_DragEnter(object sender, DragEventArgs e)
      {
         Item(sender)?.ItemDragEnterCommand.Execute();
      }

      private void Item_DragLeave(object sender, DragEventArgs e)
      {
         Item(sender)?.ItemDragLeaveCommand.Execute();
      }

      private void Items_DragOver(object sender, DragEventArgs e)
      {
         var tab = (PortalTabViewModel)((FrameworkElement)sender).DataContext;
         e.Effects = tab.GetDropEffect(e.Data.GetData(DataFormats.FileDrop) as string[], e.Data.GetData(typeof(PortalItemViewModel[])) as PortalItemViewModel[],
            DropTarget(e), (e.KeyStates & DragDropKeyStates.ControlKey) != 0);
         e.Handled = true;
      }

      private void Items_Drop(object sender, DragEventArgs e)
      {
         var tab = (PortalTabViewModel)((FrameworkElement)sender).DataContext;
         string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];
         PortalItemViewModel[] dragged = e.Data.GetData(typeof(PortalItemViewModel[])) as PortalItemViewModel[];
         PortalItemViewModel target = DropTarget(e);
         DragDropEffects effect = tab.GetDropEffect(paths, dragged, target, (e.KeyStates & DragDropKeyStates.ControlKey) != 0);
         target?.ItemDragLeaveCommand.Execute();
         e.Effects = effect;
         e.Handled = true;
         // The file operation runs once the drop has returned to the drag source.
         Dispatcher.InvokeAsync(() => tab.Drop(paths, dragged, target, effect));
      }

      /// <summary>
      /// The item under the drop point, or null on the empty part of the list.
      /// </summary>
      private static PortalItemViewModel DropTarget(DragEventArgs e)
      {
         DependencyObject element = e.OriginalSource as DependencyObject;
         while (element != null)
         {
            if (element is ListBoxItem container)
            {
               return container.DataContext as PortalItemViewModel;
            }
            element = element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
         }
         return null;
      }

      private void RenameBox_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.Escape)
         {
            Item(sender)?.RenameActive = false;
            e.Handled = true;
         }
         else
         {
            Item(sender)?.TextBoxKeyDownCommand.Execute(e);
         }
      }

      private void RenameBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         if ((bool)e.NewValue)
         {
            // Focus once the box has been laid out.
            var box = (TextBox)sender;
            Dispatcher.InvokeAsync(() =>
            {
               box.Focus();
               box.SelectAll();
            }, System.Windows.Threading.DispatcherPriority.Input);
         }
      }

      private void RenameBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
      {
         Item(sender)?.RenameActive = false;
      }

      /// <summary>
      /// The details list's columns follow the *ColumnShown settings, so they are built here and
      /// rebuilt when those change.
      /// </summary>
      private void DetailsList_Loaded(object sender, RoutedEventArgs e)
      {
         if (_detailsList == null)
         {
            ViewModel.PtlSettings.PropertyChanged += PtlSettings_PropertyChanged;
         }
         _detailsList = (ListView)sender;
         UpdateDetailsColumns();
      }

      private void PtlSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == null || e.PropertyName.EndsWith("ColumnShown"))
         {
            UpdateDetailsColumns();
         }
      }

      private void UpdateDetailsColumns()
      {
         PortalWindowSettingsViewModel settings = ViewModel.PtlSettings;
         var view = new GridView() { ColumnHeaderContainerStyle = (Style)FindResource("DetailsColumnHeaderStyle") };
         view.Columns.Add(new GridViewColumn() { Header = Portals.Properties.Resources.Name, CellTemplate = (DataTemplate)FindResource("ListItemTemplate"), Width = 200 });
         if (settings.FileSizeColumnShown)
         {
            view.Columns.Add(new GridViewColumn() { Header = Portals.Properties.Resources.FileSize, DisplayMemberBinding = new Binding("FileSize") { StringFormat = "{0:N0} KB" } });
         }
         if (settings.CreationDateColumnShown)
         {
            view.Columns.Add(new GridViewColumn() { Header = Portals.Properties.Resources.CreationDate, DisplayMemberBinding = new Binding("CreationDate") });
         }
         if (settings.LastModifiedDateColumnShown)
         {
            view.Columns.Add(new GridViewColumn() { Header = Portals.Properties.Resources.LastModifiedDate, DisplayMemberBinding = new Binding("LastModifiedDate") });
         }
         if (settings.AttributesColumnShown)
         {
            view.Columns.Add(new GridViewColumn() { Header = Portals.Properties.Resources.Attributes, DisplayMemberBinding = new Binding("Attributes") });
         }
         _detailsList.View = view;
      }

      #endregion
   }
}
