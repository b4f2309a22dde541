/*
 * Abstract base for edit view models that keep carton CBM rules in three observable lists:
 * purchase, selling and transfer. Subclasses supply the weight, total CBM, name, description and
 * copy-flag properties, plus a hook for refreshing the parent. Callers reach a list by rule type
 * through GetRulesByType, or just its first entry through FirstCBMRule. Replacing a whole list
 * raises a property change so bound views pick up the new collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MireDex.Client;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.CartonCBMRules.Interface;

namespace OMS.ViewModels.Item.CartonCBMRules
{
    public abstract class CartonCBMRuleParentViewModel<T> :  EditViewModel<T>, ICartonCBMRuleParentViewModel
    {
        /// <summary>
        /// Each list starts empty rather than null, so lookups on a fresh instance return an empty
        /// collection or null instead of throwing.
        /// </summary>
        private ObservableCollection<CartonCBMRuleViewModel> _purchaseCartonCBMRules = new ObservableCollection<CartonCBMRuleViewModel>();
        private ObservableCollection<CartonCBMRuleViewModel> _sellingCartonCBMRules = new ObservableCollection<CartonCBMRuleViewModel>();
        private ObservableCollection<CartonCBMRuleViewModel> _transferCartonCBMRules = new ObservableCollection<CartonCBMRuleViewModel>();
        private UnitOfMeasureDto _baseUnitOfMeasure;
        public abstract decimal? WeightLb { get; set; }
        public abstract decimal? WeightOz { get; set; }
        public abstract decimal? TotalCBM { get; set; }
        public abstract string Name { get; set; }
        public abstract string Description { get; set; }
        public abstract bool CopyPackageRuleToAllTransferPurchaseSelling { get; set; }
        public abstract void RaiseCanExecuteChangedParentViewModel();

        protected CartonCBMRuleParentViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public virtual UnitOfMeasureSetShortDto SelectedUnitOfMeasureSet { get; set; }
        public bool CanShowCaseUnitOfMeasure { get; set; }
        public bool CanShowQtyInCaseUom { get; set; }

        public UnitOfMeasureDto BaseUnitOfMeasure
        {
            get { return _baseUnitOfMeasure; }
            set { _baseUnitOfMeasure = value; RaisePropertyChanged(nameof(BaseUnitOfMeasure)); }
        }

        public ObservableCollection<CartonCBMRuleViewModel> PurchaseCartonCBMRules
        {
            get { return _purchaseCartonCBMRules; }
            // Notification fires only when the collection object is replaced; adding or removing
            // rules notifies through ObservableCollection's own events instead.
            set { _purchaseCartonCBMRules = value; RaisePropertyChanged(nameof(PurchaseCartonCBMRules)); }
        }

        public ObservableCollection<CartonCBMRuleViewModel> SellingCartonCBMRules
        {
            get { return _sellingCartonCBMRules; }
            set { _sellingCartonCBMRules = value; RaisePropertyChanged(nameof(SellingCartonCBMRules)); }
        }

        public ObservableCollection<CartonCBMRuleViewModel> TransferCartonCBMRules
        {
            get { return _transferCartonCBMRules; }
            set { _transferCartonCBMRules = value; RaisePropertyChanged(nameof(TransferCartonCBMRules)); }
        }

        /// <summary>
        /// Returns the live collection, not a copy, so callers that add to it change this view
        /// model's rules. Any type other than PurchaseCarton or SellingCarton falls through to the
        /// transfer list.
        /// </summary>
        public ObservableCollection<CartonCBMRuleViewModel> GetRulesByType(CartonCBMRuleType type)
        {
            if (type == CartonCBMRuleType.PurchaseCarton)
            {
                return PurchaseCartonCBMRules;
            }
            else if (type == CartonCBMRuleType.SellingCarton)
            {
                return SellingCartonCBMRules;
            }
            else
            {
                return TransferCartonCBMRules;
            }
        }

        /// <summary>
        /// Uses the same type-to-list mapping as GetRulesByType, so unknown types also read the
        /// transfer list. Returns null when the chosen list is empty; overriding classes may change
        /// the choice.
        /// </summary>
        public virtual CartonCBMRuleViewModel FirstCBMRule(CartonCBMRuleType type)
        {
            if (type == CartonCBMRuleType.PurchaseCarton)
            {
                return PurchaseCartonCBMRules.FirstOrDefault();
            }
            else if (type == CartonCBMRuleType.SellingCarton)
            {
                return SellingCartonCBMRules.FirstOrDefault();
            }
            else
            {
                return TransferCartonCBMRules.FirstOrDefault();
            }
        }
    }
}
