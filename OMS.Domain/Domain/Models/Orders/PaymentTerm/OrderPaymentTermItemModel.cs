/*
 * Holds one row of a payment term: its name, whether it is a deposit, and an optional percent and
 * amount. ToString returns Name, so anything that formats the row as text shows its name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Orders.PaymentTerm
{
    public class OrderPaymentTermItemModel : IdModel
    {
        #region Properties

        public string Name { get; set; }
        public bool IsDeposit { get; set; }
        public decimal? PercentAmount { get; set; }
        public decimal? TermAmount { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns string representation of model
        /// </summary>
        /// <returns>Model Name</returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
