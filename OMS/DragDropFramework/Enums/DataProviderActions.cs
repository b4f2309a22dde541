/*
 * Bit flags naming which drag-source callbacks a data provider takes part in.
 */
using System;
namespace OMS.DragDropFramework.Enums
{
    [Flags]
    public enum DataProviderActions
    {
        None = 0,
        QueryContinueDrag = 1 << 0,
        GiveFeedback = 1 << 1,
        DoDragDrop_Done = 1 << 2,

        All = 8,
    }
}
