/*
 * Builds lazy LINQ queries over the item rows, returning source-order ids by business object type
 * or the rows' own ids; each enumeration re-reads the current rows.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.PickOrder.Edit;

public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
{
    #region Counting processes
    public IEnumerable<long> GetIdsSaleProductionOrder()
    {
        // Takes every row, selected or not, and keeps duplicate ids.
        return Items.Where(x => x.Model.SourceOrders != null).SelectMany(x => x.Model.SourceOrders).Where(y => y.Id != null && y.BusinessObjectType == BusinessObjectType.Production).Select(y => y.Id.Value);
    }

    public IEnumerable<long> GetIdsSales()
    {
        // Only selected rows count; null source lists and null ids are skipped.
        return Items.Where(x => x.Selected).Where(x => x.Model.SourceOrders != null).SelectMany(x => x.Model.SourceOrders).Where(y => y.Id != null && y.BusinessObjectType == BusinessObjectType.Sales).Select(y => y.Id.Value);
    }

    public IEnumerable<long> GetIdsPickOrderItems()
    {
        // Model?.Id also skips rows whose model is null.
        return Items.Where(x => x.Selected).Where(x => x.Model?.Id != null).Select(x => x.Model.Id.Value);
    }
    #endregion
}
