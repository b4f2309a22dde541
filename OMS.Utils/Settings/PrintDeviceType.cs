namespace OMS.Utils.Settings;

/// <summary>
/// The kind of printer a print job goes to.
/// </summary>
public enum PrintDeviceType
{
    /// <summary>
    /// The label printer of the pallet address labels.
    /// </summary>
    Label = 0,
}

/// <summary>
/// The printer set up for one kind of print job, and the label size it prints (the name of the
/// size value; null when none is set).
/// </summary>
public class DevicePrinterSettings
{
    public string PrinterName { get; set; }

    public string LabelSize { get; set; }

    /// <summary>
    /// How many transfer-order carton labels are printed; null when none is set.
    /// </summary>
    public int? TransferOrderCartonLabelPrintQty { get; set; }

    /// <summary>
    /// The paper tray of the printer; null for its default.
    /// </summary>
    public string TrayName { get; set; }
}
