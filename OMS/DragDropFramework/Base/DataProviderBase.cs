using OMS.DragDropFramework.Base.Interfaces;
using OMS.DragDropFramework.Enums;
using System.Windows;
using System.Windows.Media;

namespace OMS.DragDropFramework.Base
{
    /// <summary>
    /// Common part of the drag sources: accepts a drag that starts on a <typeparamref name="TObject"/>
    /// inside a <typeparamref name="TContainer"/> and puts the dragged element into the data object
    /// under the provider's format.
    /// </summary>
    public abstract class DataProviderBase<TContainer, TObject> : IDataProvider
        where TContainer : FrameworkElement
        where TObject : FrameworkElement
    {
        protected DataProviderBase(string dataFormatString)
        {
            DataFormatString = dataFormatString;
        }

        /// <summary>
        /// Format under which the dragged element travels; consumers look for the same string.
        /// </summary>
        public string DataFormatString { get; }

        public virtual bool NeedsCaptureMouse => false;

        public virtual DragDropEffects AllowedEffects => DragDropEffects.All;

        public virtual DataProviderActions DataProviderActions
            => DataProviderActions.QueryContinueDrag | DataProviderActions.GiveFeedback | DataProviderActions.DoDragDrop_Done;

        public Point StartPosition { get; set; }

        public object SourceContainer { get; set; }

        public object SourceObject { get; set; }

        public object OriginalSourceObject { get; set; }

        public virtual void Init()
        {
            StartPosition = default;
            SourceContainer = null;
            SourceObject = null;
            OriginalSourceObject = null;
        }

        /// <summary>
        /// The container must be a <typeparamref name="TContainer"/>; the dragged object is the source
        /// itself when it is a <typeparamref name="TObject"/>, else the nearest such ancestor of the
        /// element under the mouse. With <paramref name="initFlag"/> set the three are remembered.
        /// </summary>
        public virtual bool IsSupportedContainerAndObject(bool initFlag, object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject)
        {
            if (dragSourceContainer is not TContainer)
            {
                return false;
            }

            var item = dragSourceObject as TObject ?? FindAncestor(dragOriginalSourceObject as DependencyObject);
            if (item == null)
            {
                return false;
            }

            if (initFlag)
            {
                SourceContainer = dragSourceContainer;
                SourceObject = item;
                OriginalSourceObject = dragOriginalSourceObject;
            }

            return true;
        }

        public virtual void SetData(ref DataObject data)
        {
            data.SetData(DataFormatString, SourceObject);
        }

        /// <summary>
        /// Escape cancels the drag.
        /// </summary>
        public virtual void DragSource_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed)
            {
                e.Action = DragAction.Cancel;
                e.Handled = true;
            }
        }

        public virtual void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            e.UseDefaultCursors = true;
            e.Handled = true;
        }

        /// <summary>
        /// The drag is over, whatever its effect: the remembered source is let go.
        /// </summary>
        public virtual void DoDragDrop_Done(DragDropEffects resultEffects)
        {
            Init();
        }

        private static TObject FindAncestor(DependencyObject element)
        {
            while (element != null && element is not TObject)
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }

            return element as TObject;
        }
    }
}
