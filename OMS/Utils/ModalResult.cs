namespace OMS.Utils
{
    /// <summary>
    /// The choice a dialog closes with.
    /// </summary>
    public enum ModalResult
    {
        OK,
        Cancel,
        Email
    }
}
