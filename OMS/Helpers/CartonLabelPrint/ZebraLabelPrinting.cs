using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using OMS.Core.Providers;
using OMS.Domain.Models.PickOrder;
using OMS.Utils.Settings;
using OMS.ViewModels.CashRegister;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;

namespace OMS.Helpers.CartonLabelPrint;

/// <summary>
/// Reads the text files that the Zebra label printing takes its ZPL headers from.
/// </summary>
public static class LoadFilesService
{
    /// <summary>
    /// The text of the file; null when it does not exist, unless throwWhenMissing asks for a
    /// FileNotFoundException instead.
    /// </summary>
    public static async Task<string> LoadCommonFromFile(bool throwWhenMissing, string path)
    {
        if (!File.Exists(path))
        {
            if (throwWhenMissing)
            {
                throw new FileNotFoundException("The label template file was not found.", path);
            }

            return null;
        }

        return await File.ReadAllTextAsync(path);
    }
}

/// <summary>
/// What a Zebra label print goes to: the printer named here, or, when none is named, the SO/PO
/// address label printer of the printer settings.
/// </summary>
public class LabelPrintContext
{
    public string PrinterName { get; set; }

    public string ResolvePrinterName()
    {
        return !string.IsNullOrEmpty(PrinterName)
            ? PrinterName
            : DependencyLocatorBase.Resolve<PrinterSettingManager>().Settings.SoPoAddressLabelPrinter;
    }
}

/// <summary>
/// Builds the ZPL text of the pick order address labels.
/// </summary>
internal static class ZplLabelBuilder
{
    public static string Build(string header, IEnumerable<string> lines)
    {
        var zpl = new StringBuilder();
        zpl.AppendLine(string.IsNullOrEmpty(header) ? "^XA" : header.TrimEnd());
        // UTF-8 field data, so names in any script print as typed.
        zpl.AppendLine("^CI28");

        var y = 40;
        foreach (var line in lines.Where(x => !string.IsNullOrWhiteSpace(x)))
        {
            zpl.AppendLine($"^FO40,{y}^A0N,32,32^FD{line.Replace("^", string.Empty).Replace("~", string.Empty)}^FS");
            y += 45;
        }

        zpl.AppendLine("^XZ");
        return zpl.ToString();
    }

    public static IEnumerable<string> AddressLines(PickOrderModel model)
    {
        yield return model.Warehouse?.Name;
        yield return model.Number;
        yield return model.ShippingName;
        yield return model.ShippingAddress;
        yield return model.ShippingAddress2;
        yield return string.Join(", ", new[] { model.ShippingCity, model.ShippingState }.Where(x => !string.IsNullOrWhiteSpace(x)));
    }
}

/// <summary>
/// The texts and the Asia layout of the pick order address labels.
/// </summary>
public static class LabelPrintingHelper
{
    /// <summary>
    /// The question asked before the address label prints.
    /// </summary>
    public static string GetPrintDescription(bool containsChinese)
    {
        return containsChinese
            ? "The address holds Chinese characters, so the label prints in the Asia layout. Print the address label?"
            : "Print the address label?";
    }

    /// <summary>
    /// Prints the address label in the Asia layout: the warehouse's Asia header template, the caption
    /// made of the given parts, then the warehouse, order and ship-to lines. Null when there is no
    /// header template to print with; otherwise whether the printer took the label.
    /// </summary>
    public static bool? PrintAsiaLabel(string[] captionParts, PickOrderModel model, string header)
    {
        if (string.IsNullOrEmpty(header))
        {
            return null;
        }

        var lines = new[] { string.Concat(captionParts ?? Array.Empty<string>()) }.Concat(ZplLabelBuilder.AddressLines(model));
        var zpl = ZplLabelBuilder.Build(header, lines);

        return RawPrinterHelper.SendStringToPrinter(new LabelPrintContext().ResolvePrinterName(), zpl);
    }
}

/// <summary>
/// Prints order labels as ZPL on a Zebra printer.
/// </summary>
public class Printer
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly LabelPrintContext _context;

    public Printer(CompanySettingsProvider companySettingsProvider, LabelPrintContext context)
    {
        _companySettingsProvider = companySettingsProvider;
        _context = context ?? new LabelPrintContext();
    }

    /// <summary>
    /// Prints the pick order's address label: the company name, then the warehouse, order and ship-to
    /// lines and the number of lines of the order; true when the printer took it.
    /// </summary>
    public async Task<bool> PrintPickOrderZpl<TModel, TItem>(TModel model)
        where TModel : PickOrderModel
        where TItem : PickOrderItemModel
    {
        var settings = await _companySettingsProvider.Get();
        var itemCount = model.Items?.OfType<TItem>().Count() ?? 0;

        var lines = new[] { settings?.CompanyName }
            .Concat(ZplLabelBuilder.AddressLines(model))
            .Concat(new[] { $"Lines: {itemCount}" });

        return RawPrinterHelper.SendStringToPrinter(_context.ResolvePrinterName(), ZplLabelBuilder.Build(null, lines));
    }
}

/// <summary>
/// Tells the user how a Zebra label print went: in a message box, and, while SendResultMessage is on,
/// also as a notification.
/// </summary>
public class ZebraLabelPrintMessageBox
{
    private readonly ISendNotificationManager _sendNotificationManager;

    public ZebraLabelPrintMessageBox(ISendNotificationManager sendNotificationManager)
    {
        _sendNotificationManager = sendNotificationManager;
    }

    public bool SendResultMessage { get; set; } = true;

    public void ShowZebraLabelPrintingResults(bool? printed)
    {
        var message = printed == true ? "The label was sent to the printer." : "The label was not printed.";

        MessageBox.Show(message, "Label printing", MessageBoxButton.OK, printed == true ? MessageBoxImage.Information : MessageBoxImage.Warning);

        if (!SendResultMessage)
        {
            return;
        }

        if (printed == true)
        {
            _sendNotificationManager.Success(message);
        }
        else
        {
            _sendNotificationManager.Error(message);
        }
    }
}
