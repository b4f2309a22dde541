/*
 * Pairs a coin type with a decimal value. The constructor sets both, and both stay writable
 * afterwards.
 */
using OMS.Models.Shared.Enums;

namespace OMS.Domain.Models
{
    public class CoinModel
    {
        public CoinModel(CoinType type, decimal value)
        {
            Type = type;
            Value = value;
        }

        public CoinType Type { get; set; }

        public decimal Value { get; set; }
    }
}
