/*
 * Wraps one profit-and-loss summary row so it can be bound in the cost summary list. Every value
 * except Id is a read-only pass-through to the wrapped model, and setting Id writes straight back
 * to the model. The parent list is held through a weak reference, so a row does not keep its
 * parent alive, and ParentViewModel reads null once the parent has been collected.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.PurchaseOrder.Edit;
using OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Summary;

namespace OMS.ViewModels.PurchaseOrder.Edit.PurchaseOrderCostInfo.Summary
{
    public class PurchaseOrderCostInfoSummaryItemViewModel : NotificationObject<PurchaseOrderProfitAndLossSummaryDto>, IBaseListItemModel
    {
        /// <summary>
        /// This is null until ParentViewModel is first assigned. Until then the getter yields null
        /// through the null-conditional.
        /// </summary>
        private WeakReferenceEx<PurchaseOrderCostInfoSummaryViewModel> _parentViewModel;

        public PurchaseOrderCostInfoSummaryViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<PurchaseOrderCostInfoSummaryViewModel>(value);
        }

        public long? Id { get => Model.Id; set => Model.Id = value; }

        public string Number => Model.Number;

        public long CustomerId => Model.CustomerId;

        public string CustomerName => Model.CustomerName;

        public decimal Cogs => Model.Cogs;

        public decimal LandedCost => Model.LandedCost;

        public decimal TotalCost => Model.TotalCost;

        public decimal TotalSalePrice => Model.TotalSalePrice;

        public decimal GrossMargin => Model.GrossMargin;

        public decimal GrossMarginPercent => Model.GrossMarginPercent;        
    }
}
