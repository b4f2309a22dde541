/*
 * Describes one configuration step: its display name, message, step type, required flag and order,
 * the dimension it sets with that dimension's values, the item sets still unresolved, optional ids
 * for the selected item set, general step and dictionary, and how the step is auto-resolved.
 */
using OMS.Models.Shared.Enums.SaleOrder.CreateRequirements;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Domain.Models.Item;

namespace OMS.Measurements.Models.ItemSelector;

public class ConfigurationMasterStepModel
{
    public string GeneralStepName { get; set; }

    public string GeneralStepMessage { get; set; }

    public ConfigurationMasterStepType StepType { get; set; }

    public bool Required { get; set; }

    public int GeneralStepOrder { get; set; }

    public DimensionModel Dimension { get; set; }

    public IList<DimensionValueModel> DimensionValues { get; set; }

    public IList<ItemSetShortModel> NotResolvedItemSets { get; set; }

    public long? SelectedItemSetId { get; set; }

    public long? GeneralStepId { get; set; }

    public AutoResolveDimensionBy AutoResolveStepBy { get; set; }

    public long? DictionaryId { get; set; }
}
