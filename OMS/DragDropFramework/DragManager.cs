/*
 * Turns a press-and-move gesture on one element into a WPF drag. A left-button press asks the
 * provider whether the pressed element can be dragged and records the start point. A move past the
 * system drag distance with the button held builds the data and starts DragDrop.DoDragDrop, and
 * releasing the button ends the pending state. _dragPending links these handlers, and mouse
 * capture is taken and released only when the provider asks for it.
 */
using OMS.DragDropFramework.Base.Interfaces;
using OMS.DragDropFramework.Enums;
using System;
using System.Windows;
using System.Windows.Input;

namespace OMS.DragDropFramework
{
    /// <summary>
    /// Starts a drag on the source element when the mouse moves far enough with the left button down
    /// over something the provider supports, and routes the drag source events to the provider.
    /// </summary>
    public class DragManager
    {
        private readonly UIElement _dragSource;
        private readonly IDataProvider _dataProvider;
        private bool _dragPending;

        public DragManager(UIElement dragSource, IDataProvider dataProvider)
        {
            _dragSource = dragSource;
            _dataProvider = dataProvider;

            // Without a source nothing is subscribed, so none of the handlers ever runs.
            if (_dragSource == null)
            {
                return;
            }

            _dragSource.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
            _dragSource.PreviewMouseMove += DragSource_PreviewMouseMove;
            _dragSource.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;

            // The provider's action flags choose which of its drag source handlers are attached;
            // the three mouse handlers above are attached whenever a source is given.
            if ((_dataProvider.DataProviderActions & DataProviderActions.QueryContinueDrag) != 0)
            {
                _dragSource.QueryContinueDrag += _dataProvider.DragSource_QueryContinueDrag;
            }

            if ((_dataProvider.DataProviderActions & DataProviderActions.GiveFeedback) != 0)
            {
                _dragSource.GiveFeedback += _dataProvider.DragSource_GiveFeedback;
            }
        }

        private void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Init clears what the previous drag left before the provider records the new source.
            _dataProvider.Init();
            // e.Source is the element the event is reported for and e.OriginalSource the element
            // actually hit; the provider may walk up from the latter.
            _dragPending = _dataProvider.IsSupportedContainerAndObject(true, sender, e.Source, e.OriginalSource);
            if (!_dragPending)
            {
                return;
            }

            _dataProvider.StartPosition = e.GetPosition(_dragSource);
            if (_dataProvider.NeedsCaptureMouse)
            {
                _dragSource.CaptureMouse();
            }
        }

        private void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_dragPending || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var position = e.GetPosition(_dragSource);
            // The gesture still counts as a click only while both axes stay under the system
            // minimum; e.g. with a minimum of 4 on each axis, a move of 5 on X alone starts the
            // drag.
            if (Math.Abs(position.X - _dataProvider.StartPosition.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - _dataProvider.StartPosition.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            // Cleared before DoDragDrop, which returns only when the drag ends, so moves during it
            // cannot start a second drag.
            _dragPending = false;
            var data = new DataObject();
            _dataProvider.SetData(ref data);

            var result = DragDrop.DoDragDrop(_dragSource, data, _dataProvider.AllowedEffects);
            ReleaseCapture();

            if ((_dataProvider.DataProviderActions & DataProviderActions.DoDragDrop_Done) != 0)
            {
                _dataProvider.DoDragDrop_Done(result);
            }
        }

        private void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A press that never moved far enough ends here without a drag.
            _dragPending = false;
            ReleaseCapture();
        }

        private void ReleaseCapture()
        {
            if (_dataProvider.NeedsCaptureMouse && _dragSource.IsMouseCaptured)
            {
                _dragSource.ReleaseMouseCapture();
            }
        }
    }
}
