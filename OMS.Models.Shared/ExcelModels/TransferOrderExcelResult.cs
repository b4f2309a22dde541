namespace OMS.Models.Shared.ExcelModels;

/// <summary>
/// Result of a transfer order Excel import stage: the rows read and the errors that stop the import.
/// </summary>
public class TransferOrderExcelResult
{
    public IList<string> ParseErrors { get; set; }

    public IList<TransferOrderItemInfo> Items { get; set; }
}
