using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Bill;

/// <summary>
/// The bill lines of one imported file, sent as one bulk action.
/// </summary>
public class BillXlsImportInputModel
{
    public List<BulkCreateBillsModel> Bills { get; set; } = new();

    public string FileName { get; set; }

    public BulkBackgroundActionType GetImportType() => BulkBackgroundActionType.BulkCreateUpdateBills;
}
