/*
 * Wraps HTTP calls to the measurements endpoints and converts between transfer objects and client
 * models. The constructor gives the injected HttpApiClient the root segments Measurements and
 * Measurements. Every method then relies on those segments and calls an action named after itself,
 * using GET or POST. Door measurement items go through MeasurementMapper in both directions.
 * Configuration master data and dimension value models go through ConfigurationMasterMapper. Save
 * results, names and dimension value DTOs are returned as lists without mapping.
 */
using OMS.Core.Base;
using OMS.Measurements.Mappers;
using OMS.Measurements.Models.ItemSelector;
using OMS.Models.Measurements.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Dimension;
using System.Threading.Tasks;


namespace OMS.Measurements.Services;

public class MeasurementService
{
    private readonly HttpApiClient _httpClient;
    private readonly MeasurementMapper _measurementMapper;
    private readonly ConfigurationMasterMapper _configurationMasterMapper;

    public MeasurementService(HttpApiClient httpClient, MeasurementMapper measurementMapper,
        ConfigurationMasterMapper configurationMasterMapper)
    {
        _httpClient = httpClient;
        // This changes the root segments on the injected client instance itself, so any other
        // holder of the same instance sees these segments too.
        _httpClient.SetRootSegments(["Measurements", "Measurements"]);
        _measurementMapper = measurementMapper;
        _configurationMasterMapper = configurationMasterMapper;
    }

    public async Task<IList<Domain.Models.Measurements.DoorMeasurementItemModel>>
        LoadDoorMeasurementsBySaleOrder(long saleOrderId)
    {
        // Sends an anonymous object holding saleOrderId as the request parameters, maps each
        // returned DTO to a domain door measurement item and returns an array.
        var measurement = await _httpClient
            .GetList<object, DoorMeasurementItemDto>(nameof(LoadDoorMeasurementsBySaleOrder), new { saleOrderId });
        return measurement.List.Select(_measurementMapper.Map).ToArray();
    }

    public async Task<IList<Domain.Models.Measurements.DoorMeasurementItemModel>>
        LoadDoorMeasurements(IList<long> ids)
    {
        // Sends the id list wrapped in an IdsModel through PostList, then maps the results the
        // same way as the sale order lookup.
        var measurement = await _httpClient
            .PostList<IdsModel, DoorMeasurementItemDto>(nameof(LoadDoorMeasurements),
                new() { Ids = ids });
        return measurement.List.Select(_measurementMapper.Map).ToArray();
    }
    
    public async Task<ConfigurationMasterModel> InitConfigurationMasterAsync(InitBaseItemConfigurationModel
        initModel)
    {
        // The action name is written out because nameof would give InitConfigurationMasterAsync,
        // with the Async suffix.
        var dto = await _httpClient
            .Post<InitBaseItemConfigurationModel, ConfigurationMasterDto>("InitConfigurationMaster", initModel);
        return _configurationMasterMapper.Map(dto);
    }

    public async Task<IList<SaveDoorMeasurementItemResult>>
        SaveDoorMeasurements(long saleOrderId, IList<Domain.Models.Measurements.DoorMeasurementItemModel> models, bool isPartialSave)
    {
        // Models are mapped to DTOs before sending, and isPartialSave is passed through unchanged;
        // the per-item save results come back unmapped.
        var dtos = models.Select(_measurementMapper.Map).ToArray();
        var result = await _httpClient
            .PostList<SaveDoorMeasurementModel, SaveDoorMeasurementItemResult>(nameof(SaveDoorMeasurements),
                new() { SaleOrderId = saleOrderId, Measurements = dtos, IsPartialSave = isPartialSave});
        return result.List.ToList();
    }

    /// <summary>
    /// The id may be null and is sent as is in the anonymous parameter object.
    /// </summary>
    public async Task<IList<NameDto>> GetConfigurationsBySet(long? id)
    {
        var response = await _httpClient
            .GetList<object, NameDto>(nameof(GetConfigurationsBySet), new { id });

        return response.List.ToList();
    }

    /// <summary>
    /// This overload maps every selected and to-check DimensionValueModel through
    /// ConfigurationMasterMapper before posting, but leaves the returned DTOs unmapped.
    /// </summary>
    public async Task<IList<DimensionValueDto>> CheckAvailableMeasurements(long itemSetId,
        IList<DimensionValueModel> selectedDimensionValues,
        IList<DimensionValueModel> dimensionValuesToCheck, bool shouldIncludeAllSelectedValues)
    {
        var response = await _httpClient
            .PostList<CheckAvailableMeasurementModel, DimensionValueDto>(nameof(CheckAvailableMeasurements),
                new()
                {
                    ItemSetId = itemSetId,
                    SelectedDimensionValues = selectedDimensionValues.Select(x => _configurationMasterMapper.Map(x))
                        .ToArray(),
                    DimensionValuesToCheck = dimensionValuesToCheck.Select(x => _configurationMasterMapper.Map(x))
                        .ToArray(),
                    ShouldIncludeAllSelectedValues = shouldIncludeAllSelectedValues
                });

        return response.List.ToList();
    }
    
    /// <summary>
    /// This overload is for callers already holding DTOs: both lists are copied into arrays without
    /// mapping. nameof resolves to the same action name as the model overload.
    /// </summary>
    public async Task<IList<DimensionValueDto>> CheckAvailableMeasurements(long itemSetId,
        IList<DimensionValueDto> selectedDimensionValues,
        IList<DimensionValueDto> dimensionValuesToCheck, bool shouldIncludeAllSelectedValues)
    {
        var response = await _httpClient
            .PostList<CheckAvailableMeasurementModel, DimensionValueDto>(nameof(CheckAvailableMeasurements),
                new()
                {
                    ItemSetId = itemSetId,
                    SelectedDimensionValues = selectedDimensionValues.ToArray(),
                    DimensionValuesToCheck = dimensionValuesToCheck.ToArray(), 
                    ShouldIncludeAllSelectedValues = shouldIncludeAllSelectedValues
                });

        return response.List.ToList();
    }
}
