namespace OMS.Domain.Models.DocumentTags
{
    /// <summary>
    /// Where an attention-needed entry was raised: on the whole document or on one of its lines.
    /// </summary>
    public enum UpsertSource
    {
        Document = 0,
        Line = 1,
    }
}
