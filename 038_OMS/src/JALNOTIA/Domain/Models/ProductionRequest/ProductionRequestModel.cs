using JALNOTIA.Models.Shared.Base;
using JALNOTIA.Models.Shared.Dictionaries.Pallet;
using JALNOTIA.Models.Shared.Item.SellingItem;
using JALNOTIA.Shared.Common.Enums;
using JALNOTIA.UnitOfMeasure.Models;

namespace JALNOTIA.Domain.Models.ProductionRequest
{
    /// <summary>
    /// Action, a non-nullable enum, defaults to the member whose value is 0 when it is not
    /// assigned.
    /// </summary>
    public class ProductionRequestModel : IdModel
    {
        public SellingItemModel Item { get; set; }
        public string Description { get; set; }
        public decimal? Qty { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public NameDto WorkOrderTemplate { get; set; }
        public NameDto Warehouse { get; set; }
        public NameDto WarehouseFrom { get; set; }
        public PalletListDto Pallet { get; set; }
        public AssemblyAction Action { get; set; }
    }
}
