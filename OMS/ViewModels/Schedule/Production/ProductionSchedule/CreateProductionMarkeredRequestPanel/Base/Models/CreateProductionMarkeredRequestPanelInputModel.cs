/*
 * Carries the input for the create production markered request panel: the item identifier, the
 * dimension group, marker wizard result items, the chosen item set id and the tab to open first.
 */
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Schedule.Common.Models.Enums;

namespace OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base.Models;

public class CreateProductionMarkeredRequestPanelInputModel
{
    public Guid? ItemUniqueIdentifier { get; set; }

    public DimensionGroupModel? DimensionGroup { get; set; }

    public IList<ItemMarkerWizardResultItemModel>? Items { get; set; }

    public long? SelectedItemSetId { get; set; }

    /// <summary>
    /// A non-nullable enum, so it holds the enum's zero value when left unset.
    /// </summary>
    public CreateProductionMarkeredRequestTabs DefaultTab { get; set; }
}
