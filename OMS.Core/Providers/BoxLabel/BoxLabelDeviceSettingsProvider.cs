/*
 * Exposes the saved box label printer name and label size read from PrinterSettingManager.
 */
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Utils.Settings;

namespace OMS.Core.Providers.BoxLabel;

/// <summary>
/// Reads the saved Box Label printer settings.
/// </summary>
public class BoxLabelDeviceSettingsProvider : IBoxLabelDeviceSettingsProvider
{
    private readonly PrinterSettingManager _printerSettingManager;

    public BoxLabelDeviceSettingsProvider(PrinterSettingManager printerSettingManager)
    {
        _printerSettingManager = printerSettingManager;
    }

    /// <summary>
    /// Both properties read the current settings on each access and give null when no settings are
    /// loaded.
    /// </summary>
    public string Printer => _printerSettingManager.Settings?.BoxLabelPrinter;

    public BoxLabelSize? Size => _printerSettingManager.Settings?.BoxLabelSize;
}
