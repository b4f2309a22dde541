namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The format a document (a label, a report) is generated in before it is printed. Read by the
    /// code, not declared in the first commit.
    /// </summary>
    public enum DocumentGenerationFormat
    {
        Pdf = 0
    }
}
