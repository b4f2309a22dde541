/*
 * Result of an order upload search: an error flag, its message, and the matched selling items.
 */
using OMS.Models.Shared.Item.SellingItem;
using System.Collections.Generic;

namespace OMS.Models.Shared.ExcelModels.UploadOrder;

public interface IOutput
{
    bool HasError();
    string ErrorMessage();
    IEnumerable<SellingItemModel> Items();
}
