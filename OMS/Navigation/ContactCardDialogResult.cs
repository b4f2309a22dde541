namespace OMS.Navigation
{
    /// <summary>
    /// Outcome of the contact card dialog: Canceled when it closed without a save.
    /// </summary>
    public class ContactCardDialogResult
    {
        public bool Canceled { get; set; }
    }
}
