namespace OMS.Domain.Models.RecentTransaction
{
    using OMS.Domain.Models;

    /// <summary>
    /// A document that carries a payment acknowledgement summary.
    /// </summary>
    public interface IAcknowledgePayment
    {
        AcknowledgementLogModel AcknowledgeModelSummary { get; }
    }
}
