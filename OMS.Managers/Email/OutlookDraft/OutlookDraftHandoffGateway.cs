/*
 * Exposes the four Outlook-draft HTTP commands behind IOutlookDraftHandoffGateway, and each method
 * forwards to exactly one command. The handoff flow calls them in order: prepare the draft, poll
 * its status by the returned token, then create a handoff code. The settings read is separate and
 * serves the preferred-client lookup. Exceptions from the commands pass through unchanged, and
 * nothing here retries or wraps them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Managers.Email.OutlookDraft.Commands;
using OMS.Models.Shared;
using OMS.Models.Shared.Auth;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.UserFilterSettings;

namespace OMS.Managers.Email.OutlookDraft
{
    public class OutlookDraftHandoffGateway : IOutlookDraftHandoffGateway
    {
        private readonly PrepareOutlookDraftCommand _prepareOutlookDraftCommand;
        private readonly GetOutlookDraftStatusCommand _getOutlookDraftStatusCommand;
        private readonly CreateOutlookDraftHandoffCodeCommand _createHandoffCodeCommand;
        private readonly GetUserFilterSettingsCommand _getUserFilterSettingsCommand;

        public OutlookDraftHandoffGateway(
            PrepareOutlookDraftCommand prepareOutlookDraftCommand,
            GetOutlookDraftStatusCommand getOutlookDraftStatusCommand,
            CreateOutlookDraftHandoffCodeCommand createHandoffCodeCommand,
            GetUserFilterSettingsCommand getUserFilterSettingsCommand)
        {
            _prepareOutlookDraftCommand = prepareOutlookDraftCommand;
            _getOutlookDraftStatusCommand = getOutlookDraftStatusCommand;
            _createHandoffCodeCommand = createHandoffCodeCommand;
            _getUserFilterSettingsCommand = getUserFilterSettingsCommand;
        }

        /// <summary>
        /// The caller treats a null result or an empty token as a preparation failure.
        /// </summary>
        public Task<OutlookDraftPreparationModel> PrepareDraftAsync(IList<EmailModel> emails)
        {
            return _prepareOutlookDraftCommand.ExecuteAsync(emails);
        }

        /// <summary>
        /// Called repeatedly with the same token until the draft reaches a ready, failed or expired
        /// state.
        /// </summary>
        public Task<OutlookDraftStatusModel> GetDraftStatusAsync(Guid token)
        {
            return _getOutlookDraftStatusCommand.ExecuteAsync(token);
        }

        /// <summary>
        /// Takes no input; a failure or blank code here is reported by the caller as the helper not
        /// being authorized.
        /// </summary>
        public Task<CreateHandoffCodeResultModel> CreateHandoffCodeAsync()
        {
            return _createHandoffCodeCommand.ExecuteAsync();
        }

        /// <summary>
        /// Fetches stored settings for the given form key, for example the Outlook-client
        /// preference form key.
        /// </summary>
        public Task<UserFilterSettingsDto> GetSettingsAsync(string formKey)
        {
            return _getUserFilterSettingsCommand.ExecuteAsync(formKey);
        }
    }
}
