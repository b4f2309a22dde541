/*
 * Pairs a dialog input of option rows and currently selected ids with a result of selected ids;
 * each list starts empty rather than null.
 */
using OMS.Models.Shared.Crm.Inventory;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class IncludeIncomingPosInput
{
    public IList<IncomingPoOptionDto> Options { get; set; } = new List<IncomingPoOptionDto>();
    public IList<long> CurrentlySelected { get; set; } = new List<long>();
}

public class IncludeIncomingPosResult
{
    public IList<long> SelectedPoIds { get; set; } = new List<long>();
}
