/*
 * Name entry with a decimal quantity. The three-argument constructor fixes the type to
 * BusinessObjectType.None, while the four-argument constructor takes the type explicitly.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Base
{
    public class NameQtyDto : NameDto
    {
        public NameQtyDto()
        {
        }

        public NameQtyDto(long? id, string name, decimal qty):base(id, name, BusinessObjectType.None)
        {
            Qty = qty;
        }

        public NameQtyDto(long? id, string name, BusinessObjectType businessObjectType, decimal qty) : base(id, name, businessObjectType)
        {
            Qty = qty;
        }
        public decimal Qty { get; set; }
    }
}
