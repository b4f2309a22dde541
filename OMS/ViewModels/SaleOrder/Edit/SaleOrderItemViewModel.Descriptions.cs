/*
 * This part of the sale order line view model keeps the line's descriptions, unit-of-measure
 * wording and price-level rates in step with the selected item. Selling-item info feeds
 * MapPriceLevels, which fills PriceLevelRates and MinItemRate; UpdatePricesByUOM later rewrites
 * those rates for a chosen unit. Description edits flow through Descriptions, and
 * CheckCustomerDescription uses the parent order's settings to decide whether the text is linked
 * to the customer. Commands reach calculator dialogs, the carton CBM selector and the description
 * check. Much state is shared with the parent SaleOrderViewModel: customer, warehouse, order
 * lines, expenses and its changed flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Core.Base.Security;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Measurements.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.Item;
using OMS.UserControls.Orders.SaleOrder.Dialogs;
using OMS.Utils;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CartonCBM;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeItemUpdates;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.Resources;
using OMS.Remote.Services;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>,
        IDiscountableItemModel,
        ITaxableItemViewModel,
        ICalculateSubtotalWithDimensionHeader
    {
        /// <summary>
        /// Runs CheckCustomerDescription, which may ask the user a yes/no question before marking
        /// the order changed.
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand CheckCustomerDescriptionCommand
        {
            get { return GetCommand(() => CheckCustomerDescriptionCommand, CheckCustomerDescription); }
        }


        /// <summary>
        /// Opens the quantity calculator; the handler returns false without opening any dialog when
        /// the quantity cannot be edited.
        /// </summary>
        public MireDex.Client.Commands.AsyncDelegateCommand<KeyEventArgs> OpenQtyCalculatorCommand
        {
            get { return GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<KeyEventArgs>, KeyEventArgs>(() => OpenQtyCalculatorCommand, OpenQtyCalculator); }
        }

        public MireDex.Client.Commands.AsyncDelegateCommand<KeyEventArgs> OpenAmountCalculatorCommand
        {
            get { return GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<KeyEventArgs>, KeyEventArgs>(() => OpenAmountCalculatorCommand, OpenAmountCalculator); }
        }

        public MireDex.Client.Commands.AsyncDelegateCommand<KeyEventArgs> OpenRateCalculatorCommand
        {
            get { return GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<KeyEventArgs>, KeyEventArgs>(() => OpenRateCalculatorCommand, OpenRateCalculator); }
        }

        /// <summary>
        /// True when the item's stored description differs from the text of the description flagged
        /// ShowAsDefault, compared case-sensitively with invariant culture. With no selected item
        /// it is false. A null item description with default text "Blue mug" gives true, but with
        /// blank default text gives false. A non-null item description against missing Descriptions
        /// compares with null and gives true.
        /// </summary>
        public bool IsDescriptionChanged
        {
            get
            {
                var code = Descriptions
                    ?.FirstOrDefault(x => x.ShowAsDefault)
                    ?.Text;

                return SelectedItemShortModel != null && 
                       (SelectedItemShortModel.Description == null && !string.IsNullOrWhiteSpace(code) ||
                        SelectedItemShortModel.Description != null &&
                        !SelectedItemShortModel.Description.Equals(code, StringComparison.InvariantCulture));
            }
        }

        public bool IsCustomerDescriptionSet
        {
            get { return Model.IsCustomerDescriptionSet; }
            set { Model.IsCustomerDescriptionSet = value; }
        }

        public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand
        {
            get { return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector); }
        }

        /// <summary>
        /// All four checks must hold: an item with an id, an editable quantity, selling carton CBM
        /// rules on the item, and cases enabled on the parent order. Any missing item info or
        /// parent counts as false.
        /// </summary>
        public bool CanSelectCartonCBMRule
        {
            get
            {
                if (SelectedItemShortModel?.Id is not null
                    && CanChangeQty
                    && (SelectedItemShortModel?.AdditionalInfo?.HasSellingCartonCBMRules ?? false)
                    && (ParentViewModel?.UseCases ?? false)) 
                    return true;

                return false;
            }
        }

        public bool IsCasedUom
        {
            get { return _isCasedUom; }
        }

        public bool IsUomBasedCase
        {
            get { return _isUomBasedCase; }
        }

        /// <summary>
        /// Flags a case pack with a fractional part: 2.5 rounds to 2 and differs, so the warning
        /// shows, while 3.0 and null do not.
        /// </summary>
        public bool WarningsCasePack
        {
            get
            {
                return CasePack.HasValue && Math.Round(CasePack.Value) != CasePack;
            }
        }

        /// <summary>
        /// Same fractional-value check as the case pack, applied to the pallet count: 1.25 warns, 2
        /// and null do not.
        /// </summary>
        public bool WarningsPallet
        {
            get
            {
                return NumberOfPallets.HasValue && Math.Round(NumberOfPallets.Value) != NumberOfPallets;
            }
        }

        public CartonCBMRuleDto SelectedCartonCBMRule
        {
            get
            {
                return Model.CartonCBMRule;
            }
        }

        /// <summary>
        /// Builds the rate info text from the unit's item, average and list costs, each on its own
        /// line, before any other check so it is set even when there are no price levels.
        /// </summary>
        private void UpdatePricesByUOM(SaleOrderItemUomModel uomModel)
        {
            RateInfoMessage = string.Format(
                        OMS.Resources.Dictionary.m_saleOrderItemRateInfoMessage, 
                        uomModel.ItemCost.FormatRateString(),
                        System.Environment.NewLine, 
                        uomModel.AvgCost.FormatRateString(),
                        System.Environment.NewLine, 
                        uomModel.ListCost.FormatRateString());

            if (PriceLevelRates == null || PriceLevelRates.Count == 0)
            {
                return;
            }

            // Only levels with a matching price-level type in the unit's rates get the unit's
            // sales price and unit id; unmatched levels keep their previous rate.
            foreach (var priceLevel in PriceLevelRates)
            {
                var priceLevelUOM = uomModel.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevel.PriceLevelType);
                if (priceLevelUOM != null)
                {
                    priceLevel.Rate = priceLevelUOM.SalesPrice;
                    priceLevel.Model.UnitOfMeasureId = priceLevelUOM.UnitOfMeasureId;
                }
            }
        }

        /// <summary>
        /// Loads price levels from the item service only when none came with the item info, using
        /// the item id (0 when absent), the sales order unit type, and the parent's customer and
        /// warehouse. The loaded list is stored back on the model, so later calls reuse it.
        /// </summary>
        private async Task<ObservableRangeCollection<PriceLevelRateViewModel>> MapPriceLevels(SellingItemAdditionalInfoModel model)
        {
            if (model.PriceLevels == null || model.PriceLevels.Count == 0)
            {
                model.PriceLevels = await _itemService.LoadSellingItemsPriceLevels(new LoadSellingItemPriceLevelsModel
                {
                    Ids = new List<long> { model.ItemId ?? 0 },
                    UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
                    CustomerId = ParentViewModel.SelectedCustomer?.Id,
                    WarehouseId = ParentViewModel.Warehouse?.Id
                });
            }

            ObservableRangeCollection<PriceLevelRateViewModel> levels = new ObservableRangeCollection<PriceLevelRateViewModel>();
            // Non-custom levels sort first, since false orders before true, then by price-level
            // type.
            foreach (var priceLevel in model.PriceLevels.OrderBy(x => x.IsCustomPrice).ThenBy(x => x.PriceLevelType).ToList())
            {
                levels.Add(MapPriceLevelViewModel(priceLevel));
            }

            // Smallest non-null rate, or 0 when no level has a rate. Rates 12.5, none and 10 give
            // 10.
            MinItemRate = levels.Where(x => x.Rate.HasValue).Select(x => x.Rate ?? 0).DefaultIfEmpty().Min();
            // PriceLevelRates gets a new collection holding the same level view models as the
            // returned list.
            PriceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>(levels);

            return levels;
        }

        /// <summary>
        /// Initialization starts without being awaited, so the level can be returned before it
        /// finishes.
        /// </summary>
        private PriceLevelRateViewModel MapPriceLevelViewModel(SellingItemPriceLevelModel model)
        {
            var level = DependencyLocatorBase.DependencyContainer.Resolve<PriceLevelRateViewModel>();
            level.Model = model;
            level.Initialize().Forget();
            return level;
        }

        private async Task ShowUomSelectorEditDialog()
        {
            // The unit of measure selector of the line's item set chooses the unit and, when asked,
            // converts the ordered quantity.
            await OnChangeUOMActionClicked();
        }

        /// <summary>
        /// Sets Show new dictionary value.
        /// </summary>
        /// <param name="autoComplete">Auto complete.</param>
        /// <returns>Result.</returns>
        protected async Task<bool> AddNewDictionaryValue(AutoComplete autoComplete)
        {
            // Units of measure come from the item's measure set; a new one is chosen or created
            // through the unit of measure selector.
            var previous = SelectedUnitOfMeasure;
            await OnChangeUOMActionClicked();

            var result = SelectedUnitOfMeasure;
            // The selector counts as changed only when it leaves a unit that is not the same
            // instance as before; no unit or the same object returns false.
            if (result == null || ReferenceEquals(result, previous))
            {
                return false;
            }

            // Names are matched exactly so a unit already listed is not added twice.
            if (autoComplete?.ItemsSource is IList<UnitOfMeasureDto> units && units.All(x => x.Name != result.Name))
            {
                units.Add(result);
            }

            return true;
        }

        /// <summary>
        /// Swaps the unit suffix on the Item-type description. It reads SelectedUnitOfMeasure as
        /// the old unit, so it must run before that property takes the new unit. With text "Cotton
        /// towel Box", old "Box" and new "Each", the result is "Cotton towel Each". First throws
        /// when Descriptions has no Item-type entry.
        /// </summary>
        private void UpdateDescription(UnitOfMeasureDto unitOfMeasureModel)
        {
            if (unitOfMeasureModel == null || Descriptions == null || !Descriptions.Any())
            {
                return;
            }

            var itemDescription = Descriptions.First(
                c => c.DescriptionType == DefaultItemDescriptionType.Item);

            // Check whether Description contains UnitOfMeasure ONLY (Some of Items have Item Name + UOM)
            if (SelectedUnitOfMeasure != null && !string.IsNullOrEmpty(SelectedUnitOfMeasure.Description))
            {
                if (itemDescription.Text?.EndsWith(SelectedUnitOfMeasure.Description) == true)
                {
                    itemDescription.Text = itemDescription.Text
                        .Substring(0, itemDescription.Text.LastIndexOf(SelectedUnitOfMeasure.Description))
                        .TrimEnd();
                }
            }

            if (!string.IsNullOrEmpty(unitOfMeasureModel.Description))
            {
                itemDescription.Text = itemDescription.Text + " " + unitOfMeasureModel.Description;
            }
        }

        /// <summary>
        /// The damaged icon shows only for an item flagged damaged that also has stock above zero.
        /// </summary>
        public void UpdateDamaged()
        {
            ShowDamagedIcon = SelectedItemShortModel?.AdditionalInfo.Damaged == true
                && SelectedItemShortModel.InStock > 0;
        }

        /// <summary>
        /// Sets the item without recalculating the rate, then applies the given quantity, unit and
        /// rate. The amount is recalculated before the total so the total uses the new amount.
        /// </summary>
        public async Task MapByAddInfo(ShortAddSaleOrderItemModel model, List<SaleOrderItemViewModel> viewModels)
        {
            var soi = await SetItemAsync(model.Item, updateRate: false, viewModels: viewModels);
            if(soi != null)
            {
                if (model.Ordered.HasValue)
                    soi.Ordered = model.Ordered;
            }

            if(model.Ordered.HasValue)
                Model.Qty = model.Ordered;

            Model.UnitOfMeasure= model.UnitOfMeasure;

            if (model.Rate.HasValue)
                 Rate = model.Rate;
            CalculateAmount();
            UpdateTotalAmount();
        }

        /// <summary>
        /// Ordered and Rate go through their properties, but rate per piece and pieces quantity are
        /// written straight to the model, so their change notifications are raised by hand.
        /// </summary>
        public void SetPiecePerUnitInfo(PiecesPerUnitResultModel model)
        {
            PiecesPerUnit = model.PiecesPerUnit;
            Ordered = model.TotalQty;
            Rate = model.Rate;
            Model.RatePerPiece = model.RatePerPiece;
            Model.PiecesQty = model.PiecesQty;

            RaisePropertyChanged(() => RatePerPiece);
            RaisePropertyChanged(() => PiecesQty);
        }

        /// <summary>
        /// The carton case manager converts the ordered quantity and pieces per unit into pieces;
        /// when it returns no value the previous pieces quantity stays.
        /// </summary>
        private void CalculatePiecesQty()
        {
            var result = _cartonCaseManager.CalculatePiecesByQty(new CartonCaseManagerModel()
            {
                Qty = Ordered,
                PiecesPerUnit = PiecesPerUnit
            });

            if(result.HasValue == true)
            {
                Model.PiecesQty = result;
                RaisePropertyChanged(() => PiecesQty);
            }
        }

        /// <summary>
        /// Returns the selected item's name, or null when no item is selected.
        /// </summary>
        public override string ToString()
        {
            return SelectedItemShortModel?.Name;
        }

        /// <summary>
        /// Clears the subtotal flag and text first so the parent's subtotal recalculation no longer
        /// treats this line as a subtotal.
        /// </summary>
        private void DeleteSubtotal()
        {
            IsSubtotal = false;
            Model.SubtotalDescription = null;
            ParentViewModel.CalculateSubtotalAmount();
        }

        /// <summary>
        /// Passes with no item; fails only when the item is inactive and updates are allowed.
        /// </summary>
        private bool ValidateItemIsInactive()
        {
            if (SelectedItemShortModel == null)
            {
                return true;
            }

            return !(SelectedItemShortModel.IsInactive && IsAllowUpdate);
        }

        /// <summary>
        /// Loads the template and does nothing when it or its item list is missing. Each item is
        /// awaited in turn, so a filled line is no longer empty when the next item looks for one.
        /// </summary>
        private async Task TryAddTemplateItemsAsync(long? templateId)
        {
            var itemModel = await _itemService.LoadSaleItemTemplateById(templateId);
            if (itemModel?.Items == null)
            {
                return;
            }

            foreach (var item in itemModel.Items)
            {
                // Each template item fills the first empty line of the order; a new empty line is
                // added only when none is left.
                var saleOrderItemViewModel = ParentViewModel.OrderItems.FirstOrDefault(x => x.IsEmptyItem)
                                             ?? ParentViewModel.AddNewEmptyOrderItem();
                await saleOrderItemViewModel.SetItemAsync(item, ParentViewModel);
            }
        }

        /// <summary>
        /// Any change on the default description makes every linked expense rebuild its description
        /// from its allocations.
        /// </summary>
        private void DefaultDescription_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ParentViewModel?.Expenses == null)
            {
                return;
            }

            foreach (var linkedExpenses in GetLinkedExpenses())
            {
                linkedExpenses.UpdateDescriptionByExpenseAllocations();
            }
        }

        /// <summary>
        /// Passes this line's model to each linked expense so its quantity can follow the main
        /// item.
        /// </summary>
        private void UpdateLinkedExpensesQty()
        {
            if (ParentViewModel?.Expenses == null)
            {
                return;
            }

            foreach (var linkedExpenses in GetLinkedExpenses())
            {
                linkedExpenses.TryUpdateQtyByMainItem(Model);
            }
        }

        /// <summary>
        /// A discount item is valid only with a negative total: -5 passes, 0 fails. Lines with no
        /// item or another type pass.
        /// </summary>
        private bool ValidateDiscountItemAmount()
        {
            if (SelectedItemShortModel == null)
            {
                return true;
            }
            
            if (SelectedItemShortModel.Type != ItemType.DiscountItem)
            {
                return true;
            }

            return TotalAmount < 0;
        }

        /// <summary>
        /// Presets the split quantity to what is still left to ship on this line.
        /// </summary>
        private void FillSplitShipQTY()
        {
            SplitShipQTY = RemainingShipOrderItemQty;
        }

        private bool ValidateSplitShipQTYRoundedUp()
        {
            return SplitShipQTYIsNotRoundedUp;
        }

        /// <summary>
        /// Returns the dialog's NeedChange choice, or null when the dialog gives no result.
        /// </summary>
        private async Task<bool?> ShowChangeItemValuesDialog(string oldItemNameName, string newItemName)
        {
            var inputParam = new ChangeItemUpdatesInputParam
            {
                OldItemName = oldItemNameName,
                NewItemName = newItemName
            };

            var dialogControl = new DialogControl<ChangeItemUpdatesOutputParam>(typeof(ChangeItemWithUpdatesControl));
            var result = await dialogControl.ShowDialog(inputParam, null, null, false, false, null);
            return result?.NeedChange;
        }

        /// <summary>
        /// Passes group validation changes up to the parent order, if there is one.
        /// </summary>
        private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            ParentViewModel?.GroupValidationStateChanged(sender, e);
        }

        /// <summary>
        /// Empty text is ignored. The text goes into the description matching the item's default
        /// description type. Descriptions is raised because only an inner object changed.
        /// </summary>
        public void UpdateDescription(string description)
        {
            if (string.IsNullOrEmpty(description))
            {
                return;
            }
            
            var defaultDescription = Descriptions?.FirstOrDefault(x => x.DescriptionType == Model.Item.DefaultDescriptionType);
            if (defaultDescription == null)
            {
                return;
            }

            defaultDescription.Text = description;
            this.RaisePropertyChanged(nameof(Descriptions));
        }

        /// <summary>
        /// The user is asked only when linking is on, the description differs from the item's, and
        /// linking is not automated. Automated linking sets the flag regardless of the other
        /// settings. The order is marked changed in every case.
        /// </summary>
        public void CheckCustomerDescription()
        {
            if (ParentViewModel.LinkItemDescriptionToCustomer &&
                IsDescriptionChanged &&
                !ParentViewModel.AutomateLinkingItemDescriptionToCustomer)
            {
                IsCustomerDescriptionSet = _messageDialog.Show(Resources.Dictionary.m_wantToSetCustomerDescription, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            if (ParentViewModel.AutomateLinkingItemDescriptionToCustomer)
            {
                IsCustomerDescriptionSet = true;
            }

            ParentViewModel.IsChanged = true;
        }

        /// <summary>
        /// Descriptions are created from the item's primary and secondary texts only when an item
        /// is selected, but the change is raised either way.
        /// </summary>
        public void TryCreateDescriptions()
        {
            if (SelectedItemShortModel != null)
            {
                Model.TryInitOrderDescriptions(
                    BusinessObjectType.SaleOrderItem,
                    Model.Item.Description,
                    Model.Item.SecondaryDescription,
                    Model.Item.DefaultDescriptionType);
            }
            
            this.RaisePropertyChanged(nameof(Descriptions));
        }

        #region Quantity calculator
        /// <summary>
        /// The calculator starts from the current quantity. Ordered is assigned only when the
        /// result differs, and true is returned once the dialog has run, even with no change.
        /// </summary>
        private async Task<bool> OpenQtyCalculator(KeyEventArgs args)
        {
            if (!CanEditQty)
            {
                return false;
            }

            var result = await _calculatorManager.OpenAmountCalculatorDialog(args, Ordered, true);
            if (result != Ordered)
            {
                Ordered = result;
            }

            return true;
        }

        /// <summary>
        /// Needs both an editable rate and the manual amount update role; a missing user or role
        /// list counts as lacking the role.
        /// </summary>
        private async Task<bool> OpenAmountCalculator(KeyEventArgs args)
        {
            var hasRole = _securityManager.CurrentUser?.Roles?.Contains(UserRoles.ManualUpdateOrderTransactionsAmount) ?? false;

            if (!CanChangeRate || !hasRole)
            {
                return false;
            }

            var result = await _calculatorManager.OpenAmountCalculatorDialog(args, TotalAmount, false);
            if (result != TotalAmount)
            {
                TotalAmount = result;
            }

            return true;
        }

        /// <summary>
        /// Same rate and role checks as the amount calculator. The rate is replaced only when the
        /// calculator returns a different value.
        /// </summary>
        private async Task<bool> OpenRateCalculator(KeyEventArgs args)
        {
            var hasRole = _securityManager.CurrentUser?.Roles?.Contains(UserRoles.ManualUpdateOrderTransactionsAmount) ?? false;

            if (!CanChangeRate || !hasRole)
            {
                return false;
            }

            var result = await _calculatorManager.OpenAmountCalculatorDialog(args, Rate, false);
            if (result != Rate)
            {
                Rate = result;
            }

            return true;
        }
        #endregion
    }
}
