using System.Collections.Generic;

namespace OMS.Remote.Services.Payment
{
    /// <summary>
    /// A query for a payment service call: the parameters of the call and the id of the document
    /// the screen was opened from (null when it was opened on its own).
    /// </summary>
    public class QueryParameters<T>
    {
        public long? BusinessObjectDocumentId { get; set; }
        public T Parameters { get; set; }
    }

    /// <summary>
    /// The payments a prompt or panel works on.
    /// </summary>
    public class PaymentPromptParameters
    {
        public IList<long> Ids { get; set; }
    }
}
