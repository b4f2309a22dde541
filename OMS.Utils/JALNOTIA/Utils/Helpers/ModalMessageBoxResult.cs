namespace OMS.Utils.Helpers
{
    /// <summary>
    /// Answer of a modal message box that offers, besides Yes, No and Cancel, a choice of how the
    /// result is broken down (by quantity, status line or pack size).
    /// </summary>
    public enum ModalMessageBoxResult
    {
        Cancel,
        Yes,
        No,
        Qty,
        StatusLine,
        PackSize,
    }
}
