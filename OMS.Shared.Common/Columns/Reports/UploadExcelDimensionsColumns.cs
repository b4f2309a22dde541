/*
 * Holds three header texts, Name, Type and Values, followed by Error and Error Reason headers.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelDimensionsColumns
{
    public const string Name = "Name";
    public const string Type = "Type";
    public const string Values = "Values";

    public const string Error = "Error";
    public const string ErrorReason = "Error Reason";
}
