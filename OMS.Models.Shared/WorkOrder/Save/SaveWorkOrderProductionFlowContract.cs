/*
 * One production flow of a work order being saved. It inherits its name fields from NameDto and
 * adds a short name, position index, quantity, machine type and subtype, a label printing flag,
 * case and pallet packing, a note and a scheduled date.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;

namespace OMS.Models.Shared.WorkOrder.Save;

public class SaveWorkOrderProductionFlowContract : NameDto
{
    public string ShortName { get; set; }
    public int? Index { get; set; }
    public decimal? Qty { get; set; }
    public DynamicDictionaryItemDto MachineType { get; set; }
    public DynamicDictionaryItemDto MachineSubType { get; set; }
    public bool AllowPrintCompleteLabel { get; set; }
    /// <summary>
    /// UnitsPerCase is a decimal while CasePerPallet is an int, so only the units in a case can be
    /// fractional.
    /// </summary>
    public decimal? UnitsPerCase { get; set; }
    public int? CasePerPallet { get; set; }
    public string Note { get; set; }
    public DateTime? ScheduledDate { get; set; }
}
