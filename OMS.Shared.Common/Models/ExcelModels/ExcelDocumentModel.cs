namespace OMS.Shared.Common.Models.ExcelModels
{
    /// <summary>
    /// A spreadsheet chosen for an import and the import kinds (templates) whose columns it may
    /// follow.
    /// </summary>
    public class ExcelDocumentModel
    {
        public string FileName { get; set; }

        public IList<OMS.Shared.Common.Enums.ExcelUploadObjectType> FormatTemplates { get; set; }
    }
}
