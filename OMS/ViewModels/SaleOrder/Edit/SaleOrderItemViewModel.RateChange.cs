/*
 * Handles two steps in editing a sale order line. Before an item is chosen for the line, it checks
 * whether the customer has conflicting pricing for that item and lets the user resolve the
 * conflict in a dialog. When a rate is applied, it stores the rate and turns a placeholder line
 * into a real one. It then recalculates the amount, price level, case rate and per-piece rate,
 * marks the parent order changed and refreshes its payment term amounts.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.ExpenseTemplate;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.Item.Item.SubstitutedItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.PriceLevels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel,SaleOrderViewModel>, IDiscountableItemModel, ITaxableItemViewModel
    {
        #region Methods

        public async Task<bool> ShowPricingConflictDialog(SellingItemModel item)
        {
            var customerId = ParentViewModel?.CustomerId;
            // Returning true lets the selection go ahead. Nothing is checked when the item or
            // customer is unknown, or when the item is already on this line.
            if (item is null || item.Id is null || customerId is null
                || item.Id == Model?.Item?.Id) return true;

            if (await HasPricingConflict(item.Id.Value, customerId.Value) is false) return true;

            // Declining the prompt returns false, which blocks the selection.
            if (_messageDialog.Show($"Pricing for '{item.Name}' and this customer is unresolved: this customer -- or a parent it inherits its price from -- has more than one assignment for this item with competing pricing, so no price on it was ever agreed.\r\n\r\nResolve it now?", MessageType.Warning, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return false;

            // These entries are filled in before the dialog opens, so they are in place while it
            // is shown.
            ViewParams["InputParameter"] = item.Id.Value;
            ViewParams["Name"] = item.Name;

            await new DialogControl<object>(typeof(OMS.UserControls.Items.Dialogs.ItemPricingConflictsDialog)).ShowDialog<object>(null, "Choose customer pricing");

            // The conflict is checked again after the dialog closes, and the selection goes ahead
            // only if it is gone.
            return await HasPricingConflict(item.Id.Value, customerId.Value) is false;
        }

        public async Task ChangeRate(decimal? rate, bool enableValidation = true, bool skipSetProperty = false, bool preventPriceLevelChange = false)
        {
            // When editing is disabled because of linked pick orders, only note lines can change
            // their rate. Passing enableValidation as false skips this lock.
            if ((SelectedItemShortModel?.Type is not ItemType.Note && ParentViewModel.IsEditingEnabledWithLinkedPickOrders is false) && enableValidation)
            {
                return;
            }

            // The non-short-circuit | means SetProperty always runs. skipSetProperty forces the
            // recalculation even when the rate did not change.
            if(SetProperty(() => Rate, () => Model.Rate, Model, rate) | skipSetProperty)
            {
                // Giving the trailing empty line a rate makes it a real line, so the parent
                // recounts its lines and appends a new empty one.
                if (IsEmptyItem)
                {
                    IsEmptyItem = false;
                    ParentViewModel.UpdateCounts();
                    ParentViewModel.CheckAddNewEmptyOrderItem();
                }

                IsApprovedRate = false;

                await ValidateAvgCost();

                CalculateAmount();

                if(preventPriceLevelChange is false)
                {
                    // The stored Rate is matched first, then the passed rate. With no match, the
                    // level falls back to None.
                    var priceLevel = PriceLevelRates.FirstOrDefault(x => x.Rate == Rate);

                    if (priceLevel is null)
                        priceLevel = PriceLevelRates.FirstOrDefault(x => x.Rate == rate);

                    PriceLevelType = priceLevel?.PriceLevelType ?? PriceLevelType.None;
                }

                if(rate is not null)
                {
                    // For example, a rate of 2.50 with QtyCasePack 12 gives a CaseRate of 30.00. A
                    // null rate leaves CaseRate unchanged.
                    if(QtyCasePack is not null)
                        CaseRate = rate * QtyCasePack;
                }

                var ratePerPiece = _cartonCaseManager.CalculateRatePerPiece(new()
                {
                    Rate = this.Rate,
                    PiecesPerUnit = this.PiecesPerUnit,
                });

                // A null result leaves the previous RatePerPiece in place.
                if(ratePerPiece is not null)
                {
                    Model.RatePerPiece = ratePerPiece;

                    RaisePropertyChanged(() => RatePerPiece);
                }

                ParentViewModel.IsChanged = true;

                ParentViewModel.ChangePaymentTermAmounts(false, this);
            }
        }
        #endregion
    }
}
