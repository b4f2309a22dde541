/*
 * Requests a fresh handoff code by posting with no body to auth/CreateHandoffCode.
 */
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Managers.Core;
using OMS.Models.Shared.Auth;

namespace OMS.Managers.Email.OutlookDraft.Commands
{
    /// <summary>
    ///     Mints the one-shot handoff code for the Outlook mode (POST auth/CreateHandoffCode).
    /// </summary>
    public class CreateOutlookDraftHandoffCodeCommand : IAsyncCommand<CreateHandoffCodeResultModel>
    {
        private readonly HttpApiClient _httpClient;

        public CreateOutlookDraftHandoffCodeCommand(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // Changes the root segment on the injected client instance itself; this command's
            // requests then go under auth.
            _httpClient.SetRootSegments("auth");
        }

        public Task<CreateHandoffCodeResultModel> ExecuteAsync()
        {
            return _httpClient.Post<object, CreateHandoffCodeResultModel>("CreateHandoffCode", null, false);
        }
    }
}
