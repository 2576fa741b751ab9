// Stand-in for gong-wpf-dragdrop's GongSolutions.Wpf.DragDrop.IDropTarget (the package is not served
// here): the handler an ItemsControl marked with DragDrop.IsDropTarget asks about a drag over it.
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        /// <summary>
        /// Called as the drag moves over the target; sets dropInfo.Effects (and DropTargetAdorner).
        /// </summary>
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);

        void DragEnter(IDropInfo dropInfo);

        void DragLeave(IDropInfo dropInfo);
    }
}
