/*
 * Parent contract for carton CBM rule view models: it exposes item weight, CBM, naming and
 * unit-of-measure state, plus three rule collections for purchase, selling and transfer.
 */
using System.Collections.ObjectModel;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.Item.CartonCBMRules.Interface
{
    public interface ICartonCBMRuleParentViewModel
    {
        /// <summary>
        /// Weight is held as two parts, pounds and ounces.
        /// </summary>
        decimal? WeightLb { get; set; }
        decimal? WeightOz { get; set; }
        decimal? TotalCBM { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        bool CopyPackageRuleToAllTransferPurchaseSelling { get; set; }
        bool CanShowCaseUnitOfMeasure { get; set; }
        bool CanShowQtyInCaseUom { get; set; }

        UnitOfMeasureSetShortDto SelectedUnitOfMeasureSet { get; set; }
        UnitOfMeasureDto BaseUnitOfMeasure { get; set; }

        ObservableCollection<CartonCBMRuleViewModel> PurchaseCartonCBMRules { get; set; }
        ObservableCollection<CartonCBMRuleViewModel> SellingCartonCBMRules { get; set; }
        ObservableCollection<CartonCBMRuleViewModel> TransferCartonCBMRules { get; set; }

        /// <summary>
        /// Takes a CartonCBMRuleType to choose among the rule kinds.
        /// </summary>
        CartonCBMRuleViewModel FirstCBMRule(CartonCBMRuleType type);

        void RaiseCanExecuteChangedParentViewModel();
        void RaiseCanExecuteChanged();
    }
}
