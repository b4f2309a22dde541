namespace OMS.ViewModels.Item.List;

/// <summary>
/// The titles of the item panels a list opens in a dialog.
/// </summary>
public static class TabControlDetailedItemPanelTitlesConst
{
    public const string PreviewItemDetailedPanel = "Preview Item";
}

/// <summary>
/// The item panels a list opens in a dialog.
/// </summary>
public enum ItemDetailedPanel
{
    AssignBrandCategoriesToOrderItems = 1,
}

/// <summary>
/// How a panel opened from a list is placed: relative to the window it is opened from.
/// </summary>
public class WindowManagingModel
{
    public object Source { get; set; }
}

/// <summary>
/// What a list hands to a panel it opens in a dialog: the panel, its header, the barcode to scan
/// first, its placement and the state of the list's selection.
/// </summary>
public class ListPanelPayload
{
    public ItemDetailedPanel DetailedPanel { get; set; }

    public string HeaderText { get; set; }

    public string BarcodeForScanning { get; set; }

    public WindowManagingModel WindowManaging { get; set; }

    public bool SelectedOrdersHasNoItems { get; set; }

    public bool SelectedOrdersFromMultipleCustomers { get; set; }
}
