/*
 * Input for a last-sold detail panel: the customer, edit and grouping flags, and an optional
 * unit-of-measure type.
 */
using OMS.Models.Shared.Customer;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Domain.Models.Customer
{
    public class CustomerLastSoldDetailedPanelInputModel
    {
        public CustomerShortDto Customer { get; set; }
        public bool IsOrderEdit { get; set; }
        public bool IsNotGrouped { get; set; }
        public UnitOfMeasureBusinessObjectType? UomType { get; set; }
    }
}
