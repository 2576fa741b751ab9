// Stand-in for gong-wpf-dragdrop's GongSolutions.Wpf.DragDrop.IDropInfo, IDragInfo and DropInfo (the
// package is not served here): what a drop handler is told about a drag over an ItemsControl.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// The drag that started in an ItemsControl marked with DragDrop.IsDragSource.
    /// </summary>
    public interface IDragInfo
    {
        /// <summary>The dragged item.</summary>
        object Data { get; }

        /// <summary>The collection the dragged item comes from (the source's ItemsSource, or its Items).</summary>
        IEnumerable SourceCollection { get; }
    }

    public interface IDropInfo
    {
        /// <summary>The dragged item, or the IDataObject itself when the drag comes from elsewhere.</summary>
        object Data { get; }

        /// <summary>The drag started by DragDrop.IsDragSource, null when the drag comes from elsewhere.</summary>
        IDragInfo DragInfo { get; }

        /// <summary>The target's collection (its ItemsSource, or its Items).</summary>
        IEnumerable TargetCollection { get; }

        /// <summary>Index in TargetCollection at which a drop at the pointer inserts.</summary>
        int InsertIndex { get; }

        /// <summary>Marker shown over the target (DropTargetAdorners.Insert), or null for none.</summary>
        Type DropTargetAdorner { get; set; }

        /// <summary>What a drop does here; None refuses it.</summary>
        DragDropEffects Effects { get; set; }
    }

    internal sealed class DragInfo : IDragInfo
    {
        public DragInfo(object data, IEnumerable sourceCollection)
        {
            Data = data;
            SourceCollection = sourceCollection;
        }

        public object Data { get; }

        public IEnumerable SourceCollection { get; }
    }

    internal sealed class DropInfo : IDropInfo
    {
        /// <summary>
        /// Works out the target item under the pointer and the insert index: before the item when the
        /// pointer is on its upper half, after it on its lower half (items are taken to be stacked
        /// vertically, as in a ListBox or DataGrid), at the end when the pointer is over no item.
        /// </summary>
        public DropInfo(ItemsControl target, DragEventArgs e, IDragInfo dragInfo)
        {
            DragInfo = dragInfo;
            Data = dragInfo != null ? dragInfo.Data : e.Data;
            TargetCollection = target.GetCollection();

            IList list = TargetCollection as IList;
            int count = list?.Count ?? target.Items.Count;
            InsertIndex = count;
            TargetContainer = target.GetItemContainer((DependencyObject)e.OriginalSource);
            if (TargetContainer != null)
            {
                object targetItem = target.ItemContainerGenerator.ItemFromContainer(TargetContainer);
                int index = list != null ? list.IndexOf(targetItem) : target.Items.IndexOf(targetItem);
                if (index >= 0)
                {
                    InsertAfterTarget = e.GetPosition(TargetContainer).Y > TargetContainer.RenderSize.Height / 2;
                    InsertIndex = InsertAfterTarget ? index + 1 : index;
                }
                else
                {
                    TargetContainer = null;
                }
            }
            if (TargetContainer == null && target.Items.Count > 0)
            {
                // Past the last item: the marker goes under the last item shown.
                TargetContainer = target.ItemContainerGenerator.ContainerFromIndex(target.Items.Count - 1) as UIElement;
                InsertAfterTarget = true;
            }
        }

        public object Data { get; }

        public IDragInfo DragInfo { get; }

        public IEnumerable TargetCollection { get; }

        public int InsertIndex { get; }

        public Type DropTargetAdorner { get; set; }

        public DragDropEffects Effects { get; set; }

        /// <summary>The item container the insert marker is drawn against (null when none is shown).</summary>
        internal UIElement TargetContainer { get; }

        /// <summary>Whether the marker goes under TargetContainer rather than over it.</summary>
        internal bool InsertAfterTarget { get; }
    }
}
