using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.PickOrder.Edit;

/// <summary>
/// A line of a pick order as a quick save sends it: the values are kept as the text the screen
/// shows, in the current culture, and read back when the request is built.
/// </summary>
public class PickOrderItemChange
{
    public string ItemId { get; set; }

    public string InventoryLocationId { get; set; }

    public string PickUomId { get; set; }

    public string PickUomQuantity { get; set; }

    public string BaseQuantity { get; set; }

    public string ScannedBarCode { get; set; }

    public string ExpireDate { get; set; }

    public string DamagedQuantity { get; set; }

    public bool Expire { get; set; }

    public bool LockExpire { get; set; }

    public bool Damages { get; set; }

    public bool LockDamages { get; set; }

    public bool OnStockAdjustment { get; set; }

    public bool CatchWeight { get; set; }

    public bool Picked { get; set; }
}

/// <summary>
/// Counts the values a save is about to send.
/// </summary>
public static class ItemValueHelper
{
    /// <summary>
    /// Reports how many values there are to the progress callback, then gives that count.
    /// </summary>
    public static int GetUpdatedValues<T>(IList<T> values, Action<int> reportTotal)
    {
        var total = values?.Count ?? 0;
        reportTotal?.Invoke(total);
        return total;
    }
}

public partial class PickOrderEditViewModel
{
    private IAlertHelper Alert => DependencyLocatorBase.Resolve<IAlertHelper>();

    /// <summary>
    /// Whether a quick save reloads the order once the server has it.
    /// </summary>
    protected bool ReloadData { get; set; } = true;

    /// <summary>
    /// The lines a quick save sends: real lines with an item, a location and a unit whose picked
    /// quantity or location changed since they were loaded.
    /// </summary>
    private IList<PickOrderItemChange> GetItemChanges()
    {
        var culture = CultureInfo.CurrentCulture;

        return Items
            .Where(x => !x.IsEmptyItem && !x.IsHeader
                        && x.ItemId.HasValue && x.InventoryLocationId.HasValue && x.SelectedUnitOfMeasure?.Id != null
                        && (x.PickedQty != x.OriginalPickedQty || x.InventoryLocationIsChanged))
            .Select(x => new PickOrderItemChange
            {
                ItemId = x.ItemId!.Value.ToString(culture),
                InventoryLocationId = x.InventoryLocationId!.Value.ToString(culture),
                PickUomId = x.SelectedUnitOfMeasure.Id!.Value.ToString(culture),
                PickUomQuantity = (x.PickedQty ?? 0).ToString(culture),
                BaseQuantity = ((x.PickedQty ?? 0) * (x.SelectedUnitOfMeasure.Coef ?? 1)).ToString(culture),
                ScannedBarCode = x.Model.ConfirmedBarcode,
                Expire = x.ExpirationDate.HasValue,
                ExpireDate = x.ExpirationDate?.ToString(culture.DateTimeFormat),
                DamagedQuantity = 0m.ToString(culture),
                Picked = x.Model.FinishedPicking
            })
            .ToList();
    }
}
