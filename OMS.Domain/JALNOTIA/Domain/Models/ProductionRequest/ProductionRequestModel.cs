/*
 * Holds the input for one production request: the selling item, description, optional quantity and
 * unit of measure, work order template, target and source warehouses, pallet, and the assembly
 * action to perform. It carries no logic.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.ProductionRequest
{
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
