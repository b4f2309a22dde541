/*
 * Describes one linked payment, customer credit or discount by its name and amount.
 */
namespace OMS.Models.Shared.Customer
{
    public class CustomerTransactionRelatedInfoDto
    {
        public long? PaymentId { get; set; }

        public long? CustomerCreditId { get; set; }
        
        public long? DiscountId { get; set; }

        public string Name { get; set; }

        public decimal Amount { get; set; }

        public bool IsCheck { get; set; }
       
        /// <summary>
        /// Prints, for example, "Name: Deposit; Amount: 50.00". The interpolated Amount is
        /// formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            return $"Name: {Name}; Amount: {Amount}";
        }
    }
}
