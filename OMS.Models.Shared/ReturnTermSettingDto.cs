/*
 * Pairs a payment type with an optional day count, null when no count is set.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class ReturnTermSettingDto : BaseDto
    {        
        public PaymentType PaymentType { get; set; }
        public int? Days { get; set; }
    }
}
