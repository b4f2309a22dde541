/*
 * Defines what a carton CBM rule child can read from and change on its parent. That covers weights
 * in pounds and ounces, total CBM, name and description, the unit-of-measure set with its base
 * unit, and flags for showing case quantities. Rules are kept in separate purchase, selling and
 * transfer collections.
 */
using System.Collections.ObjectModel;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common.Enums.CartonCBMRules;

namespace OMS.ViewModels.Item.CartonCBMRules.Interface
{
    public interface ICartonCBMRuleParentViewModel
    {
        decimal? WeightLb { get; set; }
        decimal? WeightOz { get; set; }
        decimal? TotalCBM { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        /// <summary>
        /// When set, the package rule is meant to be copied across all three rule collections, not
        /// kept in just one.
        /// </summary>
        bool CopyPackageRuleToAllTransferPurchaseSelling { get; set; }
        bool CanShowCaseUnitOfMeasure { get; set; }
        bool CanShowQtyInCaseUom { get; set; }
        UnitOfMeasureSetShortDto SelectedUnitOfMeasureSet { get; set; }
        UnitOfMeasureDto BaseUnitOfMeasure { get; set; }
        ObservableCollection<CartonCBMRuleViewModel> PurchaseCartonCBMRules { get; set; }
        ObservableCollection<CartonCBMRuleViewModel> SellingCartonCBMRules { get; set; }
        ObservableCollection<CartonCBMRuleViewModel> TransferCartonCBMRules { get; set; }

        /// <summary>
        /// Returns the first rule of the given type; the other two methods refresh command state,
        /// one of them on the parent view model.
        /// </summary>
        CartonCBMRuleViewModel FirstCBMRule(CartonCBMRuleType type);
        void RaiseCanExecuteChangedParentViewModel();
        void RaiseCanExecuteChanged();
    }
}
