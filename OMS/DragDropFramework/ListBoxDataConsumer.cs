using OMS.DragDropFramework.Base;
using OMS.DragDropFramework.Base.Interfaces;
using OMS.DragDropFramework.Enums;
using OMS.DragDropFramework.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OMS.DragDropFramework
{
    /// <summary>
    /// Drop target for ListBox items. Created for each ListBox that gets a
    /// MoveElements.DropCommand assigned; the command is handed over here.
    /// </summary>
    public partial class ListBoxDataConsumer<TContainer, TObject> : DataConsumerBase, IDataConsumer
        where TContainer : ListBox
        where TObject : ListBoxItem
    {
        /// <summary>
        /// Comes from the MoveElements.DropCommand binding and may be null if the binding yields
        /// nothing.
        /// </summary>
        private readonly ICommand _command;

        public ListBoxDataConsumer(string[] dataFormats, ICommand command) : base(dataFormats)
        {
            _command = command;
        }

        /// <summary>
        /// DragLeave is not subscribed; enter, over and drop all share one routine.
        /// </summary>
        public override DataConsumerActions DataConsumerActions
            => DataConsumerActions.DragEnter | DataConsumerActions.DragOver | DataConsumerActions.Drop;

        public override void DropTarget_DragEnter(object sender, DragEventArgs e)
        {
            // False marks a preview pass; only the Drop handler passes true.
            DragOverOrDrop(false, sender, e);
        }

        public override void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            DragOverOrDrop(false, sender, e);
        }

        public override void DropTarget_Drop(object sender, DragEventArgs e)
        {
            DragOverOrDrop(true, sender, e);
        }

        /// <summary>
        /// Accepts a ListBox item dragged from a list onto a list. The item under the mouse gives the
        /// target index (none: the end of the list). On the drop the command receives both lists, the
        /// index and the dragged item.
        /// </summary>
        private void DragOverOrDrop(bool bDrop, object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            var targetContainer = sender as TContainer;
            var draggedObject = GetData(e) as TObject;
            var sourceContainer = draggedObject == null ? null : ItemsControl.ItemsControlFromItemContainer(draggedObject) as TContainer;
            if (targetContainer == null || sourceContainer == null)
            {
                return;
            }

            int? index = null;
            for (var i = 0; i < targetContainer.Items.Count; i++)
            {
                if (targetContainer.ItemContainerGenerator.ContainerFromIndex(i) is TObject itemContainer
                    && IsMouseOverTarget(itemContainer, e.GetPosition(itemContainer)))
                {
                    index = i;
                    break;
                }
            }

            e.Effects = DragDropEffects.Move;
            if (!bDrop)
            {
                return;
            }

            var param = new MoveObjectParam
            {
                OriginalSource = sourceContainer.ItemsSource ?? sourceContainer.Items,
                DestinationSource = targetContainer.ItemsSource ?? targetContainer.Items,
                Index = index,
                SelectedItem = sourceContainer.ItemContainerGenerator.ItemFromContainer(draggedObject)
            };

            if (_command != null && _command.CanExecute(param))
            {
                _command.Execute(param);
            }
        }

        /// <summary>
        /// GetDescendantBounds returns a rect in the target's own coordinate space, so the point
        /// must be relative to the target.
        /// </summary>
        private bool IsMouseOverTarget(Visual target, Point point)
        {
            var t = VisualTreeHelper.GetDescendantBounds(target);
            return t.Contains(point);
        }
    }
}
