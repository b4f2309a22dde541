namespace OMS.Models.Shared.Payment.Save
{
    /// <summary>
    /// Fields every tender line of a saved payment carries. A null Id marks a line that is new in
    /// this save.
    /// </summary>
    public class PaymentBaseContract
    {
        public long? Id { get; set; }

        public decimal Amount { get; set; }

        public DateTime? PaymentDate { get; set; }

        public Guid UniqueIdentifier { get; set; }

        public string Memo { get; set; }
    }
}
