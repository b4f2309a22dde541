namespace OMS.View.Core.Models
{
    /// <summary>
    /// How the edit-list dialog shows an item's input: plain text or a masked password box.
    /// </summary>
    public enum EditListType
    {
        Text,
        Password
    }
}
