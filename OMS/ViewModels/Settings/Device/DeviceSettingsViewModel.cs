/*
 * Edits the printer and payment-terminal settings kept on this computer: it loads the model from
 * the printer setting manager, offers the Windows printers and label-size choices for binding, and
 * writes the model back through that manager. Initialization runs in a fixed order: printers and
 * model, then the COM and IP terminal collections, label sizes, the init manager, and last the
 * payment provider, which is why the terminal views are refreshed at the end. Terminals sit in two
 * observable collections behind views filtered to the current provider. Saving registers the print
 * station with the hub, then folds both terminal collections back into the model.
 */
using System.ComponentModel;
using System.IO.Ports;
using System.Windows;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Core.Providers;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Enums.LabelType;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Settings;
using OMS.Remote.Hubs.Interfaces;
using OMS.Remote.Services;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using Enum = System.Enum;

namespace OMS.ViewModels.Settings.Device
{
    /// <summary>
    /// Edit view model over the printer settings model; Model is replaced during InitializeInternal
    /// with the manager's stored settings, so most members below read from whatever that call
    /// loaded.
    /// </summary>
    public class DeviceSettingsViewModel : EditViewModel<OMS.Utils.Settings.PrinterSettingsModel>
    {
        /// <summary>
        /// Source of the Windows printer names and of the stored settings, and the target that
        /// SaveModelAsync writes to.
        /// </summary>
        private readonly OMS.Utils.Settings.PrinterSettingManager _manager;
        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
        private readonly OMS.Utils.ISettingsService _settingsService;
        private readonly OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Run on every initialization and data refresh with this view model as argument; the
        /// IsValid printer flags are set through it.
        /// </summary>
        private readonly DeviceSettingsInitManager _deviceSettingsInitManger;
        /// <summary>
        /// Asked once during initialization for the default access setting, whose provider type
        /// becomes ProviderType.
        /// </summary>
        private readonly OMS.Remote.Services.MerchantSettingsService _merchantSettingsService;
        /// <summary>
        /// Told about the print station on save when the model carries both a label and an id.
        /// </summary>
        private readonly IPrintStationHub _printStationHub;

        /// <summary>
        /// Backing collections holding every terminal of one connection type, whatever the view
        /// filter currently hides; saving and validation read these, not the filtered views.
        /// </summary>
        private OMS.Utils.ObservableRangeCollection<TerminalSettingViewModel> _settingsViewIp;
        private OMS.Utils.ObservableRangeCollection<TerminalSettingViewModel> _settingsViewCom;
        private OMS.Models.Shared.Settings.CompanySettingsDto _companySettings;
        /// <summary>
        /// Exposed read-only through PrintItemBarcodeLabelWithPriceByDefault; only the field backs
        /// it, not Model.
        /// </summary>
        private bool _printItemBarcodeLabelWithPriceByDefault;
        private bool _supportPos;
        /// <summary>
        /// Label-size choices built in InitializeInternal; each list starts with a default pair so
        /// a picker can show an empty choice.
        /// </summary>
        private List<KeyValuePair<ItemLabelSize?, string>> _itemBarCodeLabelSize;
        private List<KeyValuePair<ItemLabelSize?, string>> _caseBarcodeLabelSizes;
        /// <summary>
        /// All provider values except None and Link, filled during initialization.
        /// </summary>
        private IList<PaymentProviderType> _providerTypes;
        /// <summary>
        /// Current payment provider; it decides which terminals the views show and whether
        /// terminals can be added.
        /// </summary>
        private PaymentProviderType _providerType;
        /// <summary>
        /// Backing fields for the IsValid properties below, one per printer role.
        /// </summary>
        private bool _isValidBillPdfPrinter;
        private bool _isValidBinsAndAisleLabelPrinter;
        private bool _isValidBoxLabelPrinter;
        private bool _isValidCartonLabelPrinter;
        private bool _isValidCaseLabelPrinter;
        private bool _isValidCashDrawerPrinter;
        private bool _isValidCustomerCreditPdfPrinter;
        private bool _isValidGenericLabelPrinter;
        private bool _isValidGroupedCaseLabelPrinter;
        private bool _isValidInvoicePdfPrinter;
        private bool _isValidItemBarCodeLabelPrinter;
        private bool _isValidItemDiscountLabelPrinter;
        private bool _isValidItemReceiptCaseLabelPrinter;
        private bool _isValidItemReceiptPdfPrinter;
        private bool _isValidItemTinyLabelPrinter;
        private bool _isValidLtlLabelPrinter;
        private bool _isValidPackingSlipPdfPrinter;
        private bool _isValidPalletBarcodeLabelPrinter;
        private bool _isValidPalletLabelPrinter;
        private bool _isValidPayOutPrinter;
        private bool _isValidPaymentReceiptPrinter;
        private bool _isValidPhysicalInventoryCountPdfPrinter;
        private bool _isValidPickOrderPdfPrinter;
        private bool _isValidPurchaseOrderPdfPrinter;
        private bool _isValidSaleOrderPdfPrinter;
        private bool _isValidShipmentLoadTrackingPdfPrinter;
        private bool _isValidShippingScheduleGroupedByZonePdfPrinter;
        private bool _isValidTransferOrderPdfPrinter;

        public DeviceSettingsViewModel(IValidationManager validationManager, ViewParams viewParams, OMS.Utils.Settings.PrinterSettingManager manager,
            OMS.Utils.Helpers.Messenger.Messenger messenger, NavigationManager navigationManager, OMS.Navigation.NavigationExplorer navigationExplorer,
            OMS.Utils.ISettingsService settingsService, OMS.Core.Providers.CompanySettingsProvider companySettingsProvider, DeviceSettingsInitManager deviceSettingsInitManger,
            OMS.Remote.Services.MerchantSettingsService merchantSettingsService, OMS.Remote.Hubs.Interfaces.IPrintStationHub printStationHub) : base(validationManager, viewParams, navigationManager,
            messenger)
        {
            // The dependencies are only stored here; nothing is loaded until InitializeInternal
            // runs.
            _manager = manager;
            _navigationExplorer = navigationExplorer;
            _settingsService = settingsService;
            _companySettingsProvider = companySettingsProvider;
            _deviceSettingsInitManger = deviceSettingsInitManger;
            _merchantSettingsService = merchantSettingsService;
            _printStationHub = printStationHub;
            // Both collections exist from construction on, so adding, deleting and validating
            // terminals work even if there were no stored terminals.
            _settingsViewCom = new OMS.Utils.ObservableRangeCollection<TerminalSettingViewModel>();
            _settingsViewIp = new OMS.Utils.ObservableRangeCollection<TerminalSettingViewModel>();
        }

        /// <summary>
        /// Both add commands are enabled only when CanAddTerminal allows it, so adding terminals
        /// depends on the provider loaded from merchant settings.
        /// </summary>
        public DelegateCommand AddComTerminalCommand => GetCommand(() => AddComTerminalCommand,
           AddComTerminal, CanAddTerminal);
        public DelegateCommand AddIpTerminalCommand => GetCommand(() => AddIpTerminalCommand,
            AddIpTerminal, CanAddTerminal);

        /// <summary>
        /// Toggles the print station id: a click clears an existing id, a click on an empty one
        /// makes a new one.
        /// </summary>
        public DelegateCommand GeneratePrintStationIdCommand => GetCommand(() => GeneratePrintStationIdCommand, GeneratePrintStationId);

        /// <summary>
        /// Filled from the manager's Windows printer list in InitializeInternal; every printer list
        /// property below returns this same list instance.
        /// </summary>
        public List<string> PrintersList { get; set; }

        /// <summary>
        /// The printer pickers all offer the Windows printers (PrintersList, loaded on initialization).
        /// </summary>
        public List<string> BillPdfPrinters => PrintersList;
        public List<string> BinsAndAisleLabelPrinters => PrintersList;
        public List<string> BoxLabelPrinters => PrintersList;
        public List<string> CartonLabelPrinters => PrintersList;
        public List<string> CaseLabelPrinters => PrintersList;
        public List<string> CashDrawerPrinters => PrintersList;
        public List<string> CustomerCreditPdfPrinters => PrintersList;
        public List<string> GenericLabelPrinters => PrintersList;
        public List<string> GroupedCaseLabelPrinters => PrintersList;
        public List<string> InvoicePdfPrinters => PrintersList;
        public List<string> ItemBarCodeLabelPrinters => PrintersList;
        public List<string> ItemDiscountLabelPrinters => PrintersList;
        public List<string> ItemReceiptCaseLabelPrinters => PrintersList;
        public List<string> ItemReceiptPdfPrinters => PrintersList;
        public List<string> ItemTinyLabelPrinters => PrintersList;
        public List<string> LtlLabelPrinters => PrintersList;
        public List<string> PackingSlipPdfPrinters => PrintersList;
        public List<string> PalletBarcodeLabelPrinters => PrintersList;
        public List<string> PalletLabelPrinters => PrintersList;
        public List<string> PayOutPrinters => PrintersList;
        public List<string> PaymentReceiptPrinters => PrintersList;
        public List<string> PhysicalInventoryCountPdfPrinters => PrintersList;
        public List<string> PickOrderSlipPdfPrinters => PrintersList;
        public List<string> PurchaseOrderPdfPrinters => PrintersList;
        public List<string> SaleOrderPdfPrinters => PrintersList;
        public List<string> ShipmentLoadTrackingPdfPrinters => PrintersList;
        public List<string> ShippingScheduleGroupedByZonePdfPrinters => PrintersList;
        public List<string> TransferOrderPdfPrinters => PrintersList;

        /// <summary>
        /// Whether each chosen printer is among the printers offered; set by the init manager.
        /// </summary>
        public bool IsValidBillPdfPrinter { get => _isValidBillPdfPrinter; set { _isValidBillPdfPrinter = value; RaisePropertyChanged(() => IsValidBillPdfPrinter); } }
        /// <summary>
        /// Each setter stores the flag and raises the change so bound warnings update at once.
        /// </summary>
        public bool IsValidBinsAndAisleLabelPrinter { get => _isValidBinsAndAisleLabelPrinter; set { _isValidBinsAndAisleLabelPrinter = value; RaisePropertyChanged(() => IsValidBinsAndAisleLabelPrinter); } }
        public bool IsValidBoxLabelPrinter { get => _isValidBoxLabelPrinter; set { _isValidBoxLabelPrinter = value; RaisePropertyChanged(() => IsValidBoxLabelPrinter); } }
        public bool IsValidCartonLabelPrinter { get => _isValidCartonLabelPrinter; set { _isValidCartonLabelPrinter = value; RaisePropertyChanged(() => IsValidCartonLabelPrinter); } }
        public bool IsValidCaseLabelPrinter { get => _isValidCaseLabelPrinter; set { _isValidCaseLabelPrinter = value; RaisePropertyChanged(() => IsValidCaseLabelPrinter); } }
        public bool IsValidCashDrawerPrinter { get => _isValidCashDrawerPrinter; set { _isValidCashDrawerPrinter = value; RaisePropertyChanged(() => IsValidCashDrawerPrinter); } }
        public bool IsValidCustomerCreditPdfPrinter { get => _isValidCustomerCreditPdfPrinter; set { _isValidCustomerCreditPdfPrinter = value; RaisePropertyChanged(() => IsValidCustomerCreditPdfPrinter); } }
        public bool IsValidGenericLabelPrinter { get => _isValidGenericLabelPrinter; set { _isValidGenericLabelPrinter = value; RaisePropertyChanged(() => IsValidGenericLabelPrinter); } }
        public bool IsValidGroupedCaseLabelPrinter { get => _isValidGroupedCaseLabelPrinter; set { _isValidGroupedCaseLabelPrinter = value; RaisePropertyChanged(() => IsValidGroupedCaseLabelPrinter); } }
        public bool IsValidInvoicePdfPrinter { get => _isValidInvoicePdfPrinter; set { _isValidInvoicePdfPrinter = value; RaisePropertyChanged(() => IsValidInvoicePdfPrinter); } }
        public bool IsValidItemBarCodeLabelPrinter { get => _isValidItemBarCodeLabelPrinter; set { _isValidItemBarCodeLabelPrinter = value; RaisePropertyChanged(() => IsValidItemBarCodeLabelPrinter); } }
        public bool IsValidItemDiscountLabelPrinter { get => _isValidItemDiscountLabelPrinter; set { _isValidItemDiscountLabelPrinter = value; RaisePropertyChanged(() => IsValidItemDiscountLabelPrinter); } }
        public bool IsValidItemReceiptCaseLabelPrinter { get => _isValidItemReceiptCaseLabelPrinter; set { _isValidItemReceiptCaseLabelPrinter = value; RaisePropertyChanged(() => IsValidItemReceiptCaseLabelPrinter); } }
        public bool IsValidItemReceiptPdfPrinter { get => _isValidItemReceiptPdfPrinter; set { _isValidItemReceiptPdfPrinter = value; RaisePropertyChanged(() => IsValidItemReceiptPdfPrinter); } }
        public bool IsValidItemTinyLabelPrinter { get => _isValidItemTinyLabelPrinter; set { _isValidItemTinyLabelPrinter = value; RaisePropertyChanged(() => IsValidItemTinyLabelPrinter); } }
        public bool IsValidLtlLabelPrinter { get => _isValidLtlLabelPrinter; set { _isValidLtlLabelPrinter = value; RaisePropertyChanged(() => IsValidLtlLabelPrinter); } }
        public bool IsValidPackingSlipPdfPrinter { get => _isValidPackingSlipPdfPrinter; set { _isValidPackingSlipPdfPrinter = value; RaisePropertyChanged(() => IsValidPackingSlipPdfPrinter); } }
        public bool IsValidPalletBarcodeLabelPrinter { get => _isValidPalletBarcodeLabelPrinter; set { _isValidPalletBarcodeLabelPrinter = value; RaisePropertyChanged(() => IsValidPalletBarcodeLabelPrinter); } }
        public bool IsValidPalletLabelPrinter { get => _isValidPalletLabelPrinter; set { _isValidPalletLabelPrinter = value; RaisePropertyChanged(() => IsValidPalletLabelPrinter); } }
        public bool IsValidPayOutPrinter { get => _isValidPayOutPrinter; set { _isValidPayOutPrinter = value; RaisePropertyChanged(() => IsValidPayOutPrinter); } }
        public bool IsValidPaymentReceiptPrinter { get => _isValidPaymentReceiptPrinter; set { _isValidPaymentReceiptPrinter = value; RaisePropertyChanged(() => IsValidPaymentReceiptPrinter); } }
        public bool IsValidPhysicalInventoryCountPdfPrinter { get => _isValidPhysicalInventoryCountPdfPrinter; set { _isValidPhysicalInventoryCountPdfPrinter = value; RaisePropertyChanged(() => IsValidPhysicalInventoryCountPdfPrinter); } }
        public bool IsValidPickOrderPdfPrinter { get => _isValidPickOrderPdfPrinter; set { _isValidPickOrderPdfPrinter = value; RaisePropertyChanged(() => IsValidPickOrderPdfPrinter); } }
        public bool IsValidPurchaseOrderPdfPrinter { get => _isValidPurchaseOrderPdfPrinter; set { _isValidPurchaseOrderPdfPrinter = value; RaisePropertyChanged(() => IsValidPurchaseOrderPdfPrinter); } }
        public bool IsValidSaleOrderPdfPrinter { get => _isValidSaleOrderPdfPrinter; set { _isValidSaleOrderPdfPrinter = value; RaisePropertyChanged(() => IsValidSaleOrderPdfPrinter); } }
        public bool IsValidShipmentLoadTrackingPdfPrinter { get => _isValidShipmentLoadTrackingPdfPrinter; set { _isValidShipmentLoadTrackingPdfPrinter = value; RaisePropertyChanged(() => IsValidShipmentLoadTrackingPdfPrinter); } }
        public bool IsValidShippingScheduleGroupedByZonePdfPrinter { get => _isValidShippingScheduleGroupedByZonePdfPrinter; set { _isValidShippingScheduleGroupedByZonePdfPrinter = value; RaisePropertyChanged(() => IsValidShippingScheduleGroupedByZonePdfPrinter); } }
        public bool IsValidTransferOrderPdfPrinter { get => _isValidTransferOrderPdfPrinter; set { _isValidTransferOrderPdfPrinter = value; RaisePropertyChanged(() => IsValidTransferOrderPdfPrinter); } }

        /// <summary>
        /// Set when the settings were edited since they were loaded; loading clears it.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Filtered default views over the two terminal collections; they stay null until
        /// InitTerminalCollections assigns them, which is why later calls use null-conditional
        /// Refresh.
        /// </summary>
        public ICollectionView SettingsViewCom { get; set; }
        public ICollectionView SettingsViewIp { get; set; }

        /// <summary>
        /// Read-only pass-throughs to Model; they hold no state of their own and reflect the model
        /// currently assigned.
        /// </summary>
        public Guid? PrintStationId => Model.PrintStationId;
        public string PrintStationLabel => Model.PrintStationLabel;
        public string SaleOrderPdfPrinter => Model.SaleOrderPdfPrinter;
        public string PackingSlipPdfPrinter => Model.PackingSlipPdfPrinter;
        public bool PackingSlipPdfPrinterCollate => Model.PackingSlipPdfPrinterCollate;
        public string PackingSlipWithLabelPdfPrinter => Model.PackingSlipWithLabelPdfPrinter;
        public string BillOfLadingPrinter => Model.BillOfLadingPrinter;
        public string PickOrderPdfPrinter => Model.PickOrderPdfPrinter;
        public bool PickOrderPdfPrinterCollate => Model.PickOrderPdfPrinterCollate;
        public bool PickOrderPdfLandscape => Model.PickOrderPdfLandscape;
        public string InvoicePdfPrinter => Model.InvoicePdfPrinter;
        public string CustomerCreditPdfPrinter => Model.CustomerCreditPdfPrinter;
        public string TransferOrderPdfPrinter => Model.TransferOrderPdfPrinter;
        public string PurchaseOrderPdfPrinter => Model.PurchaseOrderPdfPrinter;
        public string ItemReceiptPdfPrinter => Model.ItemReceiptPdfPrinter;
        public string ShipmentLoadTrackingPdfPrinter => Model.ShipmentLoadTrackingPdfPrinter;
        public string BillPdfPrinter => Model.BillPdfPrinter;
        public string PhysicalInventoryCountPdfPrinter => Model.PhysicalInventoryCountPdfPrinter;
        public string VendorCreditPdfPrinter => Model.VendorCreditPdfPrinter;
        public string ItemShippingPdfPrinter => Model.ItemShippingPdfPrinter;
        public string MovementReplenishmentPdfPrinter => Model.MovementReplenishmentPdfPrinter;
        public string ShippingScheduleGroupedByZonePdfPrinter => Model.ShippingScheduleGroupedByZonePdfPrinter;
        public bool ShippingScheduleGroupedByZoneLandscape => Model.ShippingScheduleGroupedByZoneLandscape;
        public string ShippingScheduleAwaitingPOsPdfPrinter => Model.ShippingScheduleAwaitingPOsPdfPrinter;
        public bool ShippingScheduleAwaitingPOsLandscape => Model.ShippingScheduleAwaitingPOsLandscape;
        public string RoutePaperworkPdfPrinter => Model.RoutePaperworkPdfPrinter;
        public bool RoutePaperworkPdfPrinterCollate => Model.RoutePaperworkPdfPrinterCollate;
        public string ItemBarCodeLabelPrinter => Model.ItemBarCodeLabelPrinter;
        public string ItemDiscountLabelPrinter => Model.ItemDiscountLabelPrinter;
        public string ItemTinyLabelPrinter => Model.ItemTinyLabelPrinter;
        public string CaseBarcodePrinter => Model.CaseBarcodePrinter;
        public string CaseLabelPrinter => Model.CaseLabelPrinter;
        public string GroupedCaseLabelPrinter => Model.GroupedCaseLabelPrinter;
        public string BoxLabelPrinter => Model.BoxLabelPrinter;
        public BoxLabelSize? BoxLabelSize => Model.BoxLabelSize;
        public string ItemReceiptCaseLabelPrinter => Model.ItemReceiptCaseLabelPrinter;
        public string ItemReceiptLabelPrinter => Model.ItemReceiptLabelPrinter;
        public string ItemReceiptCartonLabelPrinter => Model.ItemReceiptCartonLabelPrinter;
        public string GenericLabelPrinter => Model.GenericLabelPrinter;
        public string ReserveLabelPrinter => Model.ReserveLabelPrinter;
        public string LtlLabelPrinter => Model.LtlLabelPrinter;
        public string CartonLabelPrinter => Model.CartonLabelPrinter;
        public CartonLabelType CartonLabelType => Model.CartonLabelType;
        public string PalletLabelPrinter => Model.PalletLabelPrinter;
        public string PalletBarcodeLabelPrinter => Model.PalletBarcodeLabelPrinter;
        public PalletBarcodeLabelSize? PalletBarcodeLabelSize => Model.PalletBarcodeLabelSize;
        public string BinsAndAisleLabelPrinter => Model.BinsAndAisleLabelPrinter;
        public string PaymentReceiptPrinter => Model.PaymentReceiptPrinter;
        public PaymentReceiptSize? PaymentReceiptSize => Model.PaymentReceiptSize;
        public string SoPoAddressLabelPrinter => Model.SoPoAddressLabelPrinter;
        public SoPoAddressLabelSize? SoPoAddressLabelSize => Model.SoPoAddressLabelSize;

        /// <summary>
        /// Cash drawer printer and whether the drawer is wired to it, both read from Model.
        /// </summary>
        public string CashDrawerPrinter => Model.CashDrawerPrinter;
        public bool CashDrawerConnectedToPrinter => Model.CashDrawerConnectedToPrinter;

        /// <summary>
        /// Returns the list built in InitializeInternal; before initialization it is null.
        /// </summary>
        public List<KeyValuePair<ItemLabelSize?, string>> ItemBarCodeLabelSizes => _itemBarCodeLabelSize;
        public ItemLabelSize? ItemBarCodeLabelSize => Model.ItemBarCodeLabelSize;
        public ItemDiscountLabelSize? ItemDiscountLabelSize => Model.ItemDiscountLabelSize;
        public TinyLabelSize? ItemTinyLabelSize => Model.ItemTinyLabelSize;
        /// <summary>
        /// A fixed subset of the item label sizes, unlike ItemBarCodeLabelSizes which lists every
        /// value.
        /// </summary>
        public List<KeyValuePair<ItemLabelSize?, string>> CaseBarcodeLabelSizes => _caseBarcodeLabelSizes;

        public ItemLabelSize? CaseBarcodeLabelSize => Model.CaseBarcodeLabelSize;
        public CaseLabelSize? CaseLabelSize => Model.CaseLabelSize;
        public CaseLabelSize? GroupedCaseLabelSize => Model.GroupedCaseLabelSize;

        public ItemReceiptCaseLabelSize? ItemReceiptCaseLabelSize => Model.ItemReceiptCaseLabelSize;
        public ItemReceiptCartonLabelSize? ItemReceiptCartonLabelSize => Model.ItemReceiptCartonLabelSize;

        public GenericLabelSize? GenericLabelSize => Model.GenericLabelSize;
        public ReserveLabelSize? ReserveLabelSize => Model.ReserveLabelSize;
        public LtlLabelSize? LtlLabelSize => Model.LtlLabelSize;
        public bool ProcessAutomatically => Model.ProcessAutomatically;

        /// <summary>
        /// These three read fields of this class rather than Model.
        /// </summary>
        public CompanySettingsDto CompanySettings => _companySettings;
        public bool PrintItemBarcodeLabelWithPriceByDefault => _printItemBarcodeLabelWithPriceByDefault;
        public bool PrintItemBarcodeLabelVerticalAlignment => Model.PrintItemBarcodeLabelVerticalAlignment;
        public bool PrintItemDiscountLabelVerticalAlignment => Model.PrintItemDiscountLabelVerticalAlignment;
        public bool SupportPos => _supportPos;

        public string CheckStockLabelPrinter => Model.CheckStockLabelPrinter;

        public CheckStockLabelSize? CheckStockLabelSize => Model.CheckStockLabelSize;

        public string PayOutPrinter => Model.PayOutPrinter;

        public string WorkOrderTicketLabelPrinter => Model.WorkOrderTicketLabelPrinter;
        public bool WorkOrderTicketLabelVerticalAlignment => Model.WorkOrderTicketLabelVerticalAlignment;

        public string PalletAddressLabelPrinter => Model.PalletAddressLabelPrinter;

        public PalletAddressLabelSize? PalletAddressLabelSize => Model.PalletAddressLabelSize;
        public bool PalletAddressLabelVerticalAlignment => Model.PalletAddressLabelVerticalAlignment;

        public string LocationLabelPrinter => Model.LocationLabelPrinter;

        public LocationLabelSize? LocationLabelSize => Model.LocationLabelSize;

        /// <summary>
        /// Compared by TerminalFilter and CanAddTerminal, and copied onto each newly added
        /// terminal.
        /// </summary>
        public PaymentProviderType ProviderType => _providerType;

        public IList<PaymentProviderType> ProviderTypes => _providerTypes;

        /// <summary>
        /// Offset that makes terminal numbering start at 1: the item at list position 0 shows Index
        /// 1, position 2 shows Index 3.
        /// </summary>
        private const int Index = 1;
        /// <summary>
        /// Print station id as it stood right after loading; Save compares the current id to it to
        /// tell the hub whether the station is unchanged.
        /// </summary>
        private Guid? _preLoadedPrintStationId = null;

        /// <summary>
        /// Both overloads return the same empty key whatever the view parameters, so every instance
        /// yields an equal hash id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return string.Empty;
        }

        /// <summary>
        /// Splits the model's terminals by connection type, builds a view model for each, and then
        /// wraps both collections in filtered views; with no stored terminals only the views are
        /// created.
        /// </summary>
        public async Task InitTerminalCollections()
        {
            if(Model.Terminals?.Any() ?? false)
            {
                // Terminals with a connection type other than COM or IP fall into neither list and
                // get no view model.
                var comTerminals = Model.Terminals.Where(x => x.ConnectionType == OMS.Utils.Settings.Terminal.TerminalConnectionType.COM).ToList();
                var ipTerminals = Model.Terminals.Where(x => x.ConnectionType == OMS.Utils.Settings.Terminal.TerminalConnectionType.IP).ToList();
                // One scratch list is shared by both passes; ProcessTerminals copies it into its
                // target collection before it is reused.
                var viewModels = new List<TerminalSettingViewModel>();
                if(comTerminals.Any())
                {
                    await ProcessTerminals(comTerminals, viewModels, _settingsViewCom);
                }
                
                // Cleared between passes so the IP pass does not add the COM view models a second
                // time to the IP collection.
                viewModels.Clear();

                if(ipTerminals.Any())
                {
                    await ProcessTerminals(ipTerminals, viewModels, _settingsViewIp);
                }
            }

            // The views are built after the collections are filled; the filter is applied here
            // with whatever ProviderType holds at this point.
            SettingsViewCom = CollectionViewSource.GetDefaultView(_settingsViewCom);
            SettingsViewCom.Filter = TerminalFilter;

            SettingsViewIp = CollectionViewSource.GetDefaultView(_settingsViewIp);
            SettingsViewIp.Filter = TerminalFilter;
        }

        /// <summary>
        /// Creates and initializes one view model per terminal in order, appends them to
        /// viewModels, then adds that whole list to targetList in a single range call.
        /// </summary>
        private async Task ProcessTerminals(List<OMS.Utils.Settings.Terminal.TerminalSetting> terminals,
            List<TerminalSettingViewModel> viewModels, OMS.Utils.ObservableRangeCollection<TerminalSettingViewModel> targetList)
        {
            for(int i = 0; i < terminals.Count; i++)
            {
                // Each terminal gets its own view model resolved from the container, linked back
                // to this parent so it can call DeleteTerminal and SetDefaultTerminal.
                TerminalSettingViewModel vm = DependencyLocatorBase.Resolve<TerminalSettingViewModel>();
                vm.ParentViewModel = this;
                vm.Model = terminals[i];
                await vm.Initialize();
                // Numbered by position in this connection type's list plus Index; three COM
                // terminals become 1, 2 and 3.
                vm.Index = i + Index;
                viewModels.Add(vm);
            }

            // Adds every item in viewModels, so the caller must clear that list before passing it
            // again.
            targetList.AddRange(viewModels);
        }

        public override object GetHashId()
        {
            return string.Empty;
        }

        /// <summary>
        /// Loads everything the page binds to; each later step relies on Model and PrintersList
        /// being in place first.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Picker values for the provider: every enum member except None and Link.
            _providerTypes = Enum.GetValues(typeof(PaymentProviderType)).Cast<PaymentProviderType>()
               .Where(x => x != PaymentProviderType.None && x != PaymentProviderType.Link)
               .ToList();


            PrintersList = _manager.GetWindowsPrinters();

            // The settings stored on this computer, with their terminals.
            Model = _manager.Settings;
            // Built before ProviderType is read from merchant settings, so the views must be
            // refreshed at the end of this method.
            await InitTerminalCollections();

            // Company settings supply the company name used in the Custom label size text.
            var settings = await _companySettingsProvider.Get();
           
            // A default pair first, then one pair per ItemLabelSize member with its description;
            // for Custom the text is the description, a space, and the company name.
            _itemBarCodeLabelSize = new List<KeyValuePair<ItemLabelSize?, string>>()
            {
                default
            }.Concat(Enum.GetValues(typeof(ItemLabelSize)).Cast<ItemLabelSize>()
                   .Select(x => new KeyValuePair<ItemLabelSize?, string>(x, x == ItemLabelSize.Custom ? x.GetEnumDescription() + " " + settings.CompanyName : x.GetEnumDescription()))).ToList();

            // Default pair first, then the listed sizes in this exact order; any ItemLabelSize not
            // named here is never offered for case barcodes.
            _caseBarcodeLabelSizes = new List<KeyValuePair<ItemLabelSize?, string>>()
            {
                default,
                new(ItemLabelSize.Size22x22, ItemLabelSize.Size22x22.GetEnumDescription()),
                new(ItemLabelSize.Small, ItemLabelSize.Small.GetEnumDescription()),
                new(ItemLabelSize.Medium, ItemLabelSize.Medium.GetEnumDescription()),
                new(ItemLabelSize.Large, ItemLabelSize.Large.GetEnumDescription()),
                new(ItemLabelSize.Zek100mm, ItemLabelSize.Zek100mm.GetEnumDescription()),
                new(ItemLabelSize.Zek150mm, ItemLabelSize.Zek150mm.GetEnumDescription()),
                new(ItemLabelSize.Zek200mm, ItemLabelSize.Zek200mm.GetEnumDescription()),
                new(ItemLabelSize.Zek250mm, ItemLabelSize.Zek250mm.GetEnumDescription()),
                new(ItemLabelSize.Zek300mm, ItemLabelSize.Zek300mm.GetEnumDescription()),
                new(ItemLabelSize.Xl500, ItemLabelSize.Xl500.GetEnumDescription()),
                new(ItemLabelSize.Xl1000, ItemLabelSize.Xl1000.GetEnumDescription()),
                new(ItemLabelSize.ZekPbn100mm, ItemLabelSize.ZekPbn100mm.GetEnumDescription()),
                new(ItemLabelSize.ZekPbn150mm, ItemLabelSize.ZekPbn150mm.GetEnumDescription()),
                new(ItemLabelSize.ZekPbn200mm, ItemLabelSize.ZekPbn200mm.GetEnumDescription()),
                new(ItemLabelSize.ZekPbn250mm, ItemLabelSize.ZekPbn250mm.GetEnumDescription()),
            };

            // Runs after PrintersList, Model and the terminal collections exist, since it receives
            // this whole view model.
            await _deviceSettingsInitManger.Init(this);

            // Captured after the init manager ran, so it records the id as loaded, before any
            // toggle by the user.
            _preLoadedPrintStationId = PrintStationId;

            // With no default access setting the provider falls back to None, which leaves the
            // add-terminal commands disabled.
            var paymentMerchant = await _merchantSettingsService.GetDefaultAccessSetting(null);

            _providerType = paymentMerchant?.ProviderType ?? PaymentProviderType.None;
            // The terminal views were filtered while the provider was still None.
            SettingsViewCom?.Refresh();
            // Re-runs TerminalFilter against the provider just loaded so each view shows only that
            // provider's terminals.
            SettingsViewIp?.Refresh();


            return true;
        }

        /// <summary>
        /// Registers the print station first, then rebuilds Model.Terminals from both collections,
        /// then hands over to the base save.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The hub is only told when the station has both a label and an id; clearing the id
            // with the toggle command skips the call.
            if (!string.IsNullOrEmpty(PrintStationLabel) && PrintStationId != null)
            {
                // The last argument is true only when the id equals the one loaded at start, so a
                // freshly generated id is reported as not the preloaded one.
                await _printStationHub.RegisterNewStationConnectionToPrinterSetting(OMS.Remote.Enums.TerminalType.Pc,
                    PrintStationId,
                    PrintStationLabel, Model.IsPrintStation, true, _preLoadedPrintStationId == PrintStationId);
            }

            // Reads the backing collections, not the filtered views, so terminals of other
            // providers are kept; COM terminals come first, then IP.
            Model.Terminals = _settingsViewCom.Select(x => x.Model).Concat(_settingsViewIp.Select(x => x.Model)).ToList();

            return await base.Save(window);
        }

        /// <summary>
        /// Stores the settings on this computer through the printer setting manager.
        /// </summary>
        protected override Task<bool> SaveModelAsync(BaseChildControl window)
        {
            // Writes the whole model through the manager and reports success without awaiting
            // anything.
            _manager.Save(Model);

            return Task.FromResult(true);
        }

        /// <summary>
        /// Save is allowed only when the base check passes and every COM and IP terminal validates
        /// as Successful, hidden ones included; a null collection counts as passing.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (base.CanSave(window))
            {
                // All stops at the first terminal that fails, so later terminals are not validated
                // in that call.
                if(_settingsViewCom == null || _settingsViewCom.All(x => x.Validate() == ValidationResult.Successful))
                {
                    if(_settingsViewIp != null)
                    {
                       return _settingsViewIp.All(x => x.Validate() == ValidationResult.Successful);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a COM terminal with serial defaults of 9600 bits per second, 8 data bits and no
        /// parity, tagged with the current provider so the filter shows it.
        /// </summary>
        private async void AddComTerminal()
        {
            var terminal = new OMS.Utils.Settings.Terminal.TerminalSetting()
            {
                ConnectionType = OMS.Utils.Settings.Terminal.TerminalConnectionType.COM,
                BitsPerSecond = 9600,
                DataBits = 8,
                Parity = Parity.None
            };

            // Same wiring as ProcessTerminals, but here ProviderType is also copied before
            // Initialize runs.
            var terminalViewModel = DependencyLocatorBase.DependencyContainer.Resolve<TerminalSettingViewModel>();
            terminalViewModel.ParentViewModel = this;
            terminalViewModel.Model = terminal;
            terminalViewModel.ProviderType = ProviderType;
            await terminalViewModel.Initialize();

            _settingsViewCom.Add(terminalViewModel);

            // Numbered from its position after the add; with two COM terminals already present it
            // lands at position 2 and gets Index 3.
            terminalViewModel.Index = _settingsViewCom.IndexOf(terminalViewModel) + Index;

            // Refresh makes the filtered view re-check the new item; the null check covers a view
            // not yet built.
            SettingsViewCom?.Refresh();

            // Lets bound commands, such as save, re-query whether they can run now that a new
            // terminal is present.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adds an IP terminal with only its connection type set; the rest is left for the user to
        /// fill in.
        /// </summary>
        private async void AddIpTerminal()
        {
            var terminal = new OMS.Utils.Settings.Terminal.TerminalSetting()
            {
                ConnectionType = OMS.Utils.Settings.Terminal.TerminalConnectionType.IP
            };

            var terminalViewModel = DependencyLocatorBase.DependencyContainer.Resolve<TerminalSettingViewModel>();
            terminalViewModel.ParentViewModel = this;
            terminalViewModel.Model = terminal;
            terminalViewModel.ProviderType = ProviderType;

            await terminalViewModel.Initialize();

            _settingsViewIp.Add(terminalViewModel);

            // Same numbering rule as for COM terminals: position after the add plus Index.
            terminalViewModel.Index = _settingsViewIp.IndexOf(terminalViewModel) + Index;

            SettingsViewIp?.Refresh();

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called by a terminal view model to remove itself; IsComDevice picks the collection to
        /// remove from.
        /// </summary>
        public void DeleteTerminal(TerminalSettingViewModel terminalSettingViewModel)
        {
            if(terminalSettingViewModel.IsComDevice)
            {
                _settingsViewCom.Remove(terminalSettingViewModel);
            }
            else
            {
                _settingsViewIp.Remove(terminalSettingViewModel);
            }

            // Renumbers both lists so indexes stay contiguous; removing the second of three
            // terminals leaves the rest numbered 1 and 2.
            UpdateIndexes();
            
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Terminals can be added only when the provider is PayeezyPayments or CardConnect; every
        /// other provider, None included, returns false.
        /// </summary>
        private bool CanAddTerminal()
        {
            if (ProviderType == PaymentProviderType.PayeezyPayments || ProviderType == PaymentProviderType.CardConnect)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets every terminal's Index to its list position plus Index, in both collections.
        /// </summary>
        private void UpdateIndexes()
        {
            for(int i = 0; i < _settingsViewCom.Count; i++)
            {
                _settingsViewCom[i].Index = i + Index;
            }

            for(int i = 0; i < _settingsViewIp.Count; i++)
            {
                _settingsViewIp[i].Index = i + Index;
            }
        }

        /// <summary>
        /// Clears Default on every terminal in both collections except the given one, so at most
        /// that one keeps the flag; it does not set the flag on the given terminal itself.
        /// </summary>
        public void SetDefaultTerminal(TerminalSettingViewModel viewModel)
        {
            foreach(var terminal in _settingsViewCom.Where(x => x != viewModel))
            {
                terminal.Default = false;
            }

            foreach (var terminal in _settingsViewIp.Where(x => x != viewModel))
            {
                terminal.Default = false;
            }
        }

        /// <summary>
        /// A refresh only re-runs the init manager; the model, printers and terminals loaded at
        /// initialization are kept.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await _deviceSettingsInitManger.Init(this);
        }

        /// <summary>
        /// Shows a terminal only when its ProviderType equals the current one; anything that is not
        /// a terminal view model is hidden.
        /// </summary>
        private bool TerminalFilter(object obj)
        {
            if (obj is TerminalSettingViewModel viewModel)
            {
                if(viewModel.ProviderType == ProviderType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works as a toggle on the model's id rather than always making a new one.
        /// </summary>
        private void GeneratePrintStationId()
        {
            if(PrintStationId != null)
            {
                Model.PrintStationId = null;
                return;
            }

            // A new random id; Save then reports it to the hub as not matching the preloaded one.
            Model.PrintStationId = Guid.NewGuid();
        }

    }
}
