/*
 * Translates between the payment term settings DTOs used by the remote API and the
 * OrderPaymentTermModel used by callers, and calls the endpoints through the injected
 * HttpApiClient. It serves two search interfaces: one returns mapped models from a
 * SearchFilterModel, the other returns raw DTOs from a NameFilter, and both hit the same Search
 * action. Save converts the model to a DTO, posts it and maps the response back, while Get and
 * item loading map whatever comes back. The private Map and the two MapItem overloads carry every
 * conversion.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Remote.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Dictionaries 
{ 
    public class OrderPaymentTermSettingsService : ISearchService<OrderPaymentTermModel, SearchFilterModel>, ISearchService<OrderPaymentTermSettingsDto, NameFilter> 
    {
        private readonly HttpApiClient _httpClient;

        public OrderPaymentTermSettingsService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            
            _httpClient.SetRootSegments("Dictionaries", "OrderPaymentTermSettings");
        }

        public async Task<IList<OrderPaymentTermModel>> Search(SearchFilterModel filter)
        {
            var data = await _httpClient.PostList<NameFilter, OrderPaymentTermSettingsDto>("Search", filter.GetNameFilter());

            return data.List.Select(Map).ToList();
        }

        public async Task<IList<OrderPaymentTermSettingsDto>> Search(NameFilter filter)
        {
            var data = await _httpClient.PostList<NameFilter, OrderPaymentTermSettingsDto>("Search", filter);

            return data.List;
        }

        public async Task<OrderPaymentTermModel> Save(OrderPaymentTermModel model)
        {
            // The DTO sent always has IsTemplate true and carries only Id, Name and Items, so the
            // model's IsTemplate and CreatedFromTemplateId are not sent; model.Items must not be
            // null, since Select throws on a null source.
            var dto = new OrderPaymentTermSettingsDto
            {
                Id = model.Id,
                Name = model.Name,
                IsTemplate = true,
                Items = model.Items.Select(MapItem).ToList()
            };

            dto = await _httpClient.Post<OrderPaymentTermSettingsDto, OrderPaymentTermSettingsDto>("Save", dto);

            return Map(dto);
        }

        public async Task<OrderPaymentTermModel> Get(long id) 
        {
            var dto = await _httpClient.Get<object, OrderPaymentTermSettingsDto>("Get", new { id });

            return Map(dto);
        }

        public async Task<List<OrderPaymentTermItemModel>> LoadPaymentTermSettingItems(long paymentTermSettingsId)
        {
            var data = await _httpClient.GetList<object, OrderPaymentTermSettingItemDto>("LoadPaymentTermSettingItems", new { paymentTermSettingsId });

            return data.List.Select(MapItem).ToList();
        }

        public async Task<bool> DeleteById(long id) => await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });                

        public async Task<bool> TemplateNameUnique(long? id, string name) => await _httpClient.Get<object, bool>("TemplateNameUnique", new { id, name });

        public async Task<bool> TemplateIsInUse(long id) => await _httpClient.Get<object, bool>("TemplateIsInUse", new { id });

        /// <summary>
        /// dto.Items must not be null, since Select throws on a null source; the method group
        /// resolves to the MapItem overload that takes an item DTO.
        /// </summary>
        private OrderPaymentTermModel Map(OrderPaymentTermSettingsDto dto) => new OrderPaymentTermModel
        {
            Id = dto.Id,
            Name = dto.Name,
            IsTemplate = dto.IsTemplate,
            CreatedFromTemplateId = dto.CreatedFromTemplateId,
            Items = dto.Items.Select(MapItem).ToList(),            
        };

        private OrderPaymentTermItemModel MapItem(OrderPaymentTermSettingItemDto dto) => new OrderPaymentTermItemModel
        {
            Id = dto.Id,
            Name = dto.Name,
            IsDeposit = dto.IsDeposit,
            PercentAmount = dto.PercentAmount,
        };

        /// <summary>
        /// GetValueOrDefault turns a missing PercentAmount into the default value of its type, so
        /// an item without a percent is still sent with a value.
        /// </summary>
        private OrderPaymentTermSettingItemDto MapItem(OrderPaymentTermItemModel model) => new OrderPaymentTermSettingItemDto
        {
            Id = model.Id,
            Name = model.Name,
            IsDeposit = model.IsDeposit,
            PercentAmount = model.PercentAmount.GetValueOrDefault()
        };
    } 
}
