namespace OMS.Shared.Common.Models.ExcelModels
{
    /// <summary>
    /// A spreadsheet sent to the server for an import: whether it was taken, the reason when not,
    /// and the path the server keeps it under.
    /// </summary>
    public class ExcelFileUploadResult
    {
        public bool IsSuccess { get; set; }

        public string ErrorMessage { get; set; }

        public string FilePath { get; set; }
    }
}
