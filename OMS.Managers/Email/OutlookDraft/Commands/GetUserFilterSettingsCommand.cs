/*
 * Loads the saved filter settings for a form key from UserFilterSettings/Get; the gateway uses it
 * to read stored preferences.
 */
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Managers.Core;
using OMS.Models.Shared.UserFilterSettings;

namespace OMS.Managers.Email.OutlookDraft.Commands
{
    public class GetUserFilterSettingsCommand : AsyncCommandBase<string, UserFilterSettingsDto>
    {
        private readonly HttpApiClient _httpClient;

        public GetUserFilterSettingsCommand(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("UserFilterSettings");
        }

        protected override Task<UserFilterSettingsDto> ExecuteInternalAsync(string formKey)
        {
            return _httpClient.Get<object, UserFilterSettingsDto>("Get", new { formKey }, false);
        }
    }
}
