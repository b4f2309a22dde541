namespace OMS.Models.Shared.Bill;

/// <summary>
/// The server's reading of a bill import file: the errors of its content, and the file back as the
/// server reports it, one bill row a line.
/// </summary>
public class ImportBillsParseResult
{
    public IList<string> Errors { get; set; }

    public byte[] FileStreamContent { get; set; }

    public bool HasErrors() => Errors?.Count > 0;

    /// <summary>
    /// The errors as the file report lists them; empty when there are none.
    /// </summary>
    public IList<string> GetFileContentReportErrors() => Errors?.ToList() ?? new List<string>();
}
