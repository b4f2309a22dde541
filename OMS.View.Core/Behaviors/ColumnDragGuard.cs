/*
 * Counts column drags process-wide. Each ColumnDragLease adds at most one level to the static
 * ColumnDragState depth while held and removes it on release, so IsDragging stays true until every
 * holder has released.
 */
using System;

namespace OMS.View.Core.Behaviors
{
    public sealed class ColumnDragLease
    {
        private bool _held;

        public bool IsHeld => _held;

        /// <summary>
        /// Repeated Acquire calls on the same lease are ignored, so one lease never counts twice.
        /// </summary>
        public void Acquire()
        {
            if (_held)
            {
                return;
            }

            _held = true;
            ColumnDragState.Begin();
        }

        public void Release()
        {
            if (!_held)
            {
                return;
            }

            _held = false;
            ColumnDragState.End();
        }
    }

    /// <summary>
    /// The DragCompleted event fires once when the last lease is released.
    /// </summary>
    public static class ColumnDragState
    {
        private static int _depth;

        public static bool IsDragging => _depth > 0;

        public static event Action DragCompleted;

        public static void Begin()
        {
            _depth++;
        }

        public static void End()
        {
            // An End call at zero depth is ignored, so the depth never goes negative and
            // DragCompleted is not raised again.
            if (_depth == 0)
            {
                return;
            }

            _depth--;
            if (_depth == 0)
            {
                DragCompleted?.Invoke();
            }
        }
    }
}
