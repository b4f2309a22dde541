/*
 * Runs a popup in which the user splits one item's quantity across lot rows, then finds or creates
 * the lots and hands the result back to the caller. InitializeInternal reads the caller's
 * parameters from ViewParams and the company settings, builds one row per incoming packing item
 * and pads the list with blank rows, then calls QtyChanged to set the totals. Each row gets this
 * view model as its ParentViewModel, and QtyChanged keeps LotQty and row validation in step with
 * the row list. ApplyAsync looks up typed lot names that have no selected lot and saves the lots
 * in bulk. It then builds output packing items and stores them in ViewParams["OutputParameter"]
 * before closing the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Packing.Lots
{
    public class AddLotToOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Least number of rows the popup opens with; see the padding step in InitializeInternal.
        /// </summary>
        private const int ItemsCount = 10;
        private readonly FreightPackingService _freightPackingService;
        private decimal _totalUnits;
        private decimal _lotQty;
        private ObservableRangeCollection<AddLotToOrderItemViewModel> _items;
        private AddLotToOrderItemViewModel? _selectedItem;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ItemService _itemService;
        public AddLotToOrderViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            FreightPackingService freightPackingService,
            CompanySettingsProvider companySettingsProvider,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            ItemService itemService) : base(navigationManager, messenger, viewParams)
        {
            this._freightPackingService = freightPackingService;
            this._items = new ObservableRangeCollection<AddLotToOrderItemViewModel>();
            this._companySettingsProvider = companySettingsProvider;
            this._formBuilderSettingsManager = formBuilderSettingsManager;
            this._itemService = itemService;
        }

        public DelegateCommand DeleteCommand =>
           GetCommand(() => this.DeleteCommand, Delete, CanDelete);

        /// <summary>
        /// ApplyAsync is started with Forget, so the command returns before the lookup and save
        /// finish; the window is closed from inside ApplyAsync.
        /// </summary>
        public DelegateCommand ApplyCommand =>
         GetCommand<DelegateCommand, BaseChildControl>(() => this.ApplyCommand, (window) => this.ApplyAsync(window).Forget(), this.CanApply);

        public long? WarehouseId { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public long? InventoryLocationId { get; set; }

        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public int? RowNumber { get; set; }

        public decimal TotalUnits
        {
            get => this._totalUnits;
            set
            {
                this._totalUnits = value;
                this.RaisePropertyChanged(() => this.TotalUnits);
            }
        }

        public decimal LotQty
        {
            get => this._lotQty;
            set
            {
                this._lotQty = value;
                this.RaisePropertyChanged(() => this.LotQty);
            }
        }

        public bool NegativeAdjustment { get; set; }

        public bool AllowUpdateTotalUnits { get; set; }

        public bool AllowGreaterQty { get; set; }

        public ObservableRangeCollection<AddLotToOrderItemViewModel> Items
        {
            get => this._items;
            set
            {
                this._items = value;
                this.RaisePropertyChanged(() => this.Items);
            }
        }

        public AddLotToOrderItemViewModel? SelectedItem
        {
            get => this._selectedItem;
            set
            {
                this._selectedItem = value;
                this.RaisePropertyChanged(() => this.SelectedItem);
            }
        }

        public IList<PackingItemBase>? PackingItems { get; set; }

        public bool CanEdit { get; set; }

        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        public bool AutomaticallyRoundUpQty { get; set; }

        public bool AllowEditQtyForPackagedItemInManageLotPopup { get; set; }

        public CartonCBMRuleDto PackageRule { get; set; }

        public bool IsCustomerCredit { get; set; }

        public decimal TotalUnitsOnPallets()
        {
            // Only non-empty rows count and a null Qty counts as zero; QtyChanged, QtyValid and
            // ShowLotItemError sum the rows by the same rule.
            return this.Items.Where(x => !x.IsEmptyItem).Sum(x => x.Qty.GetValueOrDefault());
        }

        /// <summary>
        /// Keeps a blank row available for typing: if any empty row already exists nothing is
        /// added, otherwise one new blank row is appended.
        /// </summary>
        public void CheckEmptyItems()
        {
            if (this.Items.Any(x => x.IsEmptyItem))
            {
                return;
            }

            var item = GenerateItem();

            this.Items.Add(item);
        }

        /// <summary>
        /// Call after any row quantity change or row removal: LotQty is recomputed from non-empty
        /// rows, each of them revalidates its Qty and raises ErrorsChanged, and ShowLotItemError is
        /// announced because it is computed and has no setter of its own.
        /// </summary>
        public void QtyChanged()
        {
            var items = this.Items.Where(x => !x.IsEmptyItem).ToList();

            this.LotQty = items.Sum(x => x.Qty.GetValueOrDefault());

            foreach (var item in items)
            {
                item.Validate(() => item.Qty);
                item.RaiseErrorsChanged();
            }

            this.RaisePropertyChanged(() => this.ShowLotItemError);
        }

        /// <summary>
        /// Compares magnitudes, so negative quantities are checked by size: with TotalUnits 5, rows
        /// summing to -5 pass and rows summing to -6 fail. A null Items list counts as valid.
        /// </summary>
        public bool QtyValid()
        {
            if (this.Items == null)
            {
                return true;
            }

            return Math.Abs(this.Items.Where(x => !x.IsEmptyItem).Sum(x => x.Qty.GetValueOrDefault())) <= Math.Abs(this.TotalUnits);
        }

        public bool ShowUnitsPerCases { get; set; }

        public bool ShowNumOfCases { get; set; }

        public bool IsLotNumberedItem { get; set; }

        /// <summary>
        /// Never shown for negative adjustments or items that are not lot numbered. With
        /// AllowGreaterQty only a shortfall is an error: for a total of 10, rows summing to 12 pass
        /// and 8 fails. Otherwise any mismatch in magnitude is an error.
        /// </summary>
        public bool ShowLotItemError
        {
            get
            {
                if (this.NegativeAdjustment)
                {
                    return false;
                }

                if (!this.IsLotNumberedItem)
                {
                    return false;
                }

                if (this.AllowGreaterQty)
                {
                    return Math.Abs(this.Items.Where(x => !x.IsEmptyItem).Sum(x => x.Qty.GetValueOrDefault())) < Math.Abs(this.TotalUnits);
                }

                return Math.Abs(this.Items.Where(x => !x.IsEmptyItem).Sum(x => x.Qty.GetValueOrDefault())) != Math.Abs(this.TotalUnits);
            }
        }   

        /// <summary>
        /// Quantity stays editable whenever the company setting allows editing packaged quantities
        /// in this popup; otherwise it is locked only when rounding up is on and a package rule was
        /// passed in.
        /// </summary>
        public bool QtyDisabled => this.AllowEditQtyForPackagedItemInManageLotPopup ? false : this.AutomaticallyRoundUpQty && this.PackageRule != null;

        public bool CanChangeQty => !this.QtyDisabled;

        protected override async Task<bool> InitializeInternal()
        {
            // Company settings are awaited first because several flags below come from them, and
            // all inputs of QtyDisabled are set before CanChangeQty is announced.
            this.Wait(true);

            var companySettings = await this._companySettingsProvider.Get();
            this.PackingItems = this.ViewParams.Get<IList<PackingItemBase>>("InputModel");
            this.WarehouseId = this.ViewParams.Get<long?>("WarehouseId");
            this.InventoryLocationId = this.ViewParams.Get<long?>("InventoryLocationId");
            this.ItemId = this.ViewParams.Get<long?>("ItemId");
            this.NegativeAdjustment = this.ViewParams.Get<bool>("NegativeAdjustment");
            this.ExpirationDate = this.ViewParams.Get<DateTime?>("ExpirationDate");
            this.AllowUpdateTotalUnits = this.ViewParams.Get<bool>("AllowUpdateTotalUnits");
            this.RowNumber = this.ViewParams.Get<int?>("RowNumber");
            this.DoNotRecalculateQtyAfterUnitPerCaseUpdated = companySettings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
            this.AutomaticallyRoundUpQty = companySettings.AutomaticallyRoundUpQty;
            this.AllowEditQtyForPackagedItemInManageLotPopup = companySettings.AllowEditQtyForPackagedItemInManageLotPopup;
            this.PackageRule = this.ViewParams.Get<CartonCBMRuleDto>("PackageRule");
            this.IsCustomerCredit = this.ViewParams.Get<bool>("IsCustomerCredit");
            this.RaisePropertyChanged(() => this.CanChangeQty);

            // A missing TotalUnits parameter becomes 0.
            this.TotalUnits = this.ViewParams.Get<decimal?>("TotalUnits") ?? 0;
            this.CanEdit = this.ViewParams.Get<bool>("CanEdit");

            this.RaisePropertyChanged(() => this.CanEdit);

            // Each column shows only when the form builder settings list the scanning workflow
            // among its display options; a null anywhere in the chain gives false.
            this.ShowUnitsPerCases = this._formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.ScanningWorkflow) == true;
            this.RaisePropertyChanged(() => this.ShowUnitsPerCases);

            this.ShowNumOfCases = this._formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.ScanningWorkflow) == true;
            this.RaisePropertyChanged(() => this.ShowNumOfCases);

            // A null ItemId is passed to the lookup as 0.
            this.IsLotNumberedItem = await this._itemService.IsLotNumberedItem(this.ItemId ?? 0);
            this.ItemName = await this._itemService.GetItemName(this.ItemId);
            this.RaisePropertyChanged(() => this.ItemName);

            var list = new List<AddLotToOrderItemViewModel>();

            if (this.PackingItems?.Count > 0)
            {
                foreach (var packingItem in this.PackingItems)
                {
                    var item = GenerateItem(packingItem);
                    
                    list.Add(item);
                }
            }

            // Pads to ten rows but always adds at least one blank row: 3 incoming items get 7
            // blank rows, and 12 incoming items still get one.
            var count = Math.Max(AddLotToOrderViewModel.ItemsCount - list.Count, 1);

            for (var i = 0; i < count; i++)
            {
                var item = GenerateItem();
                list.Add(item);
            }

            this.Wait(false);

            // The whole list is assigned at once, so the Items setter raises a single change;
            // QtyChanged then sets LotQty from the incoming rows.
            this.Items = new ObservableRangeCollection<AddLotToOrderItemViewModel>(list);

            this.QtyChanged();

            await base.InitializeInternal();

            return true;
        }

        /// <summary>
        /// A row is resolved from the container and linked to this parent. Its Model is the
        /// DeepClone result of the incoming item, or a new PackingItemBase for a blank row.
        /// Initialize is started without awaiting, so the row may still be loading when it is
        /// returned.
        /// </summary>
        private AddLotToOrderItemViewModel GenerateItem(PackingItemBase packingItem = null)
        {
            var item = DependencyLocatorBase.Resolve<AddLotToOrderItemViewModel>();

            item.ParentViewModel = this;
            item.Model = packingItem?.DeepClone() ?? new PackingItemBase();

            item.Initialize().Forget();

            return item;
        }

        private bool CanDelete()
        {
            return this.SelectedItem != null;
        }

        private void Delete()
        {
            if (this.SelectedItem == null)
            {
                return;
            }

            // QtyChanged recomputes LotQty and row errors after the removal; this step does not
            // add a blank row.
            this.Items.Remove(this.SelectedItem);
            this.QtyChanged();
        }

        private bool CanApply(BaseChildControl window)
        {
            // Apply is enabled when every non-empty row is free of errors and either no lot
            // quantity error is shown or the caller allowed total units to be updated. Empty rows
            // are ignored entirely.
            return this.Items.Where(x => !x.IsEmptyItem).All(x => !x.HasErrors && !x.HasUnhandledErrors) && (!this.ShowLotItemError || this.AllowUpdateTotalUnits);
        }



        private async Task ApplyAsync(BaseChildControl window)
        {
            this.Wait(true);

            try
            {
                var lotsToCreate = new List<FreightPackingDto>();
                // Rows where the user typed a lot name without picking an existing lot; all such
                // names are looked up in one call.
                var wrongLotNumberNames = this.Items.Where(x => !x.IsEmptyItem && x.SelectedLotNumber == null && !string.IsNullOrEmpty(x.LotNumberName)).Select(x => x.LotNumberName).ToList();

                var lots = wrongLotNumberNames.Count > 0
                    ? await this._freightPackingService.LoadByNames(wrongLotNumberNames)
                    : new List<FreightPackingDto>();

                foreach (var item in this.Items.Where(x => !x.IsEmptyItem))
                {
                    if (item.SelectedLotNumber == null && !string.IsNullOrWhiteSpace(item.LotNumberName))
                    {
                        // A lot found by name, ignoring case, is reused with the row's expiration
                        // date; otherwise a new lot of type Lot is prepared. Both kinds go through
                        // SaveBulk, and two rows with the same typed name add two entries.
                        var lot = lots.FirstOrDefault(x => x.Name.Equals(item.LotNumberName, StringComparison.InvariantCultureIgnoreCase));

                        if (lot != null)
                        {
                            lot.ExpirationDate = item.ExpirationDate;
                            lotsToCreate.Add(lot);
                        }
                        else
                        {
                            lotsToCreate.Add(new FreightPackingDto
                            {
                                Name = item.LotNumberName,
                                ExpirationDate = item.ExpirationDate,
                                Type = FreightPackingType.Lot,
                            });
                        }
                    }
                }

                // Saved lots are matched back to rows by name in the next loop.
                var lotsToCreated = lotsToCreate.Count > 0
                    ? await this._freightPackingService.SaveBulk(lotsToCreate)
                    : new List<FreightPackingDto>();

                var outputLots = new List<PackingItemBase>();

                foreach (var item in this.Items.Where(x => !x.IsEmptyItem))
                {
                    var lot = item.SelectedLotNumber;

                    var packingItem = new PackingItemBase();
                    // A row without a selected lot takes the first saved lot whose name matches
                    // its typed name, ignoring case; a row with neither ends up with a null lot.
                    lot ??= lotsToCreated.FirstOrDefault(x => x.Name.Equals(item.LotNumberName, StringComparison.CurrentCultureIgnoreCase));

                    if (lot != null)
                    {
                        // If the caller already passed a packing item for the same lot id that no
                        // earlier row has taken, that item is reused and its fields below are
                        // overwritten. Otherwise the new item starts empty.
                        packingItem = this.PackingItems?.FirstOrDefault(x => x.FreightPacking?.Id == lot.Id && !outputLots.Any(o => ReferenceEquals(o, x)));
                    }

                    // Used when no lot was resolved or no caller item could be reused; the new
                    // item carries the lot, which may be null.
                    packingItem ??= new PackingItemBase
                    {
                        FreightPacking = lot,
                    };

                    // Row values always overwrite the item's fields, whether the item is reused or
                    // new.
                    packingItem.Qty = item.Qty;
                    packingItem.ExpirationDate = item.ExpirationDate;
                    packingItem.QtyCasePack = item.QtyCasePack;
                    packingItem.CasePack = item.CasePack;
                    packingItem.Pallet = item.SelectedPallet;
                    packingItem.InventoryLocation = item.SelectedInventoryLocation;

                    outputLots.Add(packingItem);
                }

                // The caller reads the result under this key; its order follows the non-empty
                // rows.
                this.ViewParams["OutputParameter"] = outputLots;

                if (this.AllowGreaterQty)
                {
                    // Passes the accepted total back: rows of 4 and 6 give 10.
                    this.ViewParams["AllowedGreaterQty"] = outputLots.Sum(x => x.Qty.GetValueOrDefault());
                }

                // Closing with OK and IsCancel false marks the popup as accepted. If the lookup or
                // save throws, this line is not reached and the window stays open, while the
                // finally block still clears the wait state.
                this.NavigationManager.CloseWindow(window, new CloseParameter
                {
                    IsCancel = false,
                    Result = MessageBoxResult.OK,
                });
            }
            finally
            {
                this.Wait(false);
            }
        }
    }
}
