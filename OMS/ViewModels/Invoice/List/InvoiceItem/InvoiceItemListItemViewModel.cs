/*
 * Presents one invoice line as a selectable list row. Most properties read straight through to the
 * wrapped InvoiceItemListDto. Two commands open the row's invoice or sale order through the
 * transaction navigation helper, and each does nothing when its id is missing. Selection can be
 * set in two ways: the Selected setter also asks the list's container to re-check its commands,
 * while SetSelection only updates the field and notifies bindings. The owning list is held through
 * a weak reference and is reached through ParentViewModel.
 */
using System;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Invoice;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.List.InvoiceItem
{
    public class InvoiceItemListItemViewModel: EditViewModel<InvoiceItemListDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Fields

        private bool _selected;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        
        /// <summary>
        /// Held weakly so a row does not keep its list alive; the getter yields null until a parent
        /// has been assigned.
        /// </summary>
        private WeakReferenceEx<InvoiceItemListViewModel> _parentViewModel;

        #endregion

        #region ctor

        public InvoiceItemListItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger,NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #endregion

        #region Commands
        
        /// <summary>
        /// Each command comes from the base GetCommand, keyed by its own property expression.
        /// </summary>
        public DelegateCommand OpenInvoiceOrderCommand => GetCommand(() => OpenInvoiceOrderCommand, OpenInvoice);
        public DelegateCommand OpenSaleOrderCommand => GetCommand(() => OpenSaleOrderCommand, OpenSaleOrder);
        
        #endregion

        #region Props

        public InvoiceItemListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InvoiceItemListViewModel>(value);
        }
        /// <summary>
        /// Unlike the read-only pass-throughs below, the setter writes the new id back into Model
        /// through SetProperty.
        /// </summary>
        public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }
        public decimal? LandedCostAmount => Model.LandedCostAmount;
        /// <summary>
        /// The dollar sign is literal text; how the amount is formatted, including when
        /// LandedCostAmount is null, is up to RoundHelper.FormatTotalString.
        /// </summary>
        public string LandedCostMessage => $"Applied landed cost: ${RoundHelper.FormatTotalString(LandedCostAmount)}";
        public string InvoiceNumber => Model.InvoiceNumber;
        public DateTime InvoiceDate => Model.InvoiceDate;
        public InvoiceType InvoiceStatus => Model.InvoiceStatus;
        public string CustomerName => Model.CustomerName;
        public string CustomerPO => Model.CustomerPO;
        public string ItemName => Model.ItemName;
        public string ItemDescription => Model.ItemDescription;
        public decimal ItemCost => Model.ItemCost;
        public decimal ItemAmount => Model.ItemAmount;
        public decimal Qty => Model.Qty;
        public string Warehouse => Model.WarehouseName;
        public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;
        public string SaleOrderNumber => Model.SaleOrderNumber;

        /// <summary>
        /// A tick re-checks the picker panel's commands; SetSelection changes it without that.
        /// </summary>
        public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }

        #endregion

        #region Methods

        private void OpenInvoice()
        {
            // A row without an invoice id leaves the command as a silent no-op rather than calling
            // the navigation helper with null.
            if (!Model.InvoiceId.HasValue)
            {
                return;
            }
            
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, Model.InvoiceId);
        }
        
        private void OpenSaleOrder()
        {
            // Returns when SaleOrder is null or its Id is null, so OpenTransaction below is
            // reached only with a non-null sale order id.
            if (Model.SaleOrder?.Id is not {} id)
            {
                return;
            }
            
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, Model.SaleOrder?.Id);
        }
        
        /// <summary>
        /// Writes the backing field directly and raises PropertyChanged for Selected, so the
        /// checkbox updates but ParentViewModel's container is not asked to re-check its commands.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
        #endregion
    }
}
