/*
 * Reads the staging state of a prepared draft by its token from Email/GetOutlookDraftStatus.
 */
using System;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Managers.Core;
using OMS.Models.Shared.Email;

namespace OMS.Managers.Email.OutlookDraft.Commands
{
    public class GetOutlookDraftStatusCommand : AsyncCommandBase<Guid, OutlookDraftStatusModel>
    {
        private readonly HttpApiClient _httpClient;

        public GetOutlookDraftStatusCommand(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Email");
        }

        protected override Task<OutlookDraftStatusModel> ExecuteInternalAsync(Guid token)
        {
            // The token is wrapped in an anonymous object whose property name, token, carries it
            // in the request.
            return _httpClient.Get<object, OutlookDraftStatusModel>("GetOutlookDraftStatus", new { token }, false);
        }
    }
}
