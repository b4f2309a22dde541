using OMS.DragDropFramework.Base;
using OMS.DragDropFramework.Base.Interfaces;
using OMS.DragDropFramework.Enums;
using System.Windows;
using System.Windows.Controls;

namespace OMS.DragDropFramework
{
    /// <summary>
    /// Drag source for ListBox items. Created for each ListBox that gets a
    /// MoveElements.DropCommand assigned.
    /// </summary>
    public class ListBoxDataProvider<TContainer, TObject> : DataProviderBase<TContainer, TObject>, IDataProvider
        where TContainer : ListBox
        where TObject : FrameworkElement
    {
        public ListBoxDataProvider(string dataFormatString) : base(dataFormatString)
        {
        }

        /// <summary>
        /// Both Move and Link are offered to drop targets, so a target may pick either effect.
        /// </summary>
        public override DragDropEffects AllowedEffects => DragDropEffects.Move | DragDropEffects.Link;

        public override DataProviderActions DataProviderActions => DataProviderActions.QueryContinueDrag | DataProviderActions.GiveFeedback;

        /// <summary>
        /// Let the drag source know to use the default cursors
        /// </summary>
        public override void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Exact equality: only a plain Move or a plain Link is marked handled with default
            // cursors; None or combined flags fall through unhandled.
            if (e.Effects == DragDropEffects.Move)
            {
                e.UseDefaultCursors = true;
                e.Handled = true;
                return;
            }

            if (e.Effects == DragDropEffects.Link)
            {
                e.UseDefaultCursors = true;
                e.Handled = true;
            }
        }
    }
}
