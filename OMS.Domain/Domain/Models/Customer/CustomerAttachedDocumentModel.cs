namespace OMS.Domain.Models.Customer
{
    /// <summary>
    /// A document attached to a customer or to one of its orders.
    /// </summary>
    public class CustomerAttachedDocumentModel
    {
        public long? Id { get; set; }

        public string FileName { get; set; }
    }
}
