/*
 * Pairs a concrete shipping line item with the FromMeasure unit object, both optional.
 */
namespace OMS.UnitOfMeasure.Models.ItemShipping
{
    public class ItemShippingOrderUomConvertParameter
    {
        public UomItemShippingLineItem? Measure { get; set; }

        public UomObject? FromMeasure { get; set; }
    }
}
