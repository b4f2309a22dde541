using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.OrderPaymentTerm
{
    /// <summary>
    /// Order Payment Term Setting item
    /// </summary>
    public class OrderPaymentTermSettingItemDto : NameDto
    {
        /// <summary>
        /// Is deposit
        /// </summary>
        public bool IsDeposit { get; set; }

        /// <summary>
        /// Percent amount
        /// </summary>
        public decimal PercentAmount { get; set; }

        /// <summary>
        /// Setting Id
        /// </summary>
        public virtual long OrderPaymentTermSettingId { get; set; }
    }
}
