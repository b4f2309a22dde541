/*
 * Forwards email operations to a remote HTTP API. Each method packs its arguments into a request
 * model or an anonymous query object, sends it through the injected HttpApiClient and returns the
 * server's reply. Get is the only method that reshapes the reply, mapping it through EmailMapper.
 * The constructor sets the client's root segment to "Email" before any request is made.
 */
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Email;
using OMS.Remote.Mappers.Email;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services;

public class EmailService : IEmailService
{
    private readonly EmailMapper   _emailMapper;
    private readonly HttpApiClient _httpClient;

    public EmailService(HttpApiClient httpClient, EmailMapper emailMapper)
    {
        _emailMapper = emailMapper;
        _httpClient  = httpClient;
        // Setting the root changes the injected client itself, so it happens once, before any of
        // the methods below can send.
        _httpClient.SetRootSegments("Email");
    }

    public async Task<bool> Save(IList<EmailModel> models, bool groupByEntityId = false)
    {
        var data = new SaveEmailsModel
        {
            Emails          = models,
            GroupByEntityId = groupByEntityId
        };
        // The endpoint name differs from the method name, so it is written out instead of taken
        // from nameof.
        return await _httpClient.Post<SaveEmailsModel, bool>("SaveEmails", data);
    }

    public async Task<bool> LogEmail(long orderId, string email, BusinessObjectType businessObjectType)
    {
        // Both log calls use the same request model; here DateTime stays unset, whereas
        // LogScheduledEmail fills it with scheduleDate.
        return await _httpClient.Post<OrderMessageScheduledModel, bool>(nameof(LogEmail), new OrderMessageScheduledModel
        {
            OrderId            = orderId,
            Message            = email,
            BusinessObjectType = businessObjectType
        });
    }

    public async Task<bool> LogScheduledEmail(long orderId, string email, string scheduleDate, BusinessObjectType businessObjectType)
    {
        // scheduleDate is passed on as the caller's string, with no parsing or validation here.
        return await _httpClient.Post<OrderMessageScheduledModel, bool>(nameof(LogScheduledEmail), new OrderMessageScheduledModel
        {
            OrderId            = orderId,
            Message            = email,
            DateTime           = scheduleDate,
            BusinessObjectType = businessObjectType
        });
    }

    public async Task<int> StopSendRetries(IList<long> ids)
    {
        // The ids are wrapped in IdsModel, and the int reply is returned unchanged.
        return await _httpClient.Post<IdsModel, int>(nameof(StopSendRetries), new IdsModel(ids));
    }

    public async Task<EmailLogModel> Get(long id)
    {
        // The id is sent as a query value, and the EmailLogDto reply is converted by the mapper
        // before it is returned.
        var dto = await _httpClient.Get<object, EmailLogDto>(nameof(Get), new { id });
        return _emailMapper.Map(dto);
    }

    public async Task<GetOutgoingEmailSenderOptionsResultModel> GetOutgoingEmailSenderOptions(BusinessObjectType documentType, long? entityId, CancellationToken cancellationToken = default)
    {
        // Unlike the earlier calls, this one forwards an explicit false flag and the caller's
        // token, so the request can be cancelled.
        return await _httpClient.Get<object, GetOutgoingEmailSenderOptionsResultModel>(
            nameof(GetOutgoingEmailSenderOptions),
            new
            {
                documentType,
                entityId
            },
            false, cancellationToken);
    }

    public async Task<SendOutgoingEmailResultModel> SendOutgoingEmail(EmailModel model, CancellationToken cancellationToken = default)
    {
        // The model is posted as it is, with the same false flag and token as
        // GetOutgoingEmailSenderOptions.
        return await _httpClient.Post<EmailModel, SendOutgoingEmailResultModel>(nameof(SendOutgoingEmail), model, false, cancellationToken);
    }
}
