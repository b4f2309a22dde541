/*
 * Client for the Dictionaries/TermsAndConditionsSetting actions. Save and Get use the full
 * TermsAndConditionsSettingDto, while Search returns TermsAndConditionsSettingListDto rows, as its
 * ISearchService contract requires. Delete posts an IdModel, and the uniqueness check is a GET.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.TermsAndConditionsSetting;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries;

public class TermsAndConditionsSettingService : ISearchService<TermsAndConditionsSettingListDto, TermsAndConditionsSettingFilter>
{
    private readonly HttpApiClient _httpClient;

    public TermsAndConditionsSettingService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "TermsAndConditionsSetting");
    }

    public async Task<TermsAndConditionsSettingDto> Save(TermsAndConditionsSettingDto dto)
    {
        return await _httpClient.Post<TermsAndConditionsSettingDto, TermsAndConditionsSettingDto>("Save", dto);
    }

    public async Task<TermsAndConditionsSettingDto> Get(long id)
    {
        return await _httpClient.Get<object, TermsAndConditionsSettingDto>("Get", new { id });
    }

    public async Task<IList<TermsAndConditionsSettingListDto>> Search(TermsAndConditionsSettingFilter filter)
    {
        return (await _httpClient.PostList<TermsAndConditionsSettingFilter, TermsAndConditionsSettingListDto>("Search", filter)).List;
    }

    public async Task<bool> DeleteById(long id)
    {
        // The id is posted inside an IdModel body, the same way the delete calls in the sibling
        // services do it.
        var model = new IdModel
        {
            Id = id
        };
        return await _httpClient.Post<IdModel, bool>("DeleteById", model);
    }

    public async Task<bool> IsUniqueValue(long? id, BusinessObjectType entityType, long? companyInfoId)
    {
        // Uniqueness is asked for the combination of id, business object type and company info id,
        // all sent in one query object; null ids are passed through unchanged.
        return await _httpClient.Get<object, bool>("IsUniqueValue", new { id, entityType, companyInfoId });
    }
}
