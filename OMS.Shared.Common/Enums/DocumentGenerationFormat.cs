namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The format a document (a label, a report) is generated in before it is printed.
    /// </summary>
    public enum DocumentGenerationFormat
    {
        Pdf = 0
    }
}
