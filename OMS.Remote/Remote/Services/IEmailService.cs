/*
 * Remote contract for email. It saves a batch of models, optionally grouped by entity id, and logs
 * sent or scheduled emails for an order. It also loads a log entry, fetches sender options for a
 * document type, and sends an outgoing email.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared;
using OMS.Models.Shared.Email;
using OMS.Shared.Common.Enums;
using System.Threading;

namespace OMS.Remote.Services
{
    public interface IEmailService
    {
        Task<bool> Save(IList<EmailModel> models, bool groupByEntityId = false);

        Task<bool> LogEmail(long orderId, string email, BusinessObjectType businessObjectType);

        /// <summary>
        /// The schedule date is passed as a string rather than a date type.
        /// </summary>
        Task<bool> LogScheduledEmail(long orderId, string email, string scheduleDate, BusinessObjectType businessObjectType);

        Task<EmailLogModel> Get(long id);

        Task<GetOutgoingEmailSenderOptionsResultModel> GetOutgoingEmailSenderOptions(BusinessObjectType documentType, long? entityId, CancellationToken cancellationToken = default);

        Task<SendOutgoingEmailResultModel> SendOutgoingEmail(EmailModel model, CancellationToken cancellationToken = default);
    }
}
