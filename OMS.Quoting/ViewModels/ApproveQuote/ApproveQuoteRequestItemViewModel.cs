/*
 * Holds one requested item row of the quote approval screen: it wraps an
 * ApproveTenderOrderItemModel, exposes its fields as bindable properties, and keeps the item's
 * vendor list, a filtered view of it, the selected vendors and the price level choices. Map must
 * run first, because it sets Model, the vendors and the price levels that the other members read.
 * ParentViewModel must also be set before Selected, Qty, SelectedPriceLevelRate or the
 * selected-vendor collection change, because those paths call into it without a null check. Those
 * changes flow upward, so the parent can recompute totals, re-sort vendors and refresh command
 * states.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models.Pricing;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;

namespace OMS.Quoting.ViewModels.ApproveQuote
{
    /// <summary>
    /// Most scalar properties read from and write to Model through SetProperty, so binding updates
    /// and model state stay in step.
    /// </summary>
    public class ApproveQuoteRequestItemViewModel : EditViewModel<ApproveTenderOrderItemModel>, ISelectableItemViewModel
    {
        private readonly INavigationExplorer _navigationExplorer;
        private bool _selected;
        private ObservableRangeCollection<ApproveVendorQuoteViewModel> _selectedVendors;
        private ObservableRangeCollection<ApproveVendorQuoteViewModel> _vendors;
        private ObservableRangeCollection<PriceLevelRateViewModel> _priceLevelRates;
        private PriceLevelRateViewModel _selectedPriceLevelRate;
        private ApproveVendorQuoteViewModel _selectedVendor;
        /// <summary>
        /// Held weakly, so this row does not keep the parent screen alive; ParentViewModel returns
        /// null if it was never set or has been collected.
        /// </summary>
        private WeakReferenceEx<ApproveQuoteEditViewModel> _parentViewModel;

        public ApproveQuoteRequestItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, INavigationExplorer navigationExplorer)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _selectedVendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>();
            // A weak event subscription on the collection created here. A collection assigned
            // later through the SelectedVendors setter is not subscribed, so its changes do not
            // reach OnSelectedVendorsCollectionChanged.
            CollectionChangedEventManager.AddHandler(_selectedVendors, OnSelectedVendorsCollectionChanged);
        }

        public DelegateCommand OpenPurchaseOrderListCommand => GetCommand<DelegateCommand>(() => OpenPurchaseOrderListCommand, OpenPurchaseOrderList);
        public ApproveQuoteEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ApproveQuoteEditViewModel>(value);
        }

        public ApproveVendorQuoteViewModel SelectedVendor
        {
            set
            {
                // SetProperty returns true only when the value actually changes, so contact cards
                // load once per newly chosen vendor and not when it is cleared to null.
                if (SetProperty(() => SelectedVendor, ref _selectedVendor, value))
                {
                    value?.LoadVendorContactCards();
                }
            }
            get => _selectedVendor;
        }
        
        public ObservableRangeCollection<ApproveVendorQuoteViewModel> SelectedVendors
        {
            set => SetProperty(() => SelectedVendors, ref _selectedVendors, value);
            get => _selectedVendors;
        }
        
        public ObservableRangeCollection<ApproveVendorQuoteViewModel> Vendors
        {
            set => SetProperty(() => Vendors, ref _vendors, value);
            get => _vendors;
        }
        
        public ICollectionView VisibleQuoteRequestItemVendors { set; get; }
        public ApproveVendorQuoteItemViewModel VendorQuoteItem { private set; get; }
        public bool Selected
        {
            set
            {
                if (SetProperty(() => Selected, ref _selected, value))
                {
                    // The parent re-evaluates row selection, every vendor refreshes its bound
                    // properties, and commands re-check whether they can run.
                    ParentViewModel.RequestedItemsSelectionChanged();
                    ParentViewModel.Vendors.ForEach(x => x.RaisePropertiesChanged());
                    ParentViewModel.RaiseCanExecuteChanged();
                }
            }
            get => _selected;
        }

        public string DisplayItemName
        {
            get
            {
                // Returns an empty string when there is no parent yet or the display mode matches
                // none of the four cases.
                if (ParentViewModel is not null)
                {
                    switch (ParentViewModel.ItemNameDisplayMode)
                    {
                        case ItemNameDisplayMode.ShowItemName:
                            return Model.ItemName;

                        case ItemNameDisplayMode.ShowSku:
                            return Model.SKUNumber;

                        case ItemNameDisplayMode.ShowSkuAndItemName:
                            // The ShowSkuAndItemName case puts the name and SKU on two lines, for
                            // example "Bolt" and then "B-100".
                            return Model.ItemName + Environment.NewLine + Model.SKUNumber;

                        case ItemNameDisplayMode.ItemDescription:
                            return Model.Description;
                    }
                }
                return string.Empty;
            }

        }

        public string ItemName { set => SetProperty(() => ItemName, () => Model.ItemName, Model, value); get => Model.ItemName; }
        public string Description { set => SetProperty(() => Description, () => Model.Description, Model, value); get => Model.Description; }
        public string UnitOfMeasureAbbreviation { set => SetProperty(() => UnitOfMeasureAbbreviation, () => Model.UnitOfMeasureAbbreviation, Model, value); get => Model.UnitOfMeasureAbbreviation; }
        public long? UnitOfMeasureId { set => SetProperty(() => UnitOfMeasureId, () => Model.UnitOfMeasureId, Model, value); get => Model.UnitOfMeasureId; }        

        /// <summary>
        /// Validation runs in Order sequence, so a missing quantity is reported before the minimum
        /// check; any value below 0.001, including 0, fails.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "The quantity should be greater than zero")]
        public decimal? Qty
        {
            set
            {
                // The bound value is stored in Model.OriginalQty. On a real change, DisplayPrice
                // is re-raised on each item of each parent vendor, and then the parent re-sorts
                // its vendors.
                if (SetProperty(() => Qty, () => Model.OriginalQty, Model, value))
                {
                    ParentViewModel.Vendors.SelectMany(c => c.VendorItems).ToList().ForEach(c => c.RaisePropertyChanged(nameof(ApproveVendorQuoteItemViewModel.DisplayPrice)));
                    ParentViewModel.SortVendors();
                }
            }
            get => Model.OriginalQty;
        }

        public long? Id
        {
            get => Model.Id;
        }
        public long ItemId { get => Model.ItemId; }

        public long? SaleOrderItemId
        {
            get => Model.SaleOrderItemId;
            set => Model.SaleOrderItemId = value;
        }
        public bool HasPurchaseOrder { set => SetProperty(() => HasPurchaseOrder, () => Model.HasPurchaseOrder, Model, value); get => Model.HasPurchaseOrder; }
        public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates
        {
            set => SetProperty(() => PriceLevelRates, ref _priceLevelRates, value);
            get => _priceLevelRates;
        }
        public PriceLevelRateViewModel SelectedPriceLevelRate
        {
            set
            {
                // The type is copied from the new rate, and the rate is written through
                // SetCustomerRate rather than the CustomerRate setter. That way the setter cannot
                // re-derive PriceLevelType, for instance to Custom. Vendor items for this sale
                // order item are then recalculated.
                if (SetProperty(() => SelectedPriceLevelRate, ref _selectedPriceLevelRate, value))
                {
                    //write on nav item the price level type selected
                    PriceLevelType = SelectedPriceLevelRate.PriceLevelType;
                    SetCustomerRate(SelectedPriceLevelRate.Rate);
                    UpdateVendorCustomerRates();
                }
                
            }
            get => _selectedPriceLevelRate;
        }
        public string VendorName
        {
            get => Model.VendorName;
        }
        public string FullVendorName
        {
            get => Model.FullVendorName;
        }
        public decimal? CustomerRate
        {
            set
            {
                // The previous value is read before SetProperty overwrites the model.
                decimal? prevValue = CustomerRate;
                if (SetProperty(() => CustomerRate, () => Model.CustomerRate, Model, value) && prevValue.HasValue && prevValue.Value != 0)
                {
                    // The type is re-derived only when a real change replaces a non-null, non-zero
                    // rate. Example: from 10 to 12, where no level has rate 12, the type becomes
                    // PriceLevelCustom; from 10 to a value equal to level B's rate, it becomes
                    // PriceLevelB. A first set from null or 0 leaves the type unchanged.
                    PriceLevelType = PriceLevelRates?.FirstOrDefault(x => x.Rate == value)?.PriceLevelType ?? PriceLevelType.PriceLevelCustom;
                }
            }
            get => Model.CustomerRate;
        }

        public bool CanChangeCustomerRate
        {
            // Counts the selected vendor items for this ItemId across all vendors. For example,
            // one selected item each at two vendors gives 2, so the rate is locked. Vendors is
            // null until Map runs.
            get => Vendors.Sum(v => v.VendorItems.Count(c => c.ItemId == ItemId && c.IsSelected)) <= 1;
        }
        public PriceLevelType PriceLevelType { set => SetProperty(() => PriceLevelType, () => Model.PriceLevelType, Model, value); get => Model.PriceLevelType; }
        
        /// <summary>
        /// Line Number
        /// </summary>
        public int Index
        {
            get => Model.Index;
        }
        public string RateInfoMessage { set; get; }
        public string CostWarningMessage { set; get; }

        public bool IsParentLockedItem { set => SetProperty(() => IsParentLockedItem,() => Model.IsParentLockedItem, Model, value); get => Model.IsParentLockedItem; }
        public bool IsAssemblyChild { set => SetProperty(() => IsAssemblyChild, () => Model.IsAssemblyChild, Model, value); get => Model.IsAssemblyChild; }
        public bool IsHeader { set => SetProperty(() => IsHeader, () => Model.IsHeader, Model, value); get => Model.IsHeader; }

        public decimal? LastMarginPercent
        {
            set => SetProperty(() => LastMarginPercent, () => Model.LastMarginPercent, Model, value);
            get => Model.LastMarginPercent;
        }

        public decimal? LastMarkupPercent
        {
            set => SetProperty(() => LastMarkupPercent, () => Model.LastMarkupPercent, Model, value);
            get => Model.LastMarkupPercent;
        }

        public void Map(ApproveTenderOrderItemModel model, List<ApproveVendorQuoteViewModel> vendors, List<PriceLevelRateModel> priceLevelRates, PriceLevelType priceLevelType)
        {
            // Model is assigned first because the notifications raised below read their values
            // from it.
            Model = model;
            PriceLevelRates = MapPriceLevels(priceLevelRates);
            // The backing field is written directly so the SelectedPriceLevelRate setter's effects
            // (type overwrite, rate write, vendor recalculation) do not run during mapping; only
            // the change notice is raised.
            _selectedPriceLevelRate = PriceLevelRates.FirstOrDefault(c => c.PriceLevelType == priceLevelType);
            RaisePropertyChanged(nameof(SelectedPriceLevelRate));
            // SelectedPriceLevelRate is null when no rate in PriceLevelRates has the requested
            // level type, so the requested level type is kept; the fallback list from MapPriceLevels always
            // holds all four levels.
            PriceLevelType = SelectedPriceLevelRate?.PriceLevelType ?? priceLevelType;
            
            Vendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>(vendors);
            // The default view is shared by every binding to this collection. Its filter hides
            // vendors whose IsVisible is false when the view is built or refreshed.
            VisibleQuoteRequestItemVendors = CollectionViewSource.GetDefaultView(Vendors);
            VisibleQuoteRequestItemVendors.Filter = vendor => ((ApproveVendorQuoteViewModel)vendor).IsVisible;

            RaisePropertyChanged(() => VisibleQuoteRequestItemVendors);
            RaisePropertyChanged(() => CustomerRate);
            RaisePropertyChanged(() => Qty);
        }

        public void SetCustomerRate(decimal? rate)
        {
            Model.CustomerRate = rate;
            RaisePropertyChanged(nameof(CustomerRate));
        }

        /// <summary>
        /// A null list yields the four fallback levels, each built from a model with no Rate; an
        /// empty list yields an empty collection.
        /// </summary>
        private ObservableRangeCollection<PriceLevelRateViewModel> MapPriceLevels(List<PriceLevelRateModel> models)
        {
            if (models is not null)
            {
                return new ObservableRangeCollection<PriceLevelRateViewModel>(models.Select(MapPriceLevelViewModel));
            }
            else
            {
                ObservableRangeCollection<PriceLevelRateViewModel> collection = new ObservableRangeCollection<PriceLevelRateViewModel>();

                collection.Add(MapPriceLevelViewModel(new PriceLevelRateModel() { PriceLevelType = PriceLevelType.PriceLevelA }));
                collection.Add(MapPriceLevelViewModel(new PriceLevelRateModel() { PriceLevelType = PriceLevelType.PriceLevelB }));
                collection.Add(MapPriceLevelViewModel(new PriceLevelRateModel() { PriceLevelType = PriceLevelType.PriceLevelC }));
                collection.Add(MapPriceLevelViewModel(new PriceLevelRateModel() { PriceLevelType = PriceLevelType.PriceLevelCustom }));

                return collection;
            }
        }

        /// <summary>
        /// The parent reference is dropped before base teardown runs.
        /// </summary>
        protected override void DestroyInternal()
        {
            ParentViewModel = null;
            base.DestroyInternal();
        }

        private PriceLevelRateViewModel MapPriceLevelViewModel(PriceLevelRateModel model)
        {
            // Each call resolves a new view model from the container and initializes it before
            // assigning its Model.
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PriceLevelRateViewModel>();
            viewModel.Initialize();
            viewModel.Model = new SellingItemPriceLevelModel
            {
                SalesPrice = (decimal)model.Rate.GetValueOrDefault(),
                PriceLevelType = model.PriceLevelType
            };
            return viewModel;
        }

        /// <summary>
        /// Uses the first selected vendor whose model has an Id, then looks up that vendor's item
        /// by ItemId and unit of measure. VendorQuoteItem is null when there is no such vendor.
        /// </summary>
        private void FindVendorQuoteItem()
        {
            SelectedVendor = SelectedVendors.FirstOrDefault(c => c.Model.Id != null);
            VendorQuoteItem = SelectedVendor?.GetItem(ItemId, UnitOfMeasureId);
        }

        /// <summary>
        /// Runs on every change to the selected-vendor collection, including a clear. It
        /// re-resolves the vendor item before the parent recalculates totals.
        /// </summary>
        private void OnSelectedVendorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FindVendorQuoteItem();

            ParentViewModel.CalculateTotal();
            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Does nothing for rows without a sale order item. Otherwise the Id is placed in the
        /// shared ViewParams under "Id" before the dialog opens, so it is in place when the dialog
        /// is shown.
        /// </summary>
        private void OpenPurchaseOrderList()
        {
            if (SaleOrderItemId == null)
            {
                return;
            }
            ViewParams["Id"] = SaleOrderItemId.Value;
            _navigationExplorer.ShowPurchaseOrderListDialog(this.ItemName);
        }

        /// <summary>
        /// Being async void, the SelectedPriceLevelRate setter returns before this finishes, and
        /// its exceptions do not reach the setter. When SaleOrderItemId is null, items whose
        /// SaleOrderItemId is also null match.
        /// </summary>
        private async void UpdateVendorCustomerRates()
        {
            foreach(var vendor in ParentViewModel.Vendors)
            {
                foreach (var vendorItem in vendor.VendorItems.Where(x => x.SaleOrderItemId == SaleOrderItemId))
                {
                    // Each item's margin update is awaited before its customer rate is
                    // recalculated, and items are processed one at a time.
                    await vendorItem.UpdateCurrentMargin();
                    vendorItem.RecalculateCustomerRate(false);
                }
            }
        }
    }
}
