namespace OMS.Models.Shared.ExcelModels;

/// <summary>
/// The bill rows read from a file, and the errors of the lines that could not be read.
/// </summary>
public class BillFileParseResult
{
    public IList<BillItemExcelInfo> Records { get; set; } = new List<BillItemExcelInfo>();

    public IList<string> Errors { get; set; } = new List<string>();

    public bool HaveError => Errors.Count > 0;
}
