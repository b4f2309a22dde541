using System;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

/// <summary>
/// One editable lot row, holding quantity, lot number, expiry and a per-row error text.
/// </summary>
public class EditLotRowViewModel : NotificationObject
{
    private decimal? _qty;

    private string _lotNumber;

    private DateTime? _expirationDate;

    private string _error;

    public decimal? Qty => _qty;

    public string LotNumber => _lotNumber;

    public DateTime? ExpirationDate => _expirationDate;

    public string Error => _error;
}
