/*
 * Side panel for editing one profit-and-loss line's estimated cost, estimated expense and
 * use-on-PO flag. InitData copies the line's values into the panel's own model; edits stay there
 * until Save passes them to the parent through ApplyEstimatedCost and then runs the base save. The
 * parent is held weakly, so the panel does not keep it alive.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel
{
    public class SaleOrderEstimatedCostItemsDetailedPanelViewModel : DetailedPanelViewModel<SaleOrderItemCostDetailsModel>
    {
        /// <summary>
        /// Once the parent is collected, ParentViewModel reads null and Save skips applying the
        /// values.
        /// </summary>
        private WeakReferenceEx<SaleOrderProfitAndLossViewModel> _parentViewModel;
        private SetFocusModel _estCostFocusModel;

        public SaleOrderEstimatedCostItemsDetailedPanelViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            Model = new SaleOrderItemCostDetailsModel();
        }

        public SaleOrderProfitAndLossViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SaleOrderProfitAndLossViewModel>(value);
        }

        /// <summary>
        /// Rules run in Order: required first, then not negative. Only this property goes through
        /// SetProperty; the other two setters write the model directly.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NotNegativeRule(Order = 1, ErrorMessage = "Negative Rate is not allowed")]
        public decimal? EstimatedCost
        {
            get => Model.EstimatedCost;
            set => SetProperty(() => EstimatedCost, () => Model.EstimatedCost, Model, value);
        }

        public decimal? EstimatedExpenseAmount
        {
            get => Model.EstimatedExpenseAmount;
            set => Model.EstimatedExpenseAmount = value;
        }

        public bool UseEstimatedCostOnPo
        {
            get => Model.UseEstimatedCostOnPo;
            set => Model.UseEstimatedCostOnPo = value;
        }

        /// <summary>
        /// Nulls count as zero, e.g. a cost of 12.50 with no expense gives 12.50.
        /// </summary>
        public decimal TotalEstimatedCost
            => EstimatedCost.GetValueOrDefault() + EstimatedExpenseAmount.GetValueOrDefault();

        public string ItemName => SelectedModel?.Item?.Name;
        protected SaleOrderProfitAndLossItemModel SelectedModel { get; set; }
        public SetFocusModel EstCostFocusModel => _estCostFocusModel;

        protected override void DestroyInternal()
        {
            // Cleared while the parent reference still exists, then the reference is dropped.
            ClearData();
            ParentViewModel = null;
            base.DestroyInternal();
        }

        /// <summary>
        /// The cost row hands its own line, whose estimated cost and expense the panel edits (the typed form would cast
        /// it to the panel's model and throw).
        /// </summary>
        protected override Task InitData(object param)
        {
            // Any other argument type leaves SelectedModel null, so the fields load as null and
            // false.
            SelectedModel = param as SaleOrderProfitAndLossItemModel;
            EstimatedCost = SelectedModel?.EstimateCost;
            EstimatedExpenseAmount = SelectedModel?.EstimatedExpenseAmount;
            UseEstimatedCostOnPo = SelectedModel?.UseEstimatedCostOnPo ?? false;
            RaisePropertiesChanged();
            return Task.CompletedTask;
        }

        protected override async Task Save()
        {
            // A missing cost is passed as 0, while the expense stays nullable. The parent is
            // updated before the base save runs.
            ParentViewModel?.ApplyEstimatedCost(SelectedModel, EstimatedCost.GetValueOrDefault(), EstimatedExpenseAmount, UseEstimatedCostOnPo);

            await base.Save();
        }

        protected override void ClearDataInternal()
        {
            SelectedModel = null;
            // Clearing sets the cost to 0 but the expense to null.
            EstimatedCost = 0;
            EstimatedExpenseAmount = null;
            UseEstimatedCostOnPo = false;
        }
    }
}
