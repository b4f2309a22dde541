namespace OMS.View.Core.Controls
{
    /// <summary>
    /// Marks the order note editor: inside it a grid's Enter key breaks the line instead of moving to the next
    /// cell.
    /// </summary>
    public interface INoteOrderControl
    {
    }
}
