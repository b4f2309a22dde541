using OMS.Core.Base;
using OMS.Models.Shared.Customer;
using System;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Customer
{
	/// <summary>
	/// The server's follow-up requests: approval applications opened for orders whose shipping
	/// override could not be approved at once.
	/// </summary>
	public class FollowUpRequestService
	{
		private readonly HttpApiClient _httpClient;

		public FollowUpRequestService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			// All follow-up request calls go under the FollowUpRequest route set on the injected client.
			_httpClient.SetRootSegments("FollowUpRequest");
		}

		public async Task<FollowUpRequestDto> GetById(Guid id)
		{
			return await _httpClient.Get<object, FollowUpRequestDto>(nameof(GetById), new { id });
		}

		public async Task<FollowUpRequestDto> Save(FollowUpRequestDto model)
		{
			return await _httpClient.Post<FollowUpRequestDto, FollowUpRequestDto>(nameof(Save), model);
		}
	}
}
