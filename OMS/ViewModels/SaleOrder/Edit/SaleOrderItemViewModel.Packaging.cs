/*
 * Keeps a sale order line's packaging figures (units per case, case count, cases per pallet,
 * pallet count, case rate and weight) in step with the ordered quantity, unit of measure and
 * selected carton rule. Nearly all arithmetic goes to the carton-case manager:
 * GetCartonCaseManagerModel snapshots the current values, the manager returns a result, and the
 * caller writes it back onto Model. After that it raises change notifications and revalidates
 * through RevalidateCases. The carton rule dialog and the loading of cased units feed this same
 * path.
 */
using MireDex.Client.ViewModels;
using OMS.Core.Managers;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Navigation;
using OMS.ViewModels.Core;
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common.Interfaces;

namespace OMS.ViewModels.SaleOrder.Edit
{
	public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>, IDiscountableItemModel
	{
        #region Cases and Packages
        public virtual decimal? QtyCasePack
		{
			get => Model.QtyCasePack;
			set
			{
				// The whole chain below runs only when SetProperty reports a change, so assigning
				// the current value recalculates nothing.
				if (SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value))
				{
					// The parent's DoNotRecalculateQtyAfterUnitPerCaseUpdated flag goes to the
					// manager, and the returned quantity is applied through Ordered rather than
					// straight onto Model.
					CartonCaseManagerResult result = _cartonCaseManager.CalculateByQtyCasePack(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
					Model.CasePack = result.CasePack;
					Ordered = result.OrderItemQty;
					Model.CasePerPallet = result.CasePerPallet;
					Model.NumberOfPallets = result.NumberOfPallets;

					// A selected rule is kept only while its UnitsPerCase equals the new value;
					// clearing or changing units per case drops it.
					if (SelectedCartonCBMRule is not null && (!QtyCasePack.HasValue || QtyCasePack != SelectedCartonCBMRule.UnitsPerCase))
					{
						Model.CartonCBMRule = null;
					}

					if (Model.CartonCBMRule is null && QtyCasePack.HasValue)
					{
						// Picks the first of the item's selling rules whose UnitsPerCase matches,
						// or null when none match or the item has no such info.
						Model.CartonCBMRule = SelectedItemShortModel?.AdditionalInfo?.SellingCartonCBMRules?.Where(x => x.UnitsPerCase == QtyCasePack).FirstOrDefault();
					}

					if (value.HasValue && Rate.HasValue)
					{
						// Case rate is unit rate times units per case, e.g. 2.50 × 12 = 30.00; it
						// is left unchanged when either value is null.
						CaseRate = Rate * value;
					}

					RaisePropertyChanged(() => WarningsCasePack);
					RaisePropertyChanged(() => WarningsPallet);

					CalculateAmount();
					RevalidateCases();
					ParentViewModel.IsChanged = true;

					if (ParentViewModel?.SplitShipping == true)
					{
						// Reruns the same calculation on the split quantity and split case count,
						// passing false for the no-recalculate flag; only the returned CasePack is
						// kept.
						var splitResult = _cartonCaseManager.CalculateByQtyCasePack(new()
						{
							QtyCasePack = Model.QtyCasePack,
							CasePack = Model.SplitShipQTYByCase,
							Qty = SplitShipQTY,
							UnitOfMeasure = SelectedUnitOfMeasure,
							CaseUnitOfMeasures = Model.CaseUnitOfMeasures?.Cast<IUnitOfMeasure>().ToList(),
							ItemWeight = SelectedItemShortModel?.AdditionalInfo?.Weight,
							CartonCbmRule = SelectedCartonCBMRule,
							AllCartonCbmRules = SelectedItemShortModel?.AdditionalInfo?.SellingCartonCBMRules?.Cast<ICartonCbmRule>().ToList()
						}, false);

						Model.SplitShipQTYByCase = splitResult.CasePack;
                        RaisePropertyChanged(() => SplitShipQTYByCase);
						Validate(() => SplitShipQTYByCase);
						ParentViewModel?.RaiseCanExecuteChanged();
					}
				}
			}
		}
        public virtual decimal? CasePack
		{
			get => Model.CasePack;
			set => SetProperty(() => CasePack, () => Model.CasePack, Model, value);
		}
		/// <summary>
		/// Read-only; these change only through manager results or ResetPackage, so whoever writes
		/// Model must raise the notifications.
		/// </summary>
		public decimal? CasePerPallet => Model.CasePerPallet;
		public decimal? NumberOfPallets => Model.NumberOfPallets;
		public decimal? CaseRate
		{
			get => Model.CaseRate;
			set => SetProperty(() => CaseRate, () => Model.CaseRate, Model, value);
		}
		public decimal? Weight
		{
			get => Model.Weight;
			set => SetProperty(() => Weight, () => Model.Weight, Model, value);
		}

		public void CalculateCasesByQty()
		{			
			// Writes Model directly instead of through the QtyCasePack setter, so the rule
			// matching and amount recalculation in that setter do not run here.
			CartonCaseManagerResult result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
			Model.CasePack = result.CasePack;
			Model.QtyCasePack = result.QtyCasePack;
			Model.CasePerPallet = result.CasePerPallet;
			Model.NumberOfPallets = result.NumberOfPallets;
			RaisePropertyChanged(() => CasePack);
			RaisePropertyChanged(() => QtyCasePack);
			RaisePropertyChanged(() => CasePerPallet);
			RaisePropertyChanged(() => NumberOfPallets);
			RevalidateCases();
		}

		public void Roundup()
		{
			// Rounding is skipped unless a case or pallet warning is currently raised.
			if (!WarningsCasePack && !WarningsPallet)
			{
				return;
			}

			CartonCaseManagerResult result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
			ApplyCartonCaseManagerResult(result);
		}

		private void RevalidateCases()
		{
			Validate(() => QtyCasePack);
			Validate(() => CasePack);
			Validate(() => CasePerPallet);
			Validate(() => NumberOfPallets);
			RaisePropertyChanged(() => QtyCasePack);
			RaisePropertyChanged(() => CasePack);
			RaisePropertyChanged(() => CasePerPallet);
			RaisePropertyChanged(() => NumberOfPallets);
			ParentViewModel?.RaiseCanExecuteChanged();
		}
		#endregion

		#region Cartons

		private async Task OpenCartonCBMSelector()
		{			
			// The selector is keyed by item id, so nothing opens without a selected item that has
			// one.
			if (SelectedItemShortModel is null || SelectedItemShortModel.Id is null)
			{
				return;
			}

			ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel
			{
				ItemId = SelectedItemShortModel.Id.Value,
				RuleType = CartonCBMRuleType.Criterion,
				Extended = true,
				CartonCBMRule = SelectedCartonCBMRule,
				CurrentQty = Ordered,
				UnitOfMeasure = SelectedUnitOfMeasure
			};

			// The dialog reads its input from ViewParams["InputParameter"], which must be set
			// before it is shown; a null result leaves the line untouched.
			var result = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<CartonCBMRuleSelectorResultModel>();
			
			if (result != null)
			{
				if (result.ActionType == CartonCBMRuleActionType.Select)
				{
					var oldQty = CasePack;

					var newUnit = await SetCartonCBMRuleAsync(result.Rule);
					if (newUnit is null)
					{
						// Clearing Model.CasePack first makes the CasePack setter see a change
						// from null, so the previous value is reapplied and announced.
						Model.CasePack = null;
						CasePack = oldQty;
					}
					else
					{
						// The same clear-then-assign pattern applies the quantity that comes with
						// the new rule.
						Model.Qty = null;
						Ordered = newUnit.Ordered;
					}
				}
				else if (result.ActionType == CartonCBMRuleActionType.Calculate)
				{
					// Calculate keeps the current ordered quantity and reapplies it after the rule
					// is set.
					var oldQty = Ordered;

                    await SetCartonCBMRuleAsync(result.Rule);
					Model.Qty = null;
					Ordered = oldQty;
				}
			}
		}

		#endregion

		private async Task CheckCasedUnitOfMeasure()
		{
			if (SelectedUnitOfMeasure is not null && SelectedUnitOfMeasure.IsCased && SelectedItemShortModel?.Id is not null)
			{
				// A cached, non-empty list on the item's info is reused; otherwise the list is
				// loaded by item id and stored back on that info, so later calls skip the load.
				if (SelectedItemShortModel.AdditionalInfo.CaseUnitOfMeasures != null && SelectedItemShortModel?.AdditionalInfo.CaseUnitOfMeasures.Count > 0)
				{
                    Model.CaseUnitOfMeasures = SelectedItemShortModel.AdditionalInfo.CaseUnitOfMeasures;
                }
				else
				{
					Model.CaseUnitOfMeasures = await _unitOfMeasureManager.LoadCasedUnitOfMeasuresByItem(SelectedItemShortModel.Id.Value);
					SelectedItemShortModel.AdditionalInfo.CaseUnitOfMeasures = Model.CaseUnitOfMeasures;
				}

                CalculateCasesByQty();
			}
			else
			{
				// A missing or uncased unit clears the list, so the manager gets null case units.
				Model.CaseUnitOfMeasures = null;
			}
		}

		private CartonCaseManagerModel GetCartonCaseManagerModel()
		{
			// Built fresh on each call, so the manager always sees current values rather than an
			// earlier snapshot.
			return new CartonCaseManagerModel
			{
				QtyCasePack = Model.QtyCasePack,
				CasePack = Model.CasePack,
				CasePerPallet = Model.CasePerPallet,
				NumberOfPallets = Model.NumberOfPallets,
				Qty = Ordered,
				UnitOfMeasure = SelectedUnitOfMeasure,
				CaseUnitOfMeasures = Model.CaseUnitOfMeasures?.Cast<IUnitOfMeasure>().ToList(),
				CartonCbmRule = SelectedCartonCBMRule
			};
		}

		/// <summary>
		/// Both case flags follow the selected unit of measure, as in the other order item view models.
		/// </summary>
		private void UpdateIsCasedUom()
		{
			_isCasedUom = SelectedUnitOfMeasure?.IsCased ?? false;
			_isUomBasedCase = SelectedUnitOfMeasure?.IsCased ?? false;
			RaisePropertyChanged(() => IsCasedUom);
			RaisePropertyChanged(() => IsUomBasedCase);
		}

		private void CalculateWeight()
		{
			var model = GetCartonCaseManagerModel();
			Weight = _cartonCaseManager.CalculateWeight(model);
		}

		private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
		{
			// Going through the setter reruns its own rule matching and calculation; the pallet
			// values below then overwrite what that run produced.
			QtyCasePack = result.QtyCasePack;
			Ordered = result.OrderItemQty;
			Model.CasePerPallet = result.CasePerPallet;
			Model.NumberOfPallets = result.NumberOfPallets;

			RaisePropertyChanged(() => WarningsCasePack);
			RaisePropertyChanged(() => WarningsPallet);

			CalculateAmount();
			RevalidateCases();

			ParentViewModel.IsChanged = true;

			// Recomputed last so the cased flags reflect the unit of measure after rounding.
			UpdateIsCasedUom();
		}

		private void ResetPackage()
		{
			// Clears the rule together with every case and pallet field and the pieces quantity,
			// leaving no half-applied package behind.
			Model.CartonCBMRule = null;
			Model.QtyCasePack = null;
			Model.CasePack = null;
			Model.CasePerPallet =  null;
			Model.NumberOfPallets = null;
			Model.PiecesQty = null;

			RaisePropertyChanged(() => SelectedCartonCBMRule);
			RaisePropertyChanged(() => QtyCasePack);
			RaisePropertyChanged(() => CasePack);
			RaisePropertyChanged(() => CasePerPallet);
			RaisePropertyChanged(() => NumberOfPallets);
			RaisePropertyChanged(() => PiecesQty);

			UpdateIsCasedUom();
		}
    }
}
