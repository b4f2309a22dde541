/*
 * Checks, when the device settings screen is initialised, whether each printer chosen in the view
 * model's Model still appears in the matching list of printers the view model offers, and stores
 * one IsValid flag per printer on the view model itself. The printer checks run synchronously on
 * entry, so the view model's printer lists must already be filled when Init is called. It then
 * awaits the two importing settings from PrinterSettingManager and the company settings, and
 * combines their port names into a single port flag, which lives on Model rather than on the view
 * model. IsModified is cleared just before the constant true result.
 */
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Managers;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings.Device;

/// <summary>
/// Marks every configured printer and the cash-drawer port as valid or invalid against the printers
/// currently offered, then clears the modified flag.
/// </summary>
public class DeviceSettingsInitManager : BaseViewModelManager<DeviceSettingsViewModel>
{
    /// <summary>
    /// Used only for its two importing settings, whose selected cash-drawer port names can make the
    /// company port count as valid.
    /// </summary>
    private readonly PrinterSettingManager _manager;

    /// <summary>
    /// Supplies the company settings; the cash-drawer port it holds is the only reference the port
    /// check compares against.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// Both dependencies are stored as given with no null check, so a missing one only shows up
    /// when Init reaches its awaits.
    /// </summary>
    public DeviceSettingsInitManager(PrinterSettingManager manager,
        CompanySettingsProvider companySettingsProvider)
    {
        _manager = manager;
        _companySettingsProvider = companySettingsProvider;
    }

    /// <summary>
    /// A printer is valid only when a name is set and it appears in that printer's own list of
    /// available choices; an unset name or one that has disappeared is invalid. Always returns
    /// true.
    /// </summary>
    public async Task<bool> Init(DeviceSettingsViewModel viewModel)
    {
        // The comparison uses ==, so a name that differs only in letter case or spacing from an
        // available printer counts as invalid.
        viewModel.IsValidSaleOrderPdfPrinter = !viewModel.Model.SaleOrderPdfPrinter.IsNull()
                                               && viewModel.SaleOrderPdfPrinters.Any(x =>
                                                   x == viewModel.Model.SaleOrderPdfPrinter);

        // Every check below repeats the first one and searches only the setting's own list, never
        // another printer's list, so the same name can be valid for one document type and invalid
        // for another.
        viewModel.IsValidPackingSlipPdfPrinter = !viewModel.Model.PackingSlipPdfPrinter.IsNull()
                                                 && viewModel.PackingSlipPdfPrinters.Any(x =>
                                                     x == viewModel.Model.PackingSlipPdfPrinter);

        // The list searched here is PickOrderSlipPdfPrinters, whose name does not follow the
        // setting's name as the others do; a new check must pair each setting with its own list by
        // hand.
        viewModel.IsValidPickOrderPdfPrinter = !viewModel.Model.PickOrderPdfPrinter.IsNull()
                                               && viewModel.PickOrderSlipPdfPrinters.Any(x
                                                   => x == viewModel.Model.PickOrderPdfPrinter);

        // For example, InvoicePdfPrinter set to PrinterA with InvoicePdfPrinters holding PrinterA
        // and PrinterB gives true, while an empty InvoicePdfPrinters gives false even though a
        // name is set, because Any returns false on no items.
        viewModel.IsValidInvoicePdfPrinter = !viewModel.Model.InvoicePdfPrinter.IsNull()
                                             && viewModel.InvoicePdfPrinters.Any(x =>
                                                 x == viewModel.Model.InvoicePdfPrinter);

        viewModel.IsValidCustomerCreditPdfPrinter = !viewModel.Model.CustomerCreditPdfPrinter.IsNull()
                                                    && viewModel.CustomerCreditPdfPrinters.Any(x
                                                        => x == viewModel.Model.CustomerCreditPdfPrinter);

        viewModel.IsValidTransferOrderPdfPrinter = !viewModel.Model.TransferOrderPdfPrinter.IsNull()
                                                   && viewModel.TransferOrderPdfPrinters.Any(x =>
                                                       x == viewModel.Model.TransferOrderPdfPrinter);

        viewModel.IsValidPurchaseOrderPdfPrinter = !viewModel.Model.PurchaseOrderPdfPrinter.IsNull()
                                                   && viewModel.PurchaseOrderPdfPrinters.Any(x =>
                                                       x == viewModel.Model.PurchaseOrderPdfPrinter);

        viewModel.IsValidItemReceiptPdfPrinter = !viewModel.Model.ItemReceiptPdfPrinter.IsNull()
                                                 && viewModel.ItemReceiptPdfPrinters.Any(x =>
                                                     x == viewModel.Model.ItemReceiptPdfPrinter);

        viewModel.IsValidShipmentLoadTrackingPdfPrinter = !viewModel.Model.ShipmentLoadTrackingPdfPrinter.IsNull()
                                                          && viewModel.ShipmentLoadTrackingPdfPrinters.Any(x =>
                                                              x == viewModel.Model.ShipmentLoadTrackingPdfPrinter);

        viewModel.IsValidBillPdfPrinter = !viewModel.Model.BillPdfPrinter.IsNull()
                                          && viewModel.BillPdfPrinters.Any(x =>
                                              x == viewModel.Model.BillPdfPrinter);

        viewModel.IsValidPhysicalInventoryCountPdfPrinter = !viewModel.Model.PhysicalInventoryCountPdfPrinter.IsNull()
                                                            && viewModel.PhysicalInventoryCountPdfPrinters.Any(x
                                                                => x == viewModel.Model.PhysicalInventoryCountPdfPrinter);

        // Split across lines only for width; the rule is the same as in every other check.
        viewModel.IsValidShippingScheduleGroupedByZonePdfPrinter = !viewModel.Model
                                                                       .ShippingScheduleGroupedByZonePdfPrinter.IsNull()
                                                                   && viewModel.ShippingScheduleGroupedByZonePdfPrinters
                                                                       .Any(x => x == viewModel.Model
                                                                               .ShippingScheduleGroupedByZonePdfPrinter);

        viewModel.IsValidItemBarCodeLabelPrinter = !viewModel.Model.ItemBarCodeLabelPrinter.IsNull()
                                                   && viewModel.ItemBarCodeLabelPrinters.Any(x =>
                                                       x == viewModel.Model.ItemBarCodeLabelPrinter);

        viewModel.IsValidItemDiscountLabelPrinter = !viewModel.Model.ItemDiscountLabelPrinter.IsNull()
                                                    && viewModel.ItemDiscountLabelPrinters.Any(x =>
                                                        x == viewModel.Model.ItemDiscountLabelPrinter);

        viewModel.IsValidItemTinyLabelPrinter = !viewModel.Model.ItemTinyLabelPrinter.IsNull()
                                                && viewModel.ItemTinyLabelPrinters.Any(x =>
                                                    x == viewModel.Model.ItemTinyLabelPrinter);

        viewModel.IsValidCaseLabelPrinter = !viewModel.Model.CaseLabelPrinter.IsNull()
                                            && viewModel.CaseLabelPrinters.Any(x =>
                                                x == viewModel.Model.CaseLabelPrinter);

        viewModel.IsValidGroupedCaseLabelPrinter = !viewModel.Model.GroupedCaseLabelPrinter.IsNull()
                                                   && viewModel.GroupedCaseLabelPrinters.Any(x =>
                                                       x == viewModel.Model.GroupedCaseLabelPrinter);

        viewModel.IsValidItemReceiptCaseLabelPrinter = !viewModel.Model.ItemReceiptCaseLabelPrinter.IsNull()
                                                       && viewModel.ItemReceiptCaseLabelPrinters.Any(x =>
                                                           x == viewModel.Model.ItemReceiptCaseLabelPrinter);

        viewModel.IsValidGenericLabelPrinter = !viewModel.Model.GenericLabelPrinter.IsNull()
                                               && viewModel.GenericLabelPrinters.Any(x =>
                                                   x == viewModel.Model.GenericLabelPrinter);

        viewModel.IsValidLtlLabelPrinter = !viewModel.Model.LtlLabelPrinter.IsNull()
                                           && viewModel.LtlLabelPrinters.Any(x =>
                                               x == viewModel.Model.LtlLabelPrinter);

        viewModel.IsValidCartonLabelPrinter = !viewModel.Model.CartonLabelPrinter.IsNull()
                                              && viewModel.CartonLabelPrinters.Any(x =>
                                                  x == viewModel.Model.CartonLabelPrinter);

        viewModel.IsValidPalletLabelPrinter = !viewModel.Model.PalletLabelPrinter.IsNull()
                                              && viewModel.PalletLabelPrinters.Any(x =>
                                                  x == viewModel.Model.PalletLabelPrinter);

        viewModel.IsValidPalletBarcodeLabelPrinter = !viewModel.Model.PalletBarcodeLabelPrinter.IsNull()
                                                     && viewModel.PalletBarcodeLabelPrinters.Any(x =>
                                                         x == viewModel.Model.PalletBarcodeLabelPrinter);

        viewModel.IsValidBinsAndAisleLabelPrinter = !viewModel.Model.BinsAndAisleLabelPrinter.IsNull()
                                                    && viewModel.BinsAndAisleLabelPrinters.Any(x =>
                                                        x == viewModel.Model.BinsAndAisleLabelPrinter);

        // Nothing here checks that two settings name different printers, so one printer may be
        // valid for several roles at once.
        viewModel.IsValidPaymentReceiptPrinter = !viewModel.Model.PaymentReceiptPrinter.IsNull()
                                                 && viewModel.PaymentReceiptPrinters.Any(x =>
                                                     x == viewModel.Model.PaymentReceiptPrinter);

        viewModel.IsValidPayOutPrinter = !viewModel.Model.PayOutPrinter.IsNull()
                                         && viewModel.PayOutPrinters.Any(x =>
                                             x == viewModel.Model.PayOutPrinter);

        // This flag covers only the cash-drawer printer name; the cash-drawer port is judged
        // separately below against the company settings, so one can be valid while the other is
        // not.
        viewModel.IsValidCashDrawerPrinter = !viewModel.Model.CashDrawerPrinter.IsNull()
                                             && viewModel.CashDrawerPrinters.Any(x =>
                                                 x == viewModel.Model.CashDrawerPrinter);

        // This is the last printer check. All of them finish before the first await, so they use
        // the lists as they stand when Init is called, and a list filled later does not update
        // these flags until Init runs again.
        viewModel.IsValidBoxLabelPrinter = !viewModel.Model.BoxLabelPrinter.IsNull()
                                           && viewModel.BoxLabelPrinters.Any(x =>
                                               x == viewModel.Model.BoxLabelPrinter);

        // The two importing settings are fetched one after the other before the company settings;
        // either may be null, and the port check below allows for that.
        var importingLabel = await _manager.ImportingLabel();

        // Awaited only after the first call completes. If either call or the company settings
        // fetch throws, the printer flags set above stay in place while the port flag and
        // IsModified are left unchanged.
        var importingScordex = await _manager.ImportingScordex();

        // The result is dereferenced without a null check below, so a null company settings object
        // throws there.
        var settings = await _companySettingsProvider.GetCompanySettings();

        // The port is valid when the company has a cash-drawer port and its name matches the port
        // selected here or in either importing setting. For example, company port COM3 with this
        // screen on COM1 but one importing setting on COM3 still counts as valid. With no company
        // port it is always invalid.
        viewModel.Model.IsValidPrinterPort = settings.CashDrawerPort is not null
                                             && (settings.CashDrawerPort.Name == viewModel.Model.SelectedCashDrawerPortName ||
                                                 settings.CashDrawerPort.Name == importingScordex?.SelectedCashDrawerPortName ||
                                                 settings.CashDrawerPort.Name == importingLabel?.SelectedCashDrawerPortName);

        // Reset last, because the validity assignments above may themselves mark the view model
        // modified, and loading should not count as a user edit.
        viewModel.IsModified = false;
        // The result is always true whatever the checks found, so callers must read the IsValid
        // flags rather than this value to learn whether a printer or the port is misconfigured.
        return true;
    }
}
