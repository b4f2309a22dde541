/*
 * Backs an LTL carrier settings screen that edits FedEx, Stamps and UPS credentials: one row per
 * carrier per warehouse, plus a row with no warehouse that acts as the default. InitializeInternal
 * loads every row from LtlSettingsService and wraps each one in a row view model flagged as
 * loaded. FilterCredentials then picks, or creates, the rows that match SelectedWarehouse.
 * Changing SelectedWarehouse reruns that selection and refreshes the UPS callback URL.
 * SaveInternal checks validity and may send the user back to the first invalid row; otherwise it
 * sends the rows worth keeping in one LtlSettingsDto. Save and TestLabel both go through
 * SaveInternal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.LtlSettings;
using OMS.Models.Shared.LtlSettings.UPS;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Enums;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.TransactionPanel.DetailedPanels;

namespace OMS.ViewModels.LtlSettings
{
    using Dictionary = OMS.Resources.Dictionary;
    public class LtlSettingsViewModel : BaseViewModel
    {
        #region Private Fields

        private readonly LtlSettingsService _ltlSettingsService;
        private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;
        private readonly DialogHelper _dialogHelper;
        private readonly MessageDialog _messageDialog;
        private readonly WarehouseService _warehouseService;
        private readonly AuthCodeCallbackService _authCodeCallbackService;
        

        /// <summary>
        /// Carrier list from the loaded settings; SelectedCarrier decides which carrier's
        /// credentials the clear, test-label and log commands act on.
        /// </summary>
        private IList<CarrierDto> _carriers;
        private CarrierDto _selectedCarrier;

        /// <summary>
        /// Each collection holds rows for all warehouses of one carrier, not only the selected
        /// warehouse; the Selected*Credential fields point at the row for the current warehouse.
        /// </summary>
        private ObservableRangeCollection<LtlStampsCredentialsViewModel> _stampsCredentials;
        private ObservableRangeCollection<LtlFedExCredentialsViewModel> _fedExCredentials;
        private ObservableRangeCollection<LtlUPSCredentialsViewModel> _upsCredentials;

        private LtlStampsCredentialsViewModel _selectedStampsCredential;
        private LtlFedExCredentialsViewModel _selectedFedExCredential;
        private LtlUPSCredentialsViewModel _selectedUpsCredential;


        /// <summary>
        /// Filled by SearchWarehouses, either replaced or appended page by page, so it may hold
        /// only the warehouses searched so far.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;

        /// <summary>
        /// Refetched from AuthCodeCallbackService for UPS each time FilterCredentials runs, so it
        /// follows the selected warehouse.
        /// </summary>
        private string _upsCallbackUrl;

        #endregion

        #region Constructor

        public LtlSettingsViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            LtlSettingsService ltlSettingsService,
            EcommerceShippingScheduleService ecommerceShippingScheduleService,
            DialogHelper dialogHelper,
            MessageDialog messageDialog,
            TransactionLogsDetailedPanelViewModel transactionLogsDetailedPanelViewModel, 
            WarehouseService warehouseService,
            AuthCodeCallbackService authCodeCallbackService)
            : base(navigationManager, messenger, viewParams)

        {
            _ltlSettingsService = ltlSettingsService;
            _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
            _dialogHelper = dialogHelper;
            _messageDialog = messageDialog;
            TransactionLogsDetailedPanel = transactionLogsDetailedPanelViewModel;
            _warehouseService = warehouseService;
            _authCodeCallbackService = authCodeCallbackService;
            // The logs panel is initialized at construction, before InitializeInternal loads any
            // data; DestroyInternal is its counterpart.
            TransactionLogsDetailedPanel.Initialize();
        }

        #endregion

        #region Commands

        public DelegateCommand SaveCommand => GetCommand<DelegateCommand,BaseChildControl>(() => SaveCommand,
            Save, CanSave);

        public DelegateCommand TestLabelCommand => GetCommand<DelegateCommand>(() => TestLabelCommand,
            TestLabel, CanTestLabel);

        /// <summary>
        /// Shows transaction logs for the selected carrier's id; CanShowLogs keeps this from
        /// running without a carrier that has an id.
        /// </summary>
        public DelegateCommand ShowLogsCommand => GetCommand<DelegateCommand>(() => ShowLogsCommand, 
            () => { TransactionLogsDetailedPanel.Show(new NameDto { Id = SelectedCarrier.Id, BusinessObjectType = BusinessObjectType.Carrier }); }, 
            CanShowLogs);

        /// <summary>
        /// Bound to a paged warehouse search; SearchWarehouses uses filter.Skip to tell a new
        /// search from a further page.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchWarehouseByNameCommand, SearchWarehouses);

        /// <summary>
        /// Setting SelectedWarehouse to null makes FilterCredentials select the warehouse-less
        /// default rows.
        /// </summary>
        public DelegateCommand ClearWarehouseCommandCommand => GetCommand<DelegateCommand>(() => ClearWarehouseCommandCommand, () => { SelectedWarehouse = null; });

        public DelegateCommand ClearCommand => GetCommand<DelegateCommand>(() => ClearCommand, Clear);

        #endregion

        #region Property

        public TransactionLogsDetailedPanelViewModel TransactionLogsDetailedPanel { get; set; }
        public IList<CarrierDto> Carriers { get => _carriers; set { _carriers = value; RaisePropertyChanged(() => Carriers); } }
        public CarrierDto SelectedCarrier { get => _selectedCarrier; set { _selectedCarrier = value; RaisePropertyChanged(() => SelectedCarrier); } }

        public ObservableRangeCollection<LtlStampsCredentialsViewModel> StampsCredentials { get => _stampsCredentials; set { _stampsCredentials = value; RaisePropertyChanged(() => StampsCredentials); } }
        public ObservableRangeCollection<LtlFedExCredentialsViewModel> FedExCredentials { get => _fedExCredentials; set { _fedExCredentials = value; RaisePropertyChanged(() => FedExCredentials); } }
        public ObservableRangeCollection<LtlUPSCredentialsViewModel> UPSCredentials { get => _upsCredentials; set { _upsCredentials = value; RaisePropertyChanged(() => UPSCredentials); } }

        public LtlStampsCredentialsViewModel SelectedStampsCredential { get => _selectedStampsCredential; set { _selectedStampsCredential = value; RaisePropertyChanged(() => SelectedStampsCredential); } }
        public LtlFedExCredentialsViewModel SelectedFedExCredential { get => _selectedFedExCredential; set { _selectedFedExCredential = value; RaisePropertyChanged(() => SelectedFedExCredential); } }
        public LtlUPSCredentialsViewModel SelectedUPSCredential { get => _selectedUpsCredential; set { _selectedUpsCredential = value; RaisePropertyChanged(() => SelectedUPSCredential); } }

        /// <summary>Returns the UPS account to display as effective for the currently-selected
        /// warehouse when no warehouse-specific account exists. Null when the default itself is
        /// also unconfigured.</summary>
        public LtlUPSCredentialsViewModel DefaultUPSCredential =>
            UPSCredentials?.FirstOrDefault(x => !x.Model.WarehouseId.HasValue && x.IsConfigured);

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        /// <summary>
        /// FilterCredentials is started without being awaited. Its row selection runs synchronously
        /// up to its first await, so the selected rows are already switched when the setter
        /// returns, while UPSCallbackUrl is updated later.
        /// </summary>
        public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); FilterCredentials().Forget(); } }

        public string UPSCallbackUrl { get => _upsCallbackUrl; set { _upsCallbackUrl = value; RaisePropertyChanged(() => UPSCallbackUrl); } }

        #endregion

        #region Public Methods

        public bool CanSave(BaseChildControl window)
        {
            // Always true, so CanTestLabel depends only on SelectedCarrier being set.
            return true;
        }

        /// <summary>Called after a save has been persisted.
        /// Re-evaluates the "Account number is inherited from default" hints on the UPS rows
        /// that are showing that hint, so they update to match the default's currently-saved
        /// state without needing to flip rows or reload the dialog.</summary>
        public void RaiseInheritedUPSCredentialChanged()
        {
            // DefaultUPSCredential is a computed property with no backing field, so bindings to it
            // only refresh when this notification is raised explicitly.
            RaisePropertyChanged(() => DefaultUPSCredential);
            foreach (var credential in UPSCredentials ?? new ObservableRangeCollection<LtlUPSCredentialsViewModel>())
            {
                credential.RaiseInheritedCredentialChanged();
            }
        }

        /// <summary>Saves the credentials of all warehouses.
        /// Returns false when the user chooses to go back to an incomplete row instead of skipping it.</summary>
        public async Task<bool> SaveInternal()
        {
            // Validity is checked across every warehouse's rows, not only the selected ones.
            if (FedExCredentials.Any(x => !x.IsValid) ||
                UPSCredentials.Any(x => !x.IsValid) ||
                StampsCredentials.Any(x => !x.IsValid))
            {
                // Only picks the wording of the prompt: it warns when an invalid UPS row already
                // has a token set.
                var upsTokenWillBeRevoked = UPSCredentials.Any(x => !x.IsValid && x.Model.TokenIsSet);
                var skipText = upsTokenWillBeRevoked
                    ? Dictionary.m_ltlSettingsSkipIncompleteRowsRevokesUpsToken
                    : Dictionary.m_ltlSettingsSkipIncompleteRows;

                // A Yes answer skips this block and falls through to the save below with the same
                // row filter.
                if (_messageDialog.Show(skipText,
                        MessageType.Info, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
                {
                    var carrierType = default(CarrierType);
                    var warehouseId = default(long?);

                    // Rows are searched in the order FedEx, Stamps, UPS. For example, with an
                    // invalid FedEx row for warehouse 7 and an invalid UPS row, the user is taken
                    // to FedEx with warehouse 7.
                    if (FedExCredentials.Any(x => !x.IsValid))
                    {
                        warehouseId = FedExCredentials.First(x => !x.IsValid).Model.WarehouseId;
                        carrierType = CarrierType.FedEx;
                    }
                    else if (StampsCredentials.Any(x => !x.IsValid))
                    {
                        warehouseId = StampsCredentials.First(x => !x.IsValid).Model.WarehouseId;
                        carrierType = CarrierType.Stamps;
                    }
                    else
                    {
                        warehouseId = UPSCredentials.First(x => !x.IsValid).Model.WarehouseId;
                        carrierType = CarrierType.UPS;
                    }

                    // Setting SelectedWarehouse reruns FilterCredentials, which selects the
                    // invalid row for that warehouse. If no loaded warehouse matches,
                    // SelectedWarehouse becomes null and the default rows are selected.
                    SelectedCarrier = Carriers.FirstOrDefault(x => x.Type == carrierType);
                    SelectedWarehouse = Warehouses.FirstOrDefault(x => x.Id == warehouseId);
                    return false;
                }
            }

            // A row is sent if it has data, was cleared by the user, or already exists on the
            // server. Blank rows created by FilterCredentials match none of these, so merely
            // browsing a warehouse saves nothing for it. A cleared row is sent with its empty
            // model so the server side is overwritten.
            var fedExCredentialsToSave = FedExCredentials.Where(x =>
                    x.IsConfigured || x.WasExplicitlyCleared || x.WasLoadedFromServer)
                .ToList();
            var stampsCredentialsToSave = StampsCredentials.Where(x =>
                    x.IsConfigured || x.WasExplicitlyCleared || x.WasLoadedFromServer)
                .ToList();
            var upsCredentialsToSave = UPSCredentials.Where(x =>
                    x.IsConfigured || x.WasExplicitlyCleared || x.WasLoadedFromServer)
                .ToList();

            var ltlSettings = new LtlSettingsDto()
            {
                FedExCredentials = fedExCredentialsToSave
                    .Select(x => x.Model)
                    .ToList(),
                StampsCredentials = stampsCredentialsToSave
                    .Select(x => x.Model)
                    .ToList(),
                UPSCredentials = upsCredentialsToSave
                    .Select(x => x.Model)
                    .ToList()
            };

            // The flags are updated only after this await completes; if Save throws, the rows keep
            // their old flags.
            await _ltlSettingsService.Save(ltlSettings).ShowLoading(Wait);

            // Marking saved rows as loaded keeps them in later saves even if they are cleared to
            // an unconfigured state afterwards.
            foreach (var credential in fedExCredentialsToSave)
            {
                credential.WasLoadedFromServer = true;
            }

            foreach (var credential in stampsCredentialsToSave)
            {
                credential.WasLoadedFromServer = true;
            }

            foreach (var credential in upsCredentialsToSave)
            {
                credential.WasLoadedFromServer = true;
            }

            // Cleared flags are reset on every row, not only on the saved ones, because a cleared
            // row has now either been sent or matched nothing to send.
            foreach (var credential in FedExCredentials)
            {
                credential.WasExplicitlyCleared = false;
            }

            foreach (var credential in StampsCredentials)
            {
                credential.WasExplicitlyCleared = false;
            }

            foreach (var credential in UPSCredentials)
            {
                credential.WasExplicitlyCleared = false;
            }

            return true;
        }

        #endregion

        #region Protected Methods

        protected override async Task<bool> InitializeInternal()
        {
            // Base initialization is awaited first, so the load below starts only after it
            // finishes.
            await base.InitializeInternal().ShowLoading(Wait);

            var result = await _ltlSettingsService.Load().ShowLoading(Wait);
            Carriers = result.Carriers;
            // The first carrier is preselected so the carrier-dependent commands are usable right
            // after loading.
            SelectedCarrier = Carriers.FirstOrDefault();

            var stampsCredentials = new List<LtlStampsCredentialsViewModel>();
            foreach (var stampsCredentialsDto in result.StampsCredentials)
            {
                // Each loaded DTO is wrapped in a new row view model that points back to this view
                // model and is flagged as loaded, so SaveInternal keeps sending it.
                var stampsCredentialsViewModel = DependencyLocatorBase.Initialize<LtlStampsCredentialsViewModel>();
                stampsCredentialsViewModel.ParentViewModel = this;
                stampsCredentialsViewModel.Model = stampsCredentialsDto;
                stampsCredentialsViewModel.WasLoadedFromServer = true;
                stampsCredentials.Add(stampsCredentialsViewModel);
            }

            // The collection is replaced as a whole rather than filled item by item, so a single
            // property change notification is raised.
            StampsCredentials = new ObservableRangeCollection<LtlStampsCredentialsViewModel>(stampsCredentials);

            var fedExCredentials = new List<LtlFedExCredentialsViewModel>();
            foreach (var fedExCredentialsDto in result.FedExCredentials)
            {
                var fedExCredentialsViewModel = DependencyLocatorBase.Initialize<LtlFedExCredentialsViewModel>();
                fedExCredentialsViewModel.ParentViewModel = this;
                fedExCredentialsViewModel.Model = fedExCredentialsDto;
                fedExCredentialsViewModel.WasLoadedFromServer = true;
                fedExCredentials.Add(fedExCredentialsViewModel);
            }

            FedExCredentials = new ObservableRangeCollection<LtlFedExCredentialsViewModel>(fedExCredentials);

            var upsCredentials = new List<LtlUPSCredentialsViewModel>();
            foreach (var upsCredentialsDto in result.UPSCredentials)
            {
                var upsCredentialsViewModel = DependencyLocatorBase.Initialize<LtlUPSCredentialsViewModel>();
                upsCredentialsViewModel.ParentViewModel = this;
                upsCredentialsViewModel.Model = upsCredentialsDto;
                upsCredentialsViewModel.WasLoadedFromServer = true;
                upsCredentials.Add(upsCredentialsViewModel);
            }

            UPSCredentials = new ObservableRangeCollection<LtlUPSCredentialsViewModel>(upsCredentials);

            // Runs with the current SelectedWarehouse, which is null on a fresh screen, so the
            // default rows are selected and created if absent.
            await FilterCredentials();

            return true;
        }

        /// <summary>
        /// Selects the <see cref="FedExCredentials"/>, <see cref="StampsCredentials"/>, and <see cref="UPSCredentials"/>
        /// entries of the selected warehouse, creating them when missing.
        /// </summary>
        private async Task FilterCredentials()
        {
            //FedEx---
            var fedExCredential = FedExCredentials.FirstOrDefault(x => x.Model.WarehouseId == SelectedWarehouse?.Id);
            // A row created here is not flagged as loaded and has no data, so SaveInternal ignores
            // it until it is configured or cleared.
            if (fedExCredential == null)
            {
                fedExCredential = DependencyLocatorBase.Initialize<LtlFedExCredentialsViewModel>();
                fedExCredential.ParentViewModel = this;
                fedExCredential.Model = new FedExCredentialsDto()
                {
                    WarehouseId = SelectedWarehouse?.Id
                };

                FedExCredentials.Add(fedExCredential);
            }

            SelectedFedExCredential = fedExCredential;

            //Stamps---
            var stampsCredential = StampsCredentials.FirstOrDefault(x => x.Model.WarehouseId == SelectedWarehouse?.Id);
            if (stampsCredential == null)
            {
                stampsCredential = DependencyLocatorBase.Initialize<LtlStampsCredentialsViewModel>();
                stampsCredential.ParentViewModel = this;
                stampsCredential.Model = new StampsCredentialsDto()
                {
                    WarehouseId = SelectedWarehouse?.Id
                };

                StampsCredentials.Add(stampsCredential);
            }

            SelectedStampsCredential = stampsCredential;

            //UPS---
            var upsCredential = UPSCredentials.FirstOrDefault(x => x.Model.WarehouseId == SelectedWarehouse?.Id);
            if (upsCredential == null)
            {
                upsCredential = DependencyLocatorBase.Initialize<LtlUPSCredentialsViewModel>();
                upsCredential.ParentViewModel = this;
                upsCredential.Model = new UPSCredentialsDto()
                {
                    WarehouseId = SelectedWarehouse?.Id
                };

                UPSCredentials.Add(upsCredential);
            }

            SelectedUPSCredential = upsCredential;

           // Requested after all three rows are selected; the URL depends only on the carrier type
           // and the selected warehouse id, null for the default row.
           var callbackUrl = await _authCodeCallbackService.GetCallbackUrl(CarrierType.UPS, SelectedWarehouse?.Id);
           UPSCallbackUrl = callbackUrl;
        }

        #endregion

        #region Private Methods

        private bool CanTestLabel()
        {
            // Passing null is harmless because CanSave ignores its argument.
            return CanSave(null) &&
                   SelectedCarrier != null;
        }

        /// <summary>
        /// Saves the carrier's test label to a temporary file and opens it.
        /// </summary>
        private async Task OpenTestLabel(CarrierType carrierType)
        {
            // The file name depends only on the carrier type, e.g. TestLabel_UPS.pdf, so each run
            // overwrites the previous label for that carrier (File.Create truncates an existing
            // file).
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"TestLabel_{carrierType}.pdf");
            await using (var label = await _ecommerceShippingScheduleService.GenerateTestLabel(carrierType).ShowLoading(Wait))
            await using (var file = System.IO.File.Create(path))
            {
                // The label stream and the file are both disposed when this block ends, so the
                // file is fully written and closed before OpenFile is called.
                await label.CopyToAsync(file);
            }

            _dialogHelper.OpenFile(path);
        }

        /// <summary>
        /// async void: it is run by the command and not awaited, so an exception here is not
        /// returned to any caller.
        /// </summary>
        private async void TestLabel()
        {
            if (!CanTestLabel())
            {
                return;
            }

            // The settings are saved first so the label is generated from what was just saved;
            // false means the user chose to go back and fix an invalid row.
            if (!await SaveInternal())
            {
                return;
            }

            if (SelectedCarrier.Type == CarrierType.UPS)
            {
                await OpenTestLabel(CarrierType.UPS);
            }
            else
            {
                // Yes means a label-only test: for the carriers other than UPS a Yes answer ends
                // the command without printing.
                var labelOnly = _messageDialog.Show(Dictionary.m_ltlDialogTypeMessage,
                    MessageType.Info, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes;

                //shipment service with label only is deprecated
                if (labelOnly)
                {
                    return;
                }
                // Carrier types other than Stamps and FedEx reach this switch and produce no
                // label.
                switch (SelectedCarrier.Type)
                {
                    case CarrierType.Stamps:
                        await OpenTestLabel(CarrierType.Stamps);
                        break;
                    case CarrierType.FedEx:
                        await OpenTestLabel(CarrierType.FedEx);
                        break;
                }
            }
        }

        private async void Save(BaseChildControl window)
        {
            // The inherited-account hints refresh only after a completed save, so they reflect
            // what has actually been saved.
            if (await SaveInternal())
            {
                RaiseInheritedUPSCredentialChanged();
            }
        }

        private bool CanShowLogs()
        {
            if (SelectedCarrier == null) return false;
            // A carrier without an id has no logs to show, so the command stays disabled.
            return SelectedCarrier.Id.HasValue;
        }

        protected override void DestroyInternal()
        {
            // The panel is destroyed and the reference dropped before base teardown; the null
            // check lets this run safely a second time.
            if(TransactionLogsDetailedPanel != null)
            {
                TransactionLogsDetailedPanel.Destroy();
                TransactionLogsDetailedPanel = null;
            }

            base.DestroyInternal();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // The name filter is passed to the warehouse service; the paging fields of the same
            // filter are read below.
            var warehouses = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            // Skip of zero means a new search, so the list is replaced. For example, Skip 0
            // returning 20 warehouses replaces the list, and Skip 20 returning none appends
            // nothing and returns false.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            // Returns false on an empty page, which tells the caller there is nothing more to
            // load.
            return warehouses.Any();
        }

        private void Clear()
        {
            // Nothing is cleared, and no prompt is shown, without a selected carrier.
            if (SelectedCarrier == null) return;

            if (_messageDialog.Show(Dictionary.m_ltlSettingsConfirmClearCarrier,
                    MessageType.Info, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            // Only the selected carrier's row for the current warehouse is reset; the new model
            // keeps that warehouse id so FilterCredentials and SaveInternal still match it to the
            // same warehouse.
            switch (SelectedCarrier.Type)
            {
                case CarrierType.FedEx:
                    //A fresh Model is recreated to prevent any hidden or lingering client ID data bleeding into an unsaved state
                    SelectedFedExCredential.Model = new FedExCredentialsDto()
                    {
                        WarehouseId = SelectedWarehouse?.Id
                    };
                    // Without this flag an unconfigured row that was never loaded would be left
                    // out of the save, and the clear would not reach the server.
                    SelectedFedExCredential.WasExplicitlyCleared = true;
                    // The row's Model is swapped for a new object, so its bindings are refreshed
                    // in one call.
                    SelectedFedExCredential.RaisePropertiesChanged();
                    break;
                case CarrierType.Stamps:
                    SelectedStampsCredential.Model = new StampsCredentialsDto()
                    {
                        WarehouseId = SelectedWarehouse?.Id
                    };
                    SelectedStampsCredential.WasExplicitlyCleared = true;
                    SelectedStampsCredential.RaisePropertiesChanged();
                    break;
                case CarrierType.UPS:
                    SelectedUPSCredential.Model = new UPSCredentialsDto()
                    {
                        WarehouseId = SelectedWarehouse?.Id
                    };
                    // For UPS the cleared row may be the default account that other rows show as
                    // inherited; those hints are refreshed only after a save.
                    SelectedUPSCredential.WasExplicitlyCleared = true;
                    SelectedUPSCredential.RaisePropertiesChanged();
                    break;
            }
        }

        #endregion
    }
}
