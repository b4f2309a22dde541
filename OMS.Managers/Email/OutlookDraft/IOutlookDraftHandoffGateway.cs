using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Models.Shared;
using OMS.Models.Shared.Auth;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.UserFilterSettings;

namespace OMS.Managers.Email.OutlookDraft
{
	/// <summary>
	/// Gateway for preparing email drafts, polling their status and creating handoff codes.
	/// </summary>
	public interface IOutlookDraftHandoffGateway
	{
		/// <summary>Stage the outgoing emails into a draft token.</summary>
		Task<OutlookDraftPreparationModel> PrepareDraftAsync(IList<EmailModel> emails);

		/// <summary>Status of a previously prepared draft token.</summary>
		Task<OutlookDraftStatusModel> GetDraftStatusAsync(System.Guid token);

		/// <summary>Creates a handoff code.</summary>
		Task<CreateHandoffCodeResultModel> CreateHandoffCodeAsync();

		/// <summary>
		/// Fetch a user filter settings document by form key.
		/// </summary>
		Task<UserFilterSettingsDto> GetSettingsAsync(string formKey);
	}

	/// <summary>
	/// Abstracts invoking the OS protocol-activation path for a given URI.
	/// </summary>
	public interface IProtocolLauncher
	{
		/// <summary>Whether the protocol handler is registered on this machine.</summary>
		bool IsHandlerRegistered();

		/// <summary>Launch a single protocol URI.</summary>
		void Launch(string url);
	}
}
