/*
 * Client for the unit-of-measure endpoints. The constructor sets the injected HttpApiClient's root
 * segments to "UnitOfMeasure", and each method then makes one Get, GetList, Post or PostList call.
 * Each call's endpoint name is either the method name through nameof or a fixed string. Reads pass
 * their arguments as an anonymous object or a filter, and list results are taken from the
 * response's List and copied into a new list. Only two methods do local work: the first
 * SaveSetAsync folds order-default names into their keys, and CalculateVolume packs three
 * dimensions into one request.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Save;

namespace OMS.Remote.Services;
public class UnitOfMeasureService : ISearchService<UnitOfMeasureSetListItemDto, UnitOfMeasureSetFilter>
{
    private readonly HttpApiClient _httpClient;

    /// <summary>
    /// SetRootSegments changes the injected client itself, so later calls made on that client
    /// instance use the "UnitOfMeasure" root.
    /// </summary>
    public UnitOfMeasureService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("UnitOfMeasure");
    }

    /// <summary>
    /// The endpoint name is a fixed string, so renaming this method leaves the route unchanged; the
    /// name is sent under the property Name.
    /// </summary>
    public async Task<IList<UnitOfMeasureTypeDto>> SearchTypesByNameAsync(string name) =>
        (await _httpClient.GetList<object, UnitOfMeasureTypeDto>("SearchTypesByName", new { Name = name })).List.ToList();

    public async Task<UnitOfMeasureDto> LoadById(long id) => await _httpClient.Get<object, UnitOfMeasureDto>(nameof(LoadById), new { id });
    public async Task<UnitOfMeasureDto> GetDimensionUnitOfMeasureDefault() => await _httpClient.Get<UnitOfMeasureDto>(nameof(GetDimensionUnitOfMeasureDefault));
    public async Task<IList<UnitOfMeasureDto>> LoadCasedUnitOfMeasuresByItem(long? itemId) => 
        (await _httpClient.GetList<object, UnitOfMeasureDto>(nameof(LoadCasedUnitOfMeasuresByItem), new { itemId })).List.ToList();

    public async Task<string> GetDefaultAbbreviationByMeasureSetIdAsync(long id) => await _httpClient.Get<object, string>("GetDefaultAbbreviationByMeasureSetId", new { id });
    public async Task<UnitOfMeasureDto> LoadUnitOfMeasureById(long id) => await _httpClient.Get<object, UnitOfMeasureDto>(nameof(LoadUnitOfMeasureById), new { id });

    public async Task<UnitOfMeasureTypeDto> LoadTypeById(long id) => await _httpClient.Get<object, UnitOfMeasureTypeDto>(nameof(LoadTypeById), new { id });

    /// <summary>
    /// Each dictionary value is written into its key's MeasureName, and the keys are collected into
    /// a list in the dictionary's enumeration order. For example, keys A and B mapped to "Each" and
    /// "Case" post OrderDefaults [A with MeasureName "Each", B with MeasureName "Case"], and an
    /// empty dictionary posts an empty list. Set, measures and the collected defaults go together
    /// in one SaveUnitOfMeasureSetDto. The overload taking UnitOfMeasureSetEditDto posts to the
    /// same "SaveSet" endpoint.
    /// </summary>
    public async Task<long> SaveSetAsync(UnitOfMeasureSetSaveDto set, List<UnitOfMeasureSetMeasureSaveDto> measures, Dictionary<UnitOfMeasureSetOrderDefaultsSaveDto, string> orderDefaults)
    {
        var odefaults = new List<UnitOfMeasureSetOrderDefaultsSaveDto>();
        foreach (var item in orderDefaults.Keys)
        {
            var orderDefault = item;
            orderDefault.MeasureName = orderDefaults[item];
            odefaults.Add(orderDefault);
        }
        return await _httpClient.Post<SaveUnitOfMeasureSetDto, long>("SaveSet", new SaveUnitOfMeasureSetDto
        {
            Set = set,
            Measures = measures,
            OrderDefaults = odefaults
        });
    }

    /// <summary>
    /// Saves a set in the edit screen's form (order defaults by measure id); returns the set's id.
    /// </summary>
    public async Task<long?> SaveSetAsync(UnitOfMeasureSetEditDto set) => await _httpClient.Post<UnitOfMeasureSetEditDto, long?>("SaveSet", set);

    public async Task<IList<UnitOfMeasureDto>> LoadUnitsOfMesureOnDbSearch(UnitOfMeasureDbSearchModel model) =>
        (await _httpClient.PostList<UnitOfMeasureDbSearchModel, UnitOfMeasureDto>(nameof(LoadUnitsOfMesureOnDbSearch), model)).List.ToList();

    public async Task<IList<UnitOfMeasureSetListItemDto>> Search(UnitOfMeasureSetFilter filter) =>
        (await _httpClient.PostList<UnitOfMeasureSetFilter, UnitOfMeasureSetListItemDto>(nameof(Search), filter)).List.ToList();

    public async Task<List<UnitOfMeasureSetShortDto>> SearchByName(UnitOfMeasureSetFilter filterModel) =>
        (await _httpClient.PostList<UnitOfMeasureSetFilter, UnitOfMeasureSetShortDto>(nameof(SearchByName), filterModel)).List.ToList();

    public async Task<UnitOfMeasureSetShortDto> LoadSetShortById(long id) => 
        await _httpClient.Get<object, UnitOfMeasureSetShortDto>(nameof(LoadSetShortById), new { id });

    /// <summary>
    /// This posts to "GetItemCustomSetting", not to a name taken from this method.
    /// </summary>
    public async Task<IList<UnitOfMeasureSetMeasureItemCustomSettingDto>> LoadItemCustomSettingById(long itemId) =>
        (await _httpClient.GetList<object, UnitOfMeasureSetMeasureItemCustomSettingDto>("GetItemCustomSetting", new { itemId })).List.ToList();

    public async Task<UnitOfMeasureSetDto> LoadSetById(long id) => await _httpClient.Get<object, UnitOfMeasureSetDto>(nameof(LoadSetById), new { id });

    public async Task<IList<UnitOfMeasureSetMeasureDto>> LoadByMeasuresByDefaultTypeAsync(long measureId) => (await _httpClient.
        GetList<object, UnitOfMeasureSetMeasureDto>("LoadByMeasuresByDefaultType", new { measureId })).List.ToList();

    public async Task<bool> NameUnique(long? id, string name) => await _httpClient.Get<object, bool>(nameof(NameUnique), new { id, name });

    /// <summary>
    /// The id travels in an anonymous object rather than an IdModel, and the bool result comes
    /// straight from the server.
    /// </summary>
    public async Task<bool> DeleteSetAsync(long id) => await _httpClient.Post<object, bool>("DeleteSet", new { id });

    public async Task<IList<UnitOfMeasureDto>> SearchBySetId(UnitOfMeasureFilter filter) => (
        await _httpClient.PostList<UnitOfMeasureFilter, UnitOfMeasureDto>(nameof(SearchBySetId),
        filter)).List.ToList();
    public async Task<IList<UnitOfMeasureDto>> SearchBySetIdWithoutCustom(UnitOfMeasureFilter filter) => (
        await _httpClient.PostList<UnitOfMeasureFilter, UnitOfMeasureDto>(nameof(SearchBySetIdWithoutCustom),
        filter)).List.ToList();

    public async Task<IList<UnitOfMeasureDto>> GetPreselectedByItemId(long itemId, long? customerId) => (
        await _httpClient.GetList<object, UnitOfMeasureDto>(nameof(GetPreselectedByItemId),
        new { itemId, customerId })).List.ToList();

    /// <summary>
    /// The item id, the custom settings and the optional customer id are wrapped in one
    /// CreateUnitOfMeasureByCustomSettingsDto and posted to the fixed "CreateByCustomSettings"
    /// endpoint.
    /// </summary>
    public async Task<UnitOfMeasureDto> CreateByCustomSettingsAsync(long itemId, IList<UnitOfMeasureSetMeasureItemCustomSettingItemDto> models, long? customerId) => await _httpClient.Post<CreateUnitOfMeasureByCustomSettingsDto, UnitOfMeasureDto>("CreateByCustomSettings",
        new CreateUnitOfMeasureByCustomSettingsDto() { ItemId = itemId, CustomSettings = models, CustomerId = customerId });

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>(nameof(IsInUse), new { id });
    }

    public async Task<IList<UnitOfMeasureDto>> LoadByTypeName(string typeName)
    {
        return (await _httpClient.GetList<object, UnitOfMeasureDto>(nameof(LoadByTypeName), new { typeName })).List.ToList();
    }

    /// <summary>
    /// Each dimension becomes a UomCount holding its unit's id and its count, with a null count
    /// sent as 0; a length with Count null and unit 5 goes out as UnitOfMeasureId 5, Count 0.
    /// UnitOfMeasure on each of the three items must be non-null, since its Id is read directly.
    /// The server's decimal is returned for the unit given by unitOfMeasureId.
    /// </summary>
    public async Task<decimal> CalculateVolume(UnitOfMeasureCalculatorItemDto length, UnitOfMeasureCalculatorItemDto width, UnitOfMeasureCalculatorItemDto height, long unitOfMeasureId) =>
        await _httpClient.Post<CalculateUomVolumeDto, decimal>(nameof(CalculateVolume), new CalculateUomVolumeDto
        {
            Length = new UomCount() { UnitOfMeasureId = length.UnitOfMeasure.Id, Count = length.Count??0 },
            Width = new UomCount() { UnitOfMeasureId = width.UnitOfMeasure.Id, Count = width.Count ?? 0 },
            Height = new UomCount() { UnitOfMeasureId = height.UnitOfMeasure.Id, Count = height.Count ?? 0 },
            ResultUomId = unitOfMeasureId
        });

    public async Task<UnitOfMeasureDto> SaveItemUnitOfMeasure(UnitOfMeasureSetMeasureDto unitOfMeasure) => await _httpClient.Post<UnitOfMeasureSetMeasureDto, UnitOfMeasureDto>(nameof(SaveItemUnitOfMeasure), unitOfMeasure);

    public async Task<bool> CanEnterMeasures(long setId) => await _httpClient.Get<object, bool>(nameof(CanEnterMeasures), new {setId});

    /// <summary>
    /// Both unit ids are nullable and are sent as they are, null included, alongside qty.
    /// </summary>
    public async Task<decimal> ConvertQty(decimal qty, long? fromUnitOfMeasureId, long? toUnitOfMeasureId) => await _httpClient.Get<object, decimal>(nameof(ConvertQty), new { qty, fromUnitOfMeasureId, toUnitOfMeasureId });
}
