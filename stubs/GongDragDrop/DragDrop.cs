// Stand-in for gong-wpf-dragdrop's GongSolutions.Wpf.DragDrop.DragDrop (the package is not served
// here): the attached properties IsDragSource, IsDropTarget and DropHandler that let the items of an
// ItemsControl be dragged and dropped (reordered) with the mouse.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        // The DataObject format that marks a drag started here; the item itself travels in DragInfo.
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        // A left press on an item that may turn into a drag.
        private static ItemsControl _pressedControl;
        private static object _pressedItem;
        private static Point _pressPoint;

        // The drag in progress (DoDragDrop runs modally, so there is at most one).
        private static DragInfo _dragInfo;

        // The insert marker currently shown, and the control it is shown on.
        private static DropTargetInsertionAdorner _adorner;

        /// <summary>
        /// The handler used when DropHandler is not set: moves the dragged item to the insert index.
        /// </summary>
        public static IDropTarget DefaultDropHandler { get; } = new DefaultDropHandler();

        #region Attached properties

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop),
                                                new PropertyMetadata(false, OnIsDragSourceChanged));

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop),
                                                new PropertyMetadata(false, OnIsDropTargetChanged));

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static readonly DependencyProperty DropHandlerProperty =
            DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        #endregion

        #region Drag source

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ItemsControl itemsControl)
            {
                itemsControl.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
                itemsControl.PreviewMouseMove -= DragSource_PreviewMouseMove;
                itemsControl.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;
                if ((bool)e.NewValue)
                {
                    itemsControl.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
                    itemsControl.PreviewMouseMove += DragSource_PreviewMouseMove;
                    itemsControl.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
                }
            }
        }

        private static void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            DependencyObject pressed = (DependencyObject)e.OriginalSource;
            UIElement container = itemsControl.GetItemContainer(pressed);
            _pressedControl = null;
            // A press outside the items (scroll bar, header, empty space) or on a button or text box
            // inside an item never starts a drag.
            if (container != null && !ItemsControlExtensions.IsInButtonOrTextBox(pressed, container))
            {
                _pressedControl = itemsControl;
                _pressedItem = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
                _pressPoint = e.GetPosition(itemsControl);
            }
        }

        private static void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            if (_pressedControl != itemsControl || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(itemsControl) - _pressPoint;
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            _pressedControl = null;
            _dragInfo = new DragInfo(_pressedItem, itemsControl.GetCollection());
            try
            {
                // Returns once the item has been dropped or the drag cancelled.
                System.Windows.DragDrop.DoDragDrop(itemsControl, new DataObject(DataFormat, _pressedItem), DragDropEffects.Move);
            }
            finally
            {
                _dragInfo = null;
                _pressedItem = null;
            }
        }

        private static void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _pressedControl = null;
            _pressedItem = null;
        }

        #endregion

        #region Drop target

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ItemsControl itemsControl)
            {
                itemsControl.PreviewDragEnter -= DropTarget_PreviewDragEnter;
                itemsControl.PreviewDragOver -= DropTarget_PreviewDragOver;
                itemsControl.PreviewDragLeave -= DropTarget_PreviewDragLeave;
                itemsControl.PreviewDrop -= DropTarget_PreviewDrop;
                itemsControl.AllowDrop = (bool)e.NewValue;
                if ((bool)e.NewValue)
                {
                    itemsControl.PreviewDragEnter += DropTarget_PreviewDragEnter;
                    itemsControl.PreviewDragOver += DropTarget_PreviewDragOver;
                    itemsControl.PreviewDragLeave += DropTarget_PreviewDragLeave;
                    itemsControl.PreviewDrop += DropTarget_PreviewDrop;
                }
            }
        }

        private static IDropTarget HandlerOf(ItemsControl itemsControl)
        {
            return GetDropHandler(itemsControl) ?? DefaultDropHandler;
        }

        private static DropInfo CreateDropInfo(ItemsControl itemsControl, DragEventArgs e)
        {
            // The drag started here only when its data carries this stand-in's format.
            return new DropInfo(itemsControl, e, e.Data.GetDataPresent(DataFormat) ? _dragInfo : null);
        }

        private static void DropTarget_PreviewDragEnter(object sender, DragEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            DropInfo dropInfo = CreateDropInfo(itemsControl, e);
            HandlerOf(itemsControl).DragEnter(dropInfo);
            ShowDragOver(itemsControl, dropInfo, e);
        }

        private static void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            ShowDragOver(itemsControl, CreateDropInfo(itemsControl, e), e);
        }

        /// <summary>
        /// Asks the handler what a drop here would do, shows its effect through the drag cursor and
        /// its insert marker over the control.
        /// </summary>
        private static void ShowDragOver(ItemsControl itemsControl, DropInfo dropInfo, DragEventArgs e)
        {
            HandlerOf(itemsControl).DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;

            if (dropInfo.DropTargetAdorner == DropTargetAdorners.Insert && dropInfo.TargetContainer != null)
            {
                if (_adorner == null || _adorner.AdornedElement != itemsControl)
                {
                    RemoveAdorner();
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(itemsControl);
                    if (layer == null)
                    {
                        return;
                    }
                    _adorner = new DropTargetInsertionAdorner(itemsControl);
                    layer.Add(_adorner);
                }
                _adorner.Update(dropInfo);
            }
            else
            {
                RemoveAdorner();
            }
        }

        private static void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            RemoveAdorner();
            HandlerOf(itemsControl).DragLeave(CreateDropInfo(itemsControl, e));
            e.Handled = true;
        }

        private static void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            RemoveAdorner();
            IDropTarget handler = HandlerOf(itemsControl);
            DropInfo dropInfo = CreateDropInfo(itemsControl, e);
            // The handler decides once more whether it takes the data; it drops only what it accepts.
            handler.DragOver(dropInfo);
            if (dropInfo.Effects != DragDropEffects.None)
            {
                handler.Drop(dropInfo);
            }
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void RemoveAdorner()
        {
            if (_adorner != null)
            {
                AdornerLayer.GetAdornerLayer(_adorner.AdornedElement)?.Remove(_adorner);
                _adorner = null;
            }
        }

        #endregion
    }
}
