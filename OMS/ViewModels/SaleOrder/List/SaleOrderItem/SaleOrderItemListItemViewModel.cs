/*
 * Wraps one sale order line for a selectable list: it exposes fields of a SaleOrderItemListDto
 * read-only, keeps a selection flag and opens the line's sale order through the transaction
 * navigation helper. The owning list view model is assigned from outside through ParentViewModel.
 * Setting Selected also asks that list's own parent to re-check its commands, while SetSelection
 * changes the flag with no such call.
 */
using System;
using System.Linq.Expressions;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.SaleOrder.List.SaleOrderItem
{
    public class SaleOrderItemListItemViewModel : EditViewModel<SaleOrderItemListDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Fields
        private bool _selected;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        #endregion

        #region ParentViewModel
        /// <summary>
        /// Held through WeakReferenceEx rather than a plain field; the getter returns null when
        /// nothing was assigned, so every caller uses null-conditional access.
        /// </summary>
        private WeakReferenceEx<SaleOrderItemListViewModel> _parentViewModel;
        public SaleOrderItemListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SaleOrderItemListViewModel>(value);
        }
        #endregion

        #region Constructor
        public SaleOrderItemListItemViewModel(IValidationManager validationManager,
                              ViewParams viewParams,
                              Messenger messenger,
                              NavigationManager navigationManager,
                              ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }
        #endregion

        #region DelegateCommands
        /// <summary>
        /// Bound per row; it takes no parameter because the row already knows its sale order from
        /// its own Model.
        /// </summary>
        public DelegateCommand OpenSaleOrderCommand => GetCommand(() => OpenSaleOrderCommand, OpenSaleOrder);

        #endregion

        #region properties

        /// <summary>
        /// The only writable property here: SetProperty writes the value through to Model.Id; every
        /// other property reads the model on each get.
        /// </summary>
        public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }
        public decimal? LandedCostAmount => Model.LandedCostAmount;
        public string LandedCostMessage => "Applied landed cost: $" + RoundHelper.FormatTotalString(LandedCostAmount);
        public string SaleOrderNumber => Model.SaleOrderNumber;
        public DateTime SalesOrderDate => Model.SalesOrderDate;
        public string CustomerName => Model.CustomerName;
        public string CustomerPO => Model.CustomerPO;
        public string ItemName => Model.ItemName;
        public string ItemDescription => Model.ItemDescription;
        public decimal ItemCost => Model.ItemCost;
        public decimal ItemAmount => Model.ItemAmount;
        public decimal Qty => Model.Qty;
        public string Warehouse => Model.WarehouseName;
        public SaleOrderItemStatus SaleOrderItemStatus => Model.SaleOrderItemStatus;
        public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;
        /// <summary>
        /// A tick re-checks the picker panel's commands; SetSelection changes it without that.
        /// </summary>
        public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Opens the whole sale order by Model.SaleOrderId, not this line's own Id.
        /// </summary>
        private void OpenSaleOrder()
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, Model.SaleOrderId);
        }
        #endregion

        #region  PublicMethods

        /// <summary>
        /// Writes the backing field directly and raises change notification for Selected, so the
        /// ParentViewModel chain in the Selected setter is not run.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected, false, true);
        }
        #endregion
    }
}
