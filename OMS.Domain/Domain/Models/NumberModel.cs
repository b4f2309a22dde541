/*
 * Pairs an identifier with a number string. ToString returns that string, which may be null.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models
{
    public class NumberModel : IdModel
    {
        public string? Number { get; set; }

        public override string ToString()
        {
            return Number;
        }
    }
}
