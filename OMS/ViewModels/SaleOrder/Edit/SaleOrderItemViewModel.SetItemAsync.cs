using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderItemViewModel
    {
        /// <summary>
        /// Sets a parent on a line resolved outside an order (template items) and puts the item on it.
        /// </summary>
        public Task<SaleOrderItemViewModel> SetItemAsync(SellingItemModel value, SaleOrderViewModel parentViewModel)
        {
            ParentViewModel = parentViewModel;
            return SetItemAsync(value);
        }

        /// <summary>
        /// Puts the item on this line and rebuilds what derives from it: additional info, price level
        /// rate, quantity, pieces per unit, unit of measure, tax code, notes, descriptions and status.
        /// Returns the line holding the item; when the duplicate warning or the pricing conflict is
        /// declined, or the change dialog is closed, the line keeps its item.
        /// </summary>
        public virtual async Task<SaleOrderItemViewModel> SetItemAsync(SellingItemModel value, bool skipPriceLevelInfoUpdate = false, bool skipDuplicates = default,
           IList<SaleOrderItemViewModel> orderItems = default, bool skipItemVariations = false, bool skipCheckRequiredAcknowledgement = false,
           bool skipCheckSubstituteAndRelatedItems = false, bool skipAddChildAssemblyItems = false, bool skipItemWizard = false,
           decimal? overrideQty = null, decimal? overridePiecesPerUnit = null, DimensionGroupModel dimensionGroup = null, bool optimizedOnFileUpload = false,
           decimal? qty = null, decimal? casePack = null, bool updateRate = true, IList<SaleOrderItemViewModel> viewModels = null)
        {
            overrideQty ??= qty;
            overridePiecesPerUnit ??= casePack;

            // The same item again changes nothing.
            if (value != null && value.Id != null && value.Id == SelectedItemShortModel?.Id)
            {
                return this;
            }

            // A declined duplicate warning or pricing conflict leaves the line as it was.
            if (!skipDuplicates && !await ParentViewModel.CheckItemDuplicate(_messageDialog, value, this))
            {
                return this;
            }

            if (!await CheckPricingConflictForItem(value))
            {
                return this;
            }

            // A line that already holds an item asks whether the new item takes over quantity and
            // rate; closing the dialog keeps the old item.
            var applyItemValues = true;
            var oldItem = SelectedItemShortModel;
            if (!IsEmptyItem && oldItem != null && value != null)
            {
                var needChange = await ShowChangeItemValuesDialog(oldItem.Name, value.Name);
                if (needChange == null)
                {
                    return this;
                }

                applyItemValues = needChange.Value;
            }

            SetProperty(() => SelectedItemShortModel, () => Model.Item, Model, value);

            if (IsEmptyItem && value != null)
            {
                IsEmptyItem = false;
                ParentViewModel.UpdateCounts();
                if (!optimizedOnFileUpload)
                {
                    ParentViewModel.CheckAddNewEmptyOrderItem();
                }
            }

            if (value == null)
            {
                Model.RealAvailableQty = 0;
                RaisePropertyChanged(() => RealAvailableQty);
                UpdateCanEditSettings();
                UpdateStatus();
                return this;
            }

            IsHeader = value.IsHeader;
            if (dimensionGroup != null)
            {
                Model.DimensionsGroup = dimensionGroup;
                RaisePropertyChanged(() => DimensionsGroup);
                RaisePropertyChanged(() => IsDimensionGroupHeader);
            }

            Model.Notes = null;
            Descriptions = null;

            // The price level rate is taken only when asked for; otherwise the additional info is
            // loaded alone and the rate on the line stays.
            if (!skipPriceLevelInfoUpdate && updateRate && applyItemValues)
            {
                await LoadSellingItemAdditionalInfo();
            }
            else if (value.Id != null && value.AdditionalInfo == null)
            {
                value.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long> { value.Id.GetValueOrDefault() },
                    UomType = UnitOfMeasureBusinessObjectType.OrderItem,
                    WarehouseId = ParentViewModel?.Warehouse?.Id,
                    CheckOtherStock = ParentViewModel?.CheckOtherStores ?? false,
                    CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                    AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                    ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation == true,
                    LoadAllPriceLevels = true
                });
            }

            // Quantity: an override wins; a kept line keeps its quantity; otherwise RuleQty or 1.
            if (overrideQty != null)
            {
                Model.Qty = overrideQty;
            }
            else if (Ordered == null || applyItemValues && oldItem != null)
            {
                Model.Qty = value.RuleQty ?? 1;
            }

            // Header lines carry no quantity.
            if (IsHeader)
            {
                Model.Qty = 0;
            }

            RaisePropertyChanged(() => Ordered);

            if (overridePiecesPerUnit != null)
            {
                Model.PiecesPerUnit = overridePiecesPerUnit;
                _hasPiecePerUnitRule = true;
                RaisePropertyChanged(() => PiecesPerUnit);
                RaisePropertyChanged(() => HasPiecePerUnitRule);
            }

            _hasUomExtendedSettings = value.AdditionalInfo?.HasUomExtendedSettings == true;
            RaisePropertyChanged(() => HasUomExtendedSettings);
            CanUseUnitsOfMeasure = value.AdditionalInfo?.UnitOfMeasure != null;
            RaisePropertyChanged(() => CanUseUnitsOfMeasure, false, true);
            if (CanUseUnitsOfMeasure)
            {
                await SetUnitOfMeasure(value.GetUnitOfMeasureByExtendedSettings() ?? value.AdditionalInfo.UnitOfMeasure);
            }

            _isInventoryOrCustomAssemblyItem = value.Type.IsInventoryOrAssembly();
            RaisePropertyChanged(() => IsInventoryOrCustomAssemblyItem);
            Model.Brands = value.AdditionalInfo?.Brands;
            Model.Categories = value.AdditionalInfo?.Categories;

            SetTaxCode();
            TryCreateNotes(false);
            TryCreateDescriptions();
            CheckCustomerDescription();
            UpdateDamaged();
            UpdateByItem();
            UpdateAvailableQty(true);
            CalculateAmount();
            UpdateCanEditSettings();
            UpdateStatus();

            if (!skipCheckRequiredAcknowledgement)
            {
                ParentViewModel.CheckIsRequiredAcknowledgement(this);
            }

            // Template items and expense templates of the item are added as lines of their own.
            if (value.Type == ItemType.Template)
            {
                await TryAddTemplateItemsAsync(value.Id);
            }

            if (value.AdditionalInfo?.ExpenseTemplateId != null)
            {
                await AddExpenseTemplateItemsAsync(value.AdditionalInfo.ExpenseTemplateId);
            }

            // A kit becomes a group: a header takes this line's place, and the kit's lines, each
            // with its quantity in the group, and a footer follow it.
            var currentOrderItem = this;
            orderItems ??= ParentViewModel.OrderItems;
            if (!skipAddChildAssemblyItems && value.Type == ItemType.Group && this is not SaleOrderGroupItemViewModel and not SaleOrderGroupSubItemViewModel
                && orderItems.IndexOf(this) is var indexOfItem and >= 0)
            {
                var groupViewModel = ParentViewModel.InitOrderGroupItem();
                groupViewModel.Map(Model);
                groupViewModel.IsEmptyItem = false;
                groupViewModel.CanChange = true;
                groupViewModel.OrderItemGroupMode = OrderItemGroupMode.ItemGroup;
                orderItems.Remove(this);
                orderItems.Insert(indexOfItem, groupViewModel);

                foreach (var groupItem in await _itemService.LoadGroupItemsAsync(value.Id.GetValueOrDefault(), ParentViewModel.Warehouse?.Id, null))
                {
                    var subItemViewModel = ParentViewModel.InitOrderGroupSubItem(false);
                    subItemViewModel.CanChange = subItemViewModel.CanDeleteItem = true;
                    subItemViewModel.HeaderItem = groupViewModel;
                    orderItems.Insert(++indexOfItem, subItemViewModel);
                    groupViewModel.GroupItems.Add(subItemViewModel);
                    await subItemViewModel.SetItemAsync(groupItem, skipDuplicates: true, skipCheckSubstituteAndRelatedItems: true);
                    subItemViewModel.OrderedInGroup = groupItem.AdditionalInfo?.OrderedInGroup ?? 1;
                }

                var footerViewModel = ParentViewModel.InitOrderGroupFooterItem();
                footerViewModel.HeaderItem = groupViewModel;
                groupViewModel.FooterItem = footerViewModel;
                orderItems.Insert(++indexOfItem, footerViewModel);
                groupViewModel.UpdateGroupItemsQty();
                currentOrderItem = groupViewModel;
            }

            ParentViewModel.IsChanged = true;
            if (!optimizedOnFileUpload)
            {
                ParentViewModel.UpdateItemIndexes();
                ParentViewModel.CalculateTotalAmount();
            }

            // The order's substitute and related check opens its panel for the picked line.
            if (!skipCheckSubstituteAndRelatedItems && ParentViewModel.CanAddNewItems)
            {
                ParentViewModel.SelectedOrderItem = currentOrderItem;
                await ParentViewModel.ConnectedQtyCommit(currentOrderItem);
            }

            return currentOrderItem;
        }
    }
}
