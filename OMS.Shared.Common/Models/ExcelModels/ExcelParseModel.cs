namespace OMS.Shared.Common.Models.ExcelModels
{
    /// <summary>
    /// The rows read from an import's spreadsheet: whether its header follows the template, the
    /// rows, and the errors of the rows that failed to read or to validate.
    /// </summary>
    public class ExcelParseModel<T>
        where T : class
    {
        public bool IsTemplateValid { get; set; }

        public IList<T> Rows { get; set; } = new List<T>();

        public IList<string> ValidationErrors { get; set; } = new List<string>();

        public bool HasData => Rows.Count > 0;

        public bool HasValidationErrors => ValidationErrors.Count > 0;
    }
}
