/*
 * Posts the outgoing emails to Email/PrepareOutlookDraft and returns the preparation model. Its
 * token is what the handoff later polls for status and puts into the helper link.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Managers.Core;
using OMS.Models.Shared;
using OMS.Models.Shared.Email;

namespace OMS.Managers.Email.OutlookDraft.Commands
{
    /// <summary>
    ///     Prepares the draft on the currently signed-in OMS web server for later consumption by
    ///     bradero:// (POST Email/PrepareOutlookDraft).
    /// </summary>
    public class PrepareOutlookDraftCommand : AsyncCommandBase<IList<EmailModel>, OutlookDraftPreparationModel>
    {
        private readonly HttpApiClient _httpClient;

        public PrepareOutlookDraftCommand(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Email");
        }

        protected override Task<OutlookDraftPreparationModel> ExecuteInternalAsync(IList<EmailModel> emails)
        {
            // The list is wrapped in a SaveEmailsModel because the endpoint takes that shape
            // rather than a bare list.
            return _httpClient.Post<SaveEmailsModel, OutlookDraftPreparationModel>("PrepareOutlookDraft",
                new SaveEmailsModel { Emails = emails }, false);
        }
    }
}
