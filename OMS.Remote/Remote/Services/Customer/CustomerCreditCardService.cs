/*
 * Remote client for a customer's saved credit cards, with CreditCardMapper translating where
 * shapes differ. Save maps the model into a create model before posting, and Get maps the fetched
 * DTO back into a model. GetDto and LoadByCustomer return transport DTOs unmapped.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Remote.Mappers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Customer
{
	public class CustomerCreditCardService
	{
		private readonly HttpApiClient _httpClient;
		private readonly CreditCardMapper _creditCardMapper;

		public CustomerCreditCardService(CreditCardMapper creditCardMapper, HttpApiClient httpClient)
		{
			_creditCardMapper = creditCardMapper;
			_httpClient = httpClient;
			_httpClient.SetRootSegments("Customer", "CustomerCreditCard");
		}

		public async Task<ActionResult<CustomerCreditCardSaveResultModel>> Save(CustomerCreditCardModel model)
		{
			// The body posted is the mapper's output, a create model, not the model the caller
			// passed in.
			return await _httpClient.Post<CustomerCreditCardCreateModel, ActionResult<CustomerCreditCardSaveResultModel>>("Save", _creditCardMapper.Map(model));
		}

		public async Task<bool> HasActiveMerchant()
		{
			return await _httpClient.Get<bool>("HasActiveMerchant");
		}

		public async Task<IList<SavedCreditCardDto>> LoadByCustomer(long customerId)
		{
			var result = await _httpClient.GetList<object, SavedCreditCardDto>("LoadByCustomer", new { customerId });
			// ToList copies the returned list into a new List before it is handed back.
			return result.List.ToList();
		}

		public async Task<CustomerCreditCardModel> Get(long id)
		{
			var dto = await _httpClient.Get<object, SavedCreditCardDto>("Get", new { id });
			return _creditCardMapper.Map(dto);
		}

		/// <summary>
		/// Gets the raw transport DTO.
		/// </summary>
		public async Task<SavedCreditCardDto> GetDto(long id)
		{
			// Calls the same Get action as Get(long) but skips the mapper, for callers that need
			// the transport shape.
			return await _httpClient.Get<object, SavedCreditCardDto>("Get", new { id });
		}

		public async Task<bool> Delete(long id)
		{
			return await _httpClient.Post<object, bool>("Delete", new { id });
		}
	}
}
