
namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// A save-and-process request that carries the picked lines of a quick save and the company rules
/// the server checks them against, beside the order itself.
/// </summary>
public class SaveAndProcessPickOrderParameters : Params.SavePickOrderParam
{
    public bool SkipAllocatedQuantityValidationOnPickOrder { get; set; }

    public bool AllowBackOrdering { get; set; }

    public bool PrintWeightInformation { get; set; }

    public OrderValidationRulesViewModel OrderValidationRules { get; set; }

    public AllowCaseConfirmation CaseConfirmationMode { get; set; }

    public IList<PickOrderUpdateItemDto> PickOrderUpdateItems { get; set; } = new List<PickOrderUpdateItemDto>();
}
