using System;
namespace OMS.DragDropFramework.Enums
{
    /// <summary>
    /// The available actions of the <see cref="OMS.DragDropFramework.Base.Interfaces.IDataConsumer"/>.
    /// </summary>
    [Flags]
    public enum DataConsumerActions
    {
        /// <summary>
        /// Each action is one bit, so any subset can be combined into a single value.
        /// </summary>
        None = 0,
        DragEnter = 1 << 0,
        DragOver = 1 << 1,
        Drop = 1 << 2,
        DragLeave = 1 << 3,
        /// <summary>
        /// All four drop events together, for a consumer that handles every stage.
        /// </summary>
        AllowDropMask = DragEnter | DragOver | Drop | DragLeave
    }
}
