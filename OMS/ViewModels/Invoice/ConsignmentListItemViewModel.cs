/*
 * A selectable consignment row that shows read-only fields of its ConsignmentModel and lets the
 * user enter a SellingQty. The quantity is validated only while the row is selected, and it is
 * cleared when the row is deselected. Selection changes go through SelectInternal, which updates
 * the flag, notifies the binding, revalidates SellingQty and clears it on deselect. The public
 * Selected setter does the same and then calls the parent list's ChildSelectionChanged, while a
 * direct SelectInternal call does not notify the parent.
 */
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Invoice;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Invoice
{
    public class ConsignmentListItemViewModel : EditViewModel<ConsignmentModel>, ISelectableListItem, ISelectableItemViewModel
    {
        #region Fileds

        private bool _selected;
        
        /// <summary>
        /// Holds the parent list through WeakReferenceEx rather than a direct reference.
        /// </summary>
        private WeakReferenceEx<ConsignmentListViewModel> _parentViewModel;

        public ConsignmentListViewModel ParentViewModel
        {
            // Returns null when no parent was ever assigned, which is why callers use
            // null-conditional access.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ConsignmentListViewModel>(value);
        }

        #endregion Fileds

        #region Properties

        public ConsignmentListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public decimal ShippedQty => Model.ShippedQty;
        
        public decimal? SoldQty => Model.SoldQty;

        public System.DateTime? SalesOrderDate => Model.SalesOrderDate;

        public string SaleOrderNumber => Model.SaleOrderNumber;

        public long? SaleOrderId => Model.SaleOrderId;

        public string UnitOfMeasureName => Model.UnitOfMeasureName;

        public string ItemName => Model.ItemName;

        public string CustomerName => Model.CustomerName;

        public long? CustomerId => Model.CustomerId;

        public string CustomerDisplayName => Model.CustomerDisplayName;

        /// <summary>
        /// Order sets which rule reports first: the required check applies only while Selected is
        /// true, then the value must not exceed NeedQty, then it must not be negative. Example:
        /// with NeedQty 5, entering 7 fails the second rule.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(Selected))]
        [LessThanOrEqualsNumericRule(Order = 1, OppositeProperty = nameof(NeedQty))]
        [NotNegativeRule(Order = 2)]
        public decimal? SellingQty { get => Model.SellingQty; set => SetProperty(() => SellingQty, () => Model.SellingQty, Model, value); }
        
        public decimal NeedQty => Model.NeedQty;

        public bool Selected
        {
            get => _selected;
            set
            {
                // Uses the same path as a direct SelectInternal call and then notifies the parent.
                SelectInternal(value);
                ParentViewModel?.ChildSelectionChanged();
            }
        }

        public string Description => Model.Description;

        public bool HasIntercompanyTransaction => Model.HasIntercompanyTransaction;

        public ConsignmentCustomerPoModel SelectedCustomerPO => Model.CustomerPO;

        #endregion

        #region Internal Logic

        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);

            // Validation runs before the value is cleared, so deselecting drops the required error
            // first.
            Validate(() => SellingQty);
            if (!Selected)
            {
                // An unselected row keeps no quantity.
                SellingQty = null;
            }
        }

        #endregion
    }
}
