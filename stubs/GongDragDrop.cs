// Small stand-in for gong-wpf-dragdrop (namespace GongSolutions.Wpf.DragDrop), which no registry here
// serves. Only what OblaVik uses: the attached property DragDrop.IsDragSource, which starts a WPF
// drag (System.Windows.DragDrop.DoDragDrop) with the item under the mouse, and DropInfo, which reads
// that item back from the DragEventArgs of a drop.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// What was dropped: Data is the dragged item.
    /// </summary>
    public class DropInfo
    {
        public DropInfo(object sender, DragEventArgs e, object dragInfo)
        {
            IDataObject data = e.Data;
            // An item dragged by DragDrop.IsDragSource, or else whatever the drag carries first.
            if (data.GetDataPresent(DragDrop.DataFormat))
                Data = data.GetData(DragDrop.DataFormat);
            else
                Data = data.GetFormats().Select(format => data.GetData(format)).FirstOrDefault(item => item != null);
        }

        public object Data { get; private set; }
    }

    /// <summary>
    /// dd:DragDrop.IsDragSource="True" on a list drags the item under the mouse; on any other
    /// element, its DataContext.
    /// </summary>
    public static class DragDrop
    {
        internal static readonly string DataFormat = typeof(DragDrop).FullName;

        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop),
            new PropertyMetadata(false, IsDragSourceChanged));

        public static bool GetIsDragSource(UIElement element)
        {
            return (bool)element.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(UIElement element, bool value)
        {
            element.SetValue(IsDragSourceProperty, value);
        }

        // Where the left button went down on a drag source, and the item it went down on.
        private static Point dragStart;
        private static object draggedItem;

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null) return;

            element.PreviewMouseLeftButtonDown -= MouseDown;
            element.PreviewMouseMove -= MouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += MouseDown;
                element.PreviewMouseMove += MouseMove;
            }
        }

        private static void MouseDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition((IInputElement)sender);
            draggedItem = null;

            var list = sender as ItemsControl;
            if (list != null)
            {
                // Only a press on an item drags; a press on the scroll bar or empty space does not.
                var container = ItemsControl.ContainerFromElement(list, e.OriginalSource as DependencyObject);
                if (container != null) draggedItem = list.ItemContainerGenerator.ItemFromContainer(container);
                if (draggedItem == DependencyProperty.UnsetValue) draggedItem = null;
            }
            else if (sender is FrameworkElement)
            {
                draggedItem = ((FrameworkElement)sender).DataContext;
            }
        }

        private static void MouseMove(object sender, MouseEventArgs e)
        {
            if (draggedItem == null || e.LeftButton != MouseButtonState.Pressed) return;

            Vector moved = e.GetPosition((IInputElement)sender) - dragStart;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;

            object item = draggedItem;
            draggedItem = null;
            System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(DataFormat, item),
                DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
        }
    }
}
