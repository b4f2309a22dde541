/*
 * Dialog view model that turns a set of selected ship order ids into pick orders and reports what
 * should be printed for them. InitViewParamsInternal reads the ids into InputModel.
 * InitializeInternal uses them, together with company settings, form-builder display flags and
 * printer settings, to preset the print checkboxes, the creation type, the pallet count and the QC
 * toggle. Save can write those choices back to settings, then calls the pick order service and
 * saves the pallet count when one ship order is selected. It gathers the chosen print types into a
 * result, then opens the created pick orders or stores them in view params, and closes the window
 * with that result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Documents;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using LabelSize = OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.Filters;
using OMS.Models.Shared.ShipOrder;
using OMS.Navigation;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    /// <summary>
    /// Holds one dialog's state between InitializeInternal, which fills it, and Save, which reads
    /// it. Both depend on InputModel being set from view params first.
    /// </summary>
    public class SendToPickShipOrdersViewModel : BaseViewModel
    {
        private readonly ISettingsService _settingsService;
        private readonly PickOrderService _pickOrderService;
        private readonly NavigationExplorer _explorer;
        private readonly ViewParams _viewParams;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ShipOrderService _shipOrderService;
        /// <summary>
        /// Backing fields for the dialog options; apart from CreationType, their property setters
        /// store the value without raising change notification.
        /// </summary>
        private bool _pickOrderPrintCases;
        private bool _pickOrderPrintGroupedCases;
        private bool _pickOrderPrintInvoice;
        private bool _pickOrderPrintPackingSlip;
        private bool _pickOrderPrintBillOfLading;
        private bool _pickOrderPrintExternalPackingSlip;
        private bool _pickOrderPrintPickList;
        private bool _pickOrderPrintGenericPalletLabel;
        private bool _pickOrderPrintAddressPalletLabel;
        private bool _showPrintGenericLabel;
        private bool _saveToSettings;
        private SendToPickOrderCreationType _creationType;
        private bool _pickOrderForEachSHOCaseLoose;
        /// <summary>
        /// Stays null when no pallet records were loaded and none was entered; Save writes a count
        /// only when this has a value.
        /// </summary>
        private decimal? _palletsCount;
        private bool _showQcToggle;
        private bool _isQcRequired;

        /// <summary>
        /// Two NavigationExplorer instances are injected: _explorer opens the pick order dialogs
        /// after saving, and _navigationExplorer closes this window.
        /// </summary>
        public SendToPickShipOrdersViewModel(NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams, CompanySettingsProvider companySettingsProvider, ISettingsService settingsService,
            PickOrderService pickOrderService, NavigationExplorer navigationExplorer, NavigationExplorer explorer,
            PrinterSettingManager printerSettingManager, ShipOrderService shipOrderService, IFormBuilderSettingsManager formBuilderSettingsManager) : base(navigationManager, messenger, viewParams)
        {
            _companySettingsProvider = companySettingsProvider;
            _settingsService = settingsService;
            _pickOrderService = pickOrderService;
            _navigationExplorer = navigationExplorer;
            _explorer = explorer;
            _viewParams = viewParams;
            _printerSettingManager = printerSettingManager;
            _shipOrderService = shipOrderService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
        }

        /// <summary>
        /// The command passes the dialog control to Save, which needs it to close the window on
        /// success.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> SaveCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveCommand, Save);

        public bool PickOrderPrintCases { get => _pickOrderPrintCases; set => _pickOrderPrintCases = value; }

        public bool PickOrderPrintGroupedCases { get => _pickOrderPrintGroupedCases; set => _pickOrderPrintGroupedCases = value; }

        public bool PickOrderPrintInvoice { get => _pickOrderPrintInvoice; set => _pickOrderPrintInvoice = value; }

        public bool PickOrderPrintPackingSlip { get => _pickOrderPrintPackingSlip; set => _pickOrderPrintPackingSlip = value; }

        public bool PickOrderPrintBillOfLading { get => _pickOrderPrintBillOfLading; set => _pickOrderPrintBillOfLading = value; }

        public bool PickOrderPrintExternalPackingSlip { get => _pickOrderPrintExternalPackingSlip; set => _pickOrderPrintExternalPackingSlip = value; }

        public bool PickOrderPrintPickList { get => _pickOrderPrintPickList; set => _pickOrderPrintPickList = value; }

        public bool PickOrderPrintGenericPalletLabel { get => _pickOrderPrintGenericPalletLabel; set => _pickOrderPrintGenericPalletLabel = value; }

        public bool PickOrderPrintAddressPalletLabel { get => _pickOrderPrintAddressPalletLabel; set => _pickOrderPrintAddressPalletLabel = value; }

        public bool ShowPrintGenericLabel { get => _showPrintGenericLabel; set => _showPrintGenericLabel = value; }

        public bool SaveToSettings { get => _saveToSettings; set => _saveToSettings = value; }

        /// <summary>
        /// The only option setter that notifies the view, since InitializeInternal picks the
        /// creation type from several rules.
        /// </summary>
        public SendToPickOrderCreationType CreationType { get => _creationType; set { _creationType = value; RaisePropertyChanged(() => CreationType); } }

        public bool ShowCreateForEachShipOrder
        {
            // True only for more than one id; a null InputModel gives a null count, and null > 1
            // is false.
            get => InputModel?.Count > 1;
        }

        public bool PickOrderForEachSHOCaseLoose { get => _pickOrderForEachSHOCaseLoose; set => _pickOrderForEachSHOCaseLoose = value; }

        public decimal? PalletsCount { get => _palletsCount; set => _palletsCount = value; }

        public bool PalletsCountEnabled { get; set; }

        public bool ShowQcToggle { get => _showQcToggle; set => _showQcToggle = value; }

        public bool IsQcRequired { get => _isQcRequired; set => _isQcRequired = value; }

        /// <summary>
        /// Ship order ids the pick orders are created from; Save also uses the first one when
        /// writing the pallet count.
        /// </summary>
        protected IList<long> InputModel { get; set; }

        protected override void InitViewParamsInternal()
        {
            // The caller passes the selected ids under "InputParameter"; Save later overwrites the
            // same key with its result.
            InputModel = ViewParams.Get<IList<long>>("InputParameter");
            // Raised here because the property is computed from InputModel and has no setter of
            // its own.
            RaisePropertyChanged(() => ShowCreateForEachShipOrder, false, true);
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            Wait(true);
            var settings = await _companySettingsProvider.Get();
            var printerSetting = _printerSettingManager.Settings;
            // The generic pallet label option is shown only when the form builder displays it and
            // the printer's generic label size is neither of the two small sizes named here.
            ShowPrintGenericLabel = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintGenericPalletLabel?.DisplayOnUi == true && 
                                    printerSetting.GenericLabelSize != LabelSize.GenericLabelSize.GenericLabelSize30x20 &&
                                    printerSetting.GenericLabelSize != LabelSize.GenericLabelSize.Size40X30;
            // Each print flag is on only when the form builder displays the option and the company
            // setting enables it; a missing PickOrder section or preference yields false through
            // ?. and == true.
            PickOrderPrintPickList = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintPickList?.DisplayOnUi == true && settings.PickOrderPrintPickList;
            PickOrderPrintPackingSlip = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintPackingSlip?.DisplayOnUi == true && settings.PickOrderPrintPackingSlip;
            PickOrderPrintInvoice = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintInvoice?.DisplayOnUi == true && settings.PickOrderPrintInvoice;
            PickOrderPrintCases = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintCases?.DisplayOnUi == true && settings.PickOrderPrintCases;
            PickOrderPrintGroupedCases = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintGroupedCases?.DisplayOnUi == true && settings.PickOrderPrintGroupedCases;
            PickOrderPrintBillOfLading = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintBillOfLading?.DisplayOnUi == true && settings.PickOrderPrintBillOfLading;
            PickOrderPrintExternalPackingSlip = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintExternalPackingSlip?.DisplayOnUi == true && settings.PickOrderPrintExternalPackingSlip;
            // Must follow the ShowPrintGenericLabel line above, since a hidden generic label
            // option forces this flag off.
            PickOrderPrintGenericPalletLabel = ShowPrintGenericLabel && settings.PickOrderPrintGenericPalletLabel;
            // Taken from settings alone, with no form-builder display check.
            PickOrderForEachSHOCaseLoose = settings.CreatePickOrderBasedOnCaseAndLoose;
            PickOrderPrintAddressPalletLabel = _formBuilderSettingsManager.FormBuilderSettingsViewModel.PickOrder?.PreferencesPrintPalletAddressLabel?.DisplayOnUi == true && settings.PickOrderPrintAddressPalletLabel;

            // A single ship order always groups items. For several, hiding the group option forces
            // ForEachShipOrder, and otherwise the stored preference decides. For example, three
            // ids with the hide setting off and CreateOnePickOrderAndGroupByItems on give
            // GroupItems.
            if (InputModel?.Count == 1)
            {
                CreationType = SendToPickOrderCreationType.GroupItems;
            }
            else if (settings.PickOrderHideGroupByItemsOption)
            {
                CreationType = SendToPickOrderCreationType.ForEachShipOrder;
            }
            else if (settings.CreateOnePickOrderAndGroupByItems)
            {
                CreationType = SendToPickOrderCreationType.GroupItems;
            }
            else
            {
                CreationType = SendToPickOrderCreationType.ForEachShipOrder;
            }

            // Pallet counts are loaded for all selected ship orders and summed; for example,
            // records with Qty 2 and 3 give 5. With no records, PalletsCount keeps its current
            // value.
            var palletsCount = await _shipOrderService.LoadShipOrdersPalletCount(InputModel);

            if (palletsCount.Count > 0)
            {
                PalletsCount = palletsCount.Sum(x => (decimal)x.Qty);
            }
            
            // Editing is allowed only for a single ship order, because Save writes the count to
            // InputModel[0].
            PalletsCountEnabled = InputModel?.Count == 1;
            RaisePropertyChanged(() => PalletsCountEnabled, false, true);

            // When QC verification is enabled, the toggle is shown and defaults to required.
            // Otherwise both stay false and Save sends null for IsQcRequired.
            if (settings.EnablePickOrderQCVerification)
            {
                ShowQcToggle = true;
                IsQcRequired = true;
            }

            Wait(false);

            return true;
        }

        private async Task<bool> Save(BaseChildControl window)
        {
            // Save persists the options if asked, creates the pick orders, records the pallet
            // count, builds the print list and then navigates and closes.
            Wait(true);

            // PrintTypes starts empty so the checks below only append to it.
            var result = new SendToPickDialogResultModel
            {
                PrintTypes = new List<OrderPrintDialogTypes>()
            };

            try
            {
                // Settings come from _settingsService here. They are needed both for writing the
                // options back and for PickOrderShowPickOrderBeforePrint further down.
                var settings = await _settingsService.Get();

                if (SaveToSettings)
                {
                    settings.PickOrderPrintPickList = PickOrderPrintPickList;
                    settings.PickOrderPrintPackingSlip = PickOrderPrintPackingSlip;
                    settings.PickOrderPrintInvoice = PickOrderPrintInvoice;
                    settings.PickOrderPrintCases = PickOrderPrintCases;
                    settings.PickOrderPrintGroupedCases = PickOrderPrintGroupedCases;
                    settings.CreatePickOrderBasedOnCaseAndLoose = PickOrderForEachSHOCaseLoose;
                    settings.PickOrderPrintBillOfLading = PickOrderPrintBillOfLading;
                    settings.PickOrderPrintExternalPackingSlip = PickOrderPrintExternalPackingSlip;
                    // The generic label preference is written only when that option was visible,
                    // so a hidden option leaves the stored value as it was.
                    if (ShowPrintGenericLabel)
                    {
                        settings.PickOrderPrintGenericPalletLabel = PickOrderPrintGenericPalletLabel; 
                    }

                    settings.PickOrderPrintAddressPalletLabel = PickOrderPrintAddressPalletLabel;
                    // The single CreationType choice is stored as two booleans, each set by
                    // comparing against one enum value.
                    settings.CreateOnePickOrderAndGroupByItems = CreationType == SendToPickOrderCreationType.GroupItems;
                    settings.CreatePickOrderForEachShipOrder = CreationType == SendToPickOrderCreationType.ForEachShipOrder;
                    await _settingsService.Save(settings);
                    // Called after the save, because InitializeInternal reads its defaults through
                    // _companySettingsProvider rather than _settingsService.
                    _companySettingsProvider.Clean();
                }

                // IsQcRequired is sent as null when the toggle was hidden, and as the user's
                // choice otherwise.
                result.PickOrders = await _pickOrderService.SendToPick(new SendToPickModel
                {
                    Ids = InputModel,
                    CreationType = CreationType,
                    PickOrderForEachSHOCaseLoose = PickOrderForEachSHOCaseLoose,
                    IsQcRequired = ShowQcToggle ? IsQcRequired : null,
                });

                // The count is saved only for the single selected ship order, InputModel[0], and
                // only when a value is present.
                if (PalletsCount.HasValue &&  PalletsCountEnabled)
                {
                    await _shipOrderService.SaveShipOrderPalletsCount(InputModel[0], PalletsCount ?? 0);
                }

                // The result carries the pallet count, null included, whenever it was editable, so
                // the caller sees the entered value.
                if (PalletsCountEnabled)
                {
                    result.PalletsCount = PalletsCount;
                }

                // Print types are appended in a fixed order: pick list, packing slip, bill of
                // lading, external packing slip, invoice, cases, grouped cases, generic pallet
                // label, then address pallet label.
                if (PickOrderPrintPickList)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.PickList);
                }
                
                if (PickOrderPrintPackingSlip)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.PackingSlip);
                }

                if (PickOrderPrintBillOfLading)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.BillOfLading);
                }

                if (PickOrderPrintExternalPackingSlip)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.ExternalPackingSlip);
                }

                if (PickOrderPrintInvoice)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.Invoice);
                }

                if (PickOrderPrintCases)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.Cases);
                }

                if (PickOrderPrintGroupedCases)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.GroupedCases);
                }

                if (PickOrderPrintGenericPalletLabel)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.GenericPalletLabel);
                }

                if (PickOrderPrintAddressPalletLabel)
                {
                    result.PrintTypes.Add(OrderPrintDialogTypes.AddressPalletLabel);
                }

                // When no pick orders were created, Save returns false and the window stays open.
                // Any settings save and pallet count write above have already happened, and the
                // finally block still clears the wait state.
                if (result.PickOrders.Count == 0)
                {
                    return false;
                }

                // With preview enabled, one pick order opens its edit dialog by Id. Several open
                // the list filtered by their comma-joined names, so names A1 and A2 give the
                // filter "A1,A2".
                if (settings.PickOrderShowPickOrderBeforePrint)
                {
                    if (result.PickOrders.Count == 1)
                    {
                        _viewParams["Id"] = result.PickOrders.First().Id;
                        _explorer.ShowPickOrderEditDialog();
                    }
                    else
                    {
                        _viewParams["InputFilterParams"] = new PickOrderFilter
                        {
                            Number = string.Join(",", result.PickOrders.Select(x => x.Name))
                        };
                        _explorer.ShowPickOrderList();
                    }
                }
                else
                {
                    // Without preview, the created pick orders are handed back through the
                    // "ResultModel" view param.
                    _viewParams["ResultModel"] = result.PickOrders;
                }
            }
            finally
            {
                // Clears the wait state on both success and exception; an exception still
                // propagates and skips the close below.
                Wait(false);
            }

            // The result replaces the ids under "InputParameter" and is also passed as the close
            // Result with IsCancel false.
            _viewParams["InputParameter"] = result;
            _navigationExplorer.CloseWindow(window, new CloseParameter
            {
                IsCancel = false,
                Result = result
            });
            return true;
        }
    }
}
