// Stand-in for gong-wpf-dragdrop's GongSolutions.Wpf.DragDrop.DropTargetAdorners and its insertion
// adorner (the package is not served here): the line drawn where a drop would insert the item.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DropTargetAdorners
    {
        /// <summary>A line across the target at the insert position.</summary>
        public static Type Insert => typeof(DropTargetInsertionAdorner);
    }

    internal sealed class DropTargetInsertionAdorner : Adorner
    {
        private double _y;

        public DropTargetInsertionAdorner(ItemsControl adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Moves the line to the top or bottom edge of the container the drop info points at.
        /// </summary>
        public void Update(DropInfo dropInfo)
        {
            UIElement container = dropInfo.TargetContainer;
            double top = container.TranslatePoint(new Point(0, 0), AdornedElement).Y;
            _y = dropInfo.InsertAfterTarget ? top + container.RenderSize.Height : top;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Pen pen = new Pen(SystemColors.HighlightBrush, 2);
            drawingContext.DrawLine(pen, new Point(0, _y), new Point(AdornedElement.RenderSize.Width, _y));
        }
    }
}
