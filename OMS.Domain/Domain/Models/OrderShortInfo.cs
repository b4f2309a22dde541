/*
 * Holds an order's identifier and number. ToString returns the number, which may be null.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models
{
    public class OrderShortInfo : IdModel
    {
        public string? Number { get; set; }

        public override string ToString()
        {
            return Number;
        }
    }
}
