/*
 * Exposes one invoice line's editable state for data binding, with most properties reading and
 * writing straight through to the underlying InvoiceItemModel via SetProperty. Some setters
 * cascade into other fields. Picking a price level rate rewrites price level, rate, discount and
 * totals and informs the parent invoice; a new total amount recalculates the item price; the two
 * not-trackable cost fields keep each other in step through Qty. The methods compute line tax from
 * quantity, rate, discount and either the line's tax item or the parent's rate, page item search
 * results into Items for the autocomplete, and resolve a barcode to a single item. Validation
 * rules are declared as attributes in the "Items Tab" group.
 */
using MireDex.Client.ViewModels;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Threading;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.View.Core.Controls.AutoComplete;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.PriceLevels;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Taxes;
using OMS.UnitOfMeasure.Models.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceItemViewModel : BaseOrderItemWithCustomDataViewModel<InvoiceItemModel, InvoiceViewModel>,
        IDiscountableItemModel
    {
        #region Properties

        public long? SaleOrderId
        {
            get { return Model.SaleOrderId; }
            set { SetProperty(() => SaleOrderId, () => Model.SaleOrderId, Model, value); }
        }

        public string SaleOrderNumber
        {
            get { return Model.SaleOrderNumber; }
            set { SetProperty(() => SaleOrderNumber, () => Model.SaleOrderNumber, Model, value); }
        }

        public long? PurchaseOrderId
        {
            get { return Model.PurchaseOrderId; }
            set { SetProperty(() => PurchaseOrderId, () => Model.PurchaseOrderId, Model, value); }
        }


        /// <summary>
        /// Backed by a view-model field rather than Model, so this list is not stored with the line
        /// item.
        /// </summary>
        public ObservableRangeCollection<TaxCodeDto> TaxCodes
        {
            get { return _taxCodes; }
            set { SetProperty(() => TaxCodes, ref _taxCodes, value); }
        }


        public List<BrandDto> SelectedBrands
        {
            get { return Model.Brands; }
            set { SetProperty(() => SelectedBrands, () => Model.Brands, Model, value); }
        }

        public List<NameDescriptionDto> SelectedCategories
        {
            get { return Model.Categories; }
            set { SetProperty(() => SelectedCategories, () => Model.Categories, Model, value); }
        }


        /// <summary>
        /// Plain auto-property that raises no change notification; NotNeedUnitOfMeasure is derived
        /// from it and switches off the required rule on SelectedUnitOfMeasure when units of
        /// measure are not in use.
        /// </summary>
        public bool CanUseUnitsOfMeasure { get; set; }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public bool NotNeedUnitOfMeasure => !CanUseUnitsOfMeasure;

        [RequiredRule(RuleGroup = "Items Tab", IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure))]
        public OMS.UnitOfMeasure.Models.UnitOfMeasureDto SelectedUnitOfMeasure
        {
            get { return Model.UnitOfMeasure; }
            set
            {
                // The value goes to the async SetUnitOfMeasure without being awaited, and this
                // setter never writes Model.UnitOfMeasure itself, so code reading the property
                // right after assigning it cannot rely on seeing the new unit.
                SetUnitOfMeasure(value).Forget();
            }
        }

        /// <summary>
        /// The required rule runs first; the ValidateSalesTaxItem action rule runs with Order 1 and
        /// is also applied when the value is null.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "Items Tab",
            IsDisableValidationProperty = nameof(DisableValidation))]
        [ActionRule(Action = "ValidateSalesTaxItem", ValidateNullValue = true, ErrorMessage = "Sales tax item cannot be the same as order tax item",
            Order = 1, RuleGroup = "Items Tab")]
        public SellingItemModel SelectedItem
        {
            get { return Model.Item; }
            set
            {
                // Same fire-and-forget pattern as SelectedUnitOfMeasure; callers that must wait
                // for the item to be applied use SetItem instead.
                SetSelectedItem(value).Forget();
            }
        }

        public int OpenUserTasksCount
        {
            get { return Model.OpenUserTasksCount; }
            set
            {
                SetProperty(() => OpenUserTasksCount, () => Model.OpenUserTasksCount, Model,
                    value);
            }
        }

        public PriceLevelType PriceLevelType
        {
            get
            {
                return Model.PriceLevelType;
            }
            set
            {
                SetProperty(() => PriceLevelType, () => Model.PriceLevelType, Model, value);
            }
        }

        public ObservableRangeCollection<PriceLevelRateViewModel> PriceLevelRates
        {
            get { return _priceLevelRates; }
            set { SetProperty(() => PriceLevelRates, ref _priceLevelRates, value); }
        }

        public PriceLevelRateViewModel SelectedPriceLevelRate
        {
            get { return _selectedPriceLevelRate; }
            set
            {
                var changed = SetProperty(() => SelectedPriceLevelRate, ref _selectedPriceLevelRate, value);

                // Only a real change to a non-null rate is acted on; clearing the selection leaves
                // the price level, rate and discount as they were.
                if (changed && SelectedPriceLevelRate != null)
                {
                    PriceLevelType = SelectedPriceLevelRate.PriceLevelType;
                    Rate = SelectedPriceLevelRate.Rate;
                    // DiscountRate is nullable, so a null or zero discount both fail this test and
                    // take the branch that clears every discount field. A rate with DiscountRate
                    // 10 instead calls ApplyDiscount with 10, passing the current DiscountAmount
                    // by reference.
                    if (SelectedPriceLevelRate.DiscountRate > 0)
                    {
                        var discountAmount = DiscountAmount;
                        ApplyDiscount(SelectedPriceLevelRate.DiscountRate.Value, ref discountAmount, DiscountTaxable, null);
                    }
                    else
                    {
                        DiscountRate = null;
                        DiscountAmount = null;
                        DiscountTaxable = false;
                        IsDiscountApplied = false;
                        UpdateTotalAmount();
                        ParentViewModel.UpdateTotal();
                        RaisePropertiesChanged();
                    }

                    // Runs after either branch so the amount reflects the new rate and discount;
                    // the parent's SetPriceLevel call is not awaited.
                    CalculateAmount();
                    ParentViewModel.SetPriceLevel(PriceLevelType, this).Forget();
                }
            }
        }

        public string RateInfoMessage
        {
            get { return _rateInfoMessage; }
            set { SetProperty(() => RateInfoMessage, ref _rateInfoMessage, value); }
        }

        public bool IsDiscountApplied
        {
            get
            {
                return Model.IsDiscountApplied;
            }
            set
            {
                SetProperty(() => IsDiscountApplied, () => Model.IsDiscountApplied, Model, value);
            }
        }

        public bool DiscountAppliedToGroup
        {
            get
            {
                return Model.DiscountAppliedToGroup;
            }
            set
            {
                SetProperty(() => DiscountAppliedToGroup, () => Model.DiscountAppliedToGroup, Model, value);
            }
        }

        [RequiredRule(Order = 1, RuleGroup = "Items Tab", IsDisableValidationProperty = nameof(DisableValidation))]
        [ActionRule(Action = "ValidateDiscountItemAmount", ValidateNullValue = false, ErrorMessageCode = "v_discountItemCantBePositive",
            Order = 1, RuleGroup = "Items Tab")]
        public decimal? TotalAmount
        {
            get { return Model.TotalAmount; }
            set
            {
                // Only a real change recalculates the item price from the new total, and
                // DiscountInfo is refreshed because its text is shown alongside the total.
                var changed = SetProperty(() => TotalAmount, () => Model.TotalAmount, Model, value);
                if (changed)
                {
                    CalculateItemPrice();
                    RaisePropertyChanged(() => DiscountInfo);
                }
            }
        }

        /// <summary>
        /// Built from DiscountRate and Amount, both formatted by RoundHelper.FormatTotalString;
        /// this property has no setter of its own, so it is refreshed only through explicit
        /// notifications such as the one in the TotalAmount setter.
        /// </summary>
        public string DiscountInfo =>
            "Discount: -" + RoundHelper.FormatTotalString(DiscountRate) +
            "% Original Price: $" + RoundHelper.FormatTotalString(Amount);

        public decimal? DiscountAmount
        {
            get { return Model.DiscountAmount; }
            set { SetProperty(() => DiscountAmount, () => Model.DiscountAmount, Model, value); }
        }

        public decimal? DiscountRate
        {
            get { return Model.DiscountRate; }
            set { SetProperty(() => DiscountRate, () => Model.DiscountRate, Model, value); }
        }

        public bool DiscountTaxable
        {
            get { return Model.DiscountTaxable; }
            set { SetProperty(() => DiscountTaxable, () => Model.DiscountTaxable, Model, value); }
        }

        public ObservableCollection<OrderNoteModel> Notes
        {
            get { return Model.Notes; }
            set
            {
                // CanEditNotes is re-notified whenever the notes collection is replaced, so
                // bindings on it are re-read.
                var changed = SetProperty(() => Notes, () => Model.Notes, Model, value);
                if (changed)
                {
                    RaisePropertyChanged(() => CanEditNotes);
                }
            }
        }

        public override List<OMS.Domain.Models.OrderDescription.OrderDescriptionModel> Descriptions
        {
            get { return Model.Descriptions; }
            set
            {
                var changed = SetProperty(() => Descriptions, () => Model.Descriptions, Model, value);
                if (changed)
                {
                    RaisePropertyChanged(() => CanEditNotes);
                }
            }
        }

        public string ItemNameString => Model?.Item?.Name;

        /// <summary>
        /// A line without a merge group gets int.MaxValue, so it sorts after every grouped line.
        /// </summary>
        public int MergeGroupOrder => Model?.MergeGroup ?? int.MaxValue;

        public string Description
        {
            get
            {
                // Prefers the first description marked ShowAsDefault and falls back to the first
                // description of any kind. For descriptions [A, B marked default] the result is
                // B's text. An empty, whitespace-only or missing text yields null.
                var res = Model?.Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text ??
                          Model?.Descriptions?.FirstOrDefault()?.Text;

                return string.IsNullOrWhiteSpace(res) ? null : res;
            }
        }

        public ObservableCollection<TagModel> Tags
        {
            get { return Model.Tags; }
            set { SetProperty(() => Tags, () => Model.Tags, Model, value); }
        }

        public bool CanEditNotes
        {
            get
            {
                // Notes are editable only for Invoice, WorkOrder and Estimate types; every other
                // InvoiceType returns false.
                return ParentViewModel.Type == InvoiceType.Invoice ||
                       ParentViewModel.Type == InvoiceType.WorkOrder ||
                       ParentViewModel.Type == InvoiceType.Estimate;
            }
        }

        /// <summary>
        /// Plain auto-property; assigning it raises no change notification.
        /// </summary>
        public string CostWarningMessage { get; set; }

        public decimal? OrderedQty
        {
            get { return Model.OrderedQty; }
            set { SetProperty(() => OrderedQty, () => Model.OrderedQty, Model, value); }
        }

        public decimal? ShippedQty
        {
            get { return Model.ShippedQty; }
            set { SetProperty(() => ShippedQty, () => Model.ShippedQty, Model, value); }
        }

        public decimal? NotTrackableItemCost
        {
            get { return Model.NotTrackableItemCost; }
            set
            {
                var raiseChanged = SetProperty(() => NotTrackableItemCost, () => Model.NotTrackableItemCost,
                    Model, value);

                // Each cost setter writes the other one, so returning when SetProperty reports no
                // change is what ends the back-and-forth. For example, item cost 2.5 with Qty 4
                // sets the total to 10, which sets the item cost back to 10 / 4 = 2.5, which is
                // unchanged and stops.
                if (!raiseChanged)
                {
                    return;
                }

                if (NotTrackableItemCost.HasValue && Qty.HasValue)
                {
                    NotTrackableTotalCost = NotTrackableItemCost.Value * Qty.Value;
                }
            }
        }

        public decimal? NotTrackableTotalCost
        {
            get { return Model.NotTrackableTotalCost; }
            set
            {
                var raiseChanged = SetProperty(() => NotTrackableTotalCost, () => Model.NotTrackableTotalCost,
                    Model, value);

                if (!raiseChanged)
                {
                    return;
                }

                // A null or zero Qty leaves the item cost untouched, which avoids a division by
                // zero.
                if (NotTrackableTotalCost.HasValue && Qty.HasValue && Qty.Value != 0)
                {
                    NotTrackableItemCost = NotTrackableTotalCost.Value / Qty.Value;
                }
            }
        }

        /// <summary>
        /// Get-only, so it can be assigned only during construction.
        /// </summary>
        protected IDiscountManager DiscountManager { get; }


        public decimal? SubtotalAmount
        {
            get { return Model.SubtotalAmount; }
            set { SetProperty(() => SubtotalAmount, () => Model.SubtotalAmount, Model, value); }
        }

        public bool CanShowSubtotalTitle { get; set; }

        public string SubtotalDescription
        {
            get { return Model.SubtotalDescription; }
            set { SetProperty(() => SubtotalDescription, () => Model.SubtotalDescription, Model, value); }
        }

        public bool CanShowSubtotalDescription { get; set; }

        public bool IsSubtotal
        {
            get { return Model.IsSubtotal; }
            set { SetProperty(() => IsSubtotal, () => Model.IsSubtotal, Model, value); }
        }

        /// <summary>
        /// Always false for invoice lines.
        /// </summary>
        public bool SkipSubTotal => false;

        /// <summary>
        /// A line with no selected item does not ignore discounts.
        /// </summary>
        public bool IgnoreDiscount => SelectedItem?.IgnoreDiscount ?? false;

        #endregion

        public void InitValidationManager()
        {
            InitValidationManager(true);
        }

        public bool IsSalesTax(TaxItemDto taxItem)
        {
            // True only when the line is not empty, has a selected item of type SalesTaxItem, and
            // that item's name equals the tax item's name under an ordinal, case-sensitive string
            // comparison.
            if (IsEmptyItem)
            {
                return false;
            }

            if (SelectedItem == null)
            {
                return false;
            }

            if (SelectedItem.Type != ItemType.SalesTaxItem)
            {
                return false;
            }

            return SelectedItem.Name.Equals(taxItem.Name);
        }

        public void ValidateItem()
        {
            Validate(() => SelectedItem);
        }

        public void SetTaxCode()
        {
            // The customer's and the item's tax codes are both passed to TaxCodeHelper, and a null
            // anywhere along either chain is passed as null; the result is cast to TaxCodeDto.
            SelectedTaxCode = (TaxCodeDto)TaxCodeHelper.GetTaxCode(ParentViewModel?.SelectedCustomer?.AdditionalInfo?.TaxCode, SelectedItem?.AdditionalInfo?.TaxCode);
        }

        public void CalculateTax()
        {
            // A missing or non-taxable code zeroes the tax and returns before TaxMessage is
            // touched, so any earlier message stays in place.
            if (SelectedTaxCode == null || SelectedTaxCode.Type == TaxCodeType.NonTaxable)
            {
                TaxAmount = 0.0m;
                return;
            }

            // A null Qty or Rate counts as zero. Example: Qty 2 and Rate 50 give 100; a taxable 10
            // % discount reduces this to 100 × 0.9 = 90; a tax item at 8 % then gives TaxAmount
            // 7.2.
            var total = Qty.GetValueOrDefault() * Rate.GetValueOrDefault();

            if (DiscountRate != null && DiscountTaxable)
            {
                total = total * (1 - DiscountRate.Value/100);
            }

            // The parent invoice's rate is the default, but a tax item set on the line overrides
            // it and is the only case that produces a TaxMessage.
            var taxRate = ParentViewModel.TaxRate / 100;
            if (Model.TaxItem != null)
            {
                taxRate = Model.TaxItem.TaxRate / 100;
                TaxMessage = $"{Model.TaxItem.Name} ({Model.TaxItem.TaxRateRounded} %) = ${total * taxRate:0.######}";
            }
            else
            {
                TaxMessage = null;
            }

            TaxAmount = total * taxRate;
        }

        public async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            var result = await ItemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.InventoryItem,
                IncludeGroups = SearchItemsWithGroup,
                IncludeAssemblyItems = true,
                CustomerId = ParentViewModel.SelectedCustomer?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                AllocationWarehouseId = ParentViewModel.AllocationWarehouse?.Id,
                ExcludeStorageLocations = ParentViewModel.DontAutomaticallyAllocateFromStorageLocation
            });

            // Skip 0 marks a fresh search, so Items is replaced with a new collection; later pages
            // are appended to the existing one.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<SellingItemModel>(result);
            }
            else
            {
                Items.AddRange(result);
            }

            // Returns whether this page had any results, so the caller can stop requesting further
            // pages once a page comes back empty.
            return result.Any();
        }

        public async Task<bool> ResolveItemExactMatch(ResolveExactMatchModel request)
        {
            if (request is null || string.IsNullOrWhiteSpace(request.Search))
            {
                return false;
            }

            // Searches by barcode only, with the same customer, warehouse and allocation filters
            // as SearchItemsByName, and fetches up to five results, enough to tell a unique match
            // from an ambiguous one.
            var items = await ItemService.Search(new SellingItemFilter(request.Search, skip: 0, take: 5)
            {
                IncludeGroups   = this.SearchItemsWithGroup,
                IncludeAssemblyItems = true,
                UomType         = UnitOfMeasureBusinessObjectType.InventoryItem,
                SearchOnlyByBarcode = true,
                CustomerId          = ParentViewModel.SelectedCustomer?.Id,
                WarehouseId         = ParentViewModel.Warehouse?.Id,
                AllocationWarehouseId = ParentViewModel.AllocationWarehouse?.Id,
                ExcludeStorageLocations = ParentViewModel.DontAutomaticallyAllocateFromStorageLocation
            });

            // Results without an Id are dropped, and a null result becomes an empty list.
            var allItems = items?
                .Where(x => x.Id.HasValue)
                .ToList()
                ?? [];

            // Zero or several candidates count as no exact match, and MatchedItem is left unset.
            if (allItems.Count != 1)
            {
                return false;
            }

            var matchedId = allItems[0].Id;

            // The matching instance already in request.Items is reused when one has the same Id;
            // otherwise the search result itself is used.
            request.MatchedItem =
                request.Items?
                    .OfType<SellingItemModel>()
                    .FirstOrDefault(x => x.Id == matchedId)
                ?? allItems[0];

            return true;
        }

        public bool IsValid()
        {
            // Both unhandled errors and ordinary validation errors make the line invalid.
            if (HasUnhandledErrors)
            {
                return false;
            }

            if (HasErrors)
            {
                return false;
            }

            return true;
        }

        public override async Task SetItem(SetItemModel item)
        {
            // Awaits SetSelectedItem, unlike the SelectedItem setter, so the caller's task
            // completes only after the item has been applied.
            await SetSelectedItem(item.Item);
        }
    }
}
