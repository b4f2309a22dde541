namespace OMS.Domain.Models.RecentTransaction
{
    /// <summary>
    /// A document associated with a related transaction, as loaded; readers test it for the
    /// interfaces it implements, e.g. <see cref="IAcknowledgePayment"/>.
    /// </summary>
    public class AssociatedDocumentModel
    {
        public object LoadedDocument { get; set; }
    }
}
