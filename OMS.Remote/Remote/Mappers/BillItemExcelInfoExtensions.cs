using OMS.Models.Shared.Bill;
using OMS.Models.Shared.ExcelModels;

namespace OMS.Remote.Mappers;

/// <summary>
/// Steps of a bill file import over the rows read from the file.
/// </summary>
public static class BillItemExcelInfoExtensions
{
    /// <summary>
    /// Gives each row without an id a new one, as the rows are enumerated.
    /// </summary>
    public static IEnumerable<BillItemExcelInfo> FillEmptyIds(this IEnumerable<BillItemExcelInfo> rows)
    {
        foreach (var row in rows)
        {
            if (row.Id == Guid.Empty)
            {
                row.Id = Guid.NewGuid();
            }

            yield return row;
        }
    }

    /// <summary>
    /// The rows as the bill lines the import sends.
    /// </summary>
    public static IEnumerable<BulkCreateBillsModel> MapToBillXlsItemModel(this IEnumerable<BillItemExcelInfo> rows, BillMapper mapper)
    {
        return rows.Select(x => mapper.Map(x));
    }
}
