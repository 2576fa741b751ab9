// Stand-in for gong-wpf-dragdrop's GongSolutions.Wpf.DragDrop.DefaultDropHandler (the package is not
// served here): moves the dragged item to the insert index of the target collection.
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public class DefaultDropHandler : IDropTarget
    {
        /// <summary>
        /// Accepts an item dragged from an ItemsControl (DragDrop.IsDragSource) into a target
        /// collection that can take it, as a move shown with the insert marker.
        /// </summary>
        public virtual void DragOver(IDropInfo dropInfo)
        {
            if (dropInfo.DragInfo != null && dropInfo.TargetCollection is IList target && !target.IsReadOnly && !target.IsFixedSize)
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
                dropInfo.Effects = DragDropEffects.Move;
            }
            else
            {
                dropInfo.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Takes the dragged item out of its source collection and inserts it into the target
        /// collection at InsertIndex (counted before the removal, so within one collection the item
        /// lands where the insert marker showed). Does nothing for data dragged in from elsewhere.
        /// </summary>
        public virtual void Drop(IDropInfo dropInfo)
        {
            if (dropInfo.DragInfo == null || !(dropInfo.TargetCollection is IList target))
            {
                return;
            }
            object item = dropInfo.Data;
            int insertIndex = dropInfo.InsertIndex;
            if (dropInfo.DragInfo.SourceCollection is IList source)
            {
                int sourceIndex = source.IndexOf(item);
                if (sourceIndex >= 0)
                {
                    if (source == target)
                    {
                        if (sourceIndex < insertIndex)
                        {
                            insertIndex--;
                        }
                        if (sourceIndex == insertIndex)
                        {
                            return;
                        }
                    }
                    source.RemoveAt(sourceIndex);
                }
            }
            target.Insert(System.Math.Min(insertIndex, target.Count), item);
        }

        public virtual void DragEnter(IDropInfo dropInfo)
        {
        }

        public virtual void DragLeave(IDropInfo dropInfo)
        {
        }
    }
}
