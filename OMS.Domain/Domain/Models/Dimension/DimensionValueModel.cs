/*
 * A named dimension value that refers back to its dimension through DimensionId.
 */
using OMS.Domain.Base;

namespace OMS.Domain.Models.Dimension
{
    public class DimensionValueModel : NameModel
    {
        public long DimensionId { get; set; }
    }
}
