using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm;
using OMS.Models.Shared.Filter.Customer;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Crm.Brand;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Navigation;
using OMS.Schedule.Common.ViewModels.Interfaces;

namespace OMS.ViewModels.Crm
{
    /// <summary>
    /// List row for one customer of a brand, showing order activity and giving links to the last
    /// order and to the customer list.
    /// </summary>
    public class CrmBrandCustomersItemViewModel : NotificationObject<CrmBrandCustomerItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Fields

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly NavigationExplorer _explorer;
        private readonly ViewParams _viewParams;

        private WeakReferenceEx<ISelectableListViewModel> _parentViewModel;
        private bool _selected;
        #endregion

        #region Constructor
        public CrmBrandCustomersItemViewModel(ITransactionNavigationHelper transactionNavigationHelper, NavigationExplorer explorer, ViewParams viewParams)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _explorer = explorer;
            _viewParams = viewParams;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Command to open last order
        /// </summary>
        public DelegateCommand OpenLastOrderCommand => GetCommand(() => OpenLastOrderCommand, OpenLastOrder);

        /// <summary>
        /// Command to open the customer
        /// </summary>
        public DelegateCommand OpenCustomerCommand => GetCommand(() => OpenCustomerCommand, OpenCustomer);

        #endregion

        #region Properties

        public new ISelectableListViewModel ParentViewModel
        {
            // The parent is held weakly so the row does not keep the list alive; this returns null
            // once the list has been collected.
            get => _parentViewModel?.Target;
            // Setting null wraps a null target, so the getter returns null without clearing the
            // reference.
            set => _parentViewModel = new WeakReferenceEx<ISelectableListViewModel>(value);
        }
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                RefreshProperty(() => Selected);
                ParentViewModel?.SelectionChanged();
            }
        }

        /// <summary>
        /// Gets or sets Brand Customer Id
        /// </summary>
        public new long? Id
        {
            get => Model.Id;
            // Id is written straight to the model and raises change notification for the row.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }
        public BrandCustomerOrderStatus BrandCustomerOrderStatus => Model.BrandCustomerOrderStatus; 
        public string CustomerName => Model.Name;

        /// <summary>
        /// Customer name with name status
        /// </summary>
        public string CustomerDisplayName => Model.ExtendedName;

        /// <summary>
        /// Gets the date of last email
        /// </summary>
        public DateTime? LastEmailDate => Model.LastEmailDate;
        /// <summary>
        /// Gets the date/time the brand representative last contacted the customer
        /// </summary>
        public DateTime? RequestDate => Model.RequestDate;

        /// <summary>
        /// Gets the date of last order
        /// </summary>
        public DateTime? LastOrderDate => Model.LastOrderDate;

        /// <summary>
        /// Gets the date email is scheduled to be sent
        /// </summary>
        public DateTime? EmailScheduleDate => Model.EmailScheduleDate;

        /// <summary>
        /// Gets the amount of last order
        /// </summary>
        public decimal? LastOrderAmount => Model.LastOrderAmount;

        /// <summary>
        /// Gets the Id of the last order
        /// </summary>
        public long? LastSaleOrderId => Model.LastSaleOrderId;

        /// <summary>
        /// Sales Order number of last order
        /// </summary>
        public string LastSaleOrderNumber => Model.LastSaleOrderNumber;

        /// <summary>
        /// Gets the margin
        /// </summary>
        public decimal? Margin => Model.Margin;

        /// <summary>
        /// Number of open sale orders
        /// </summary>
        public long OpenSaleOrdersCount => Model.OpenSaleOrdersCount;

        /// <summary>
        /// Number of open purchase orders
        /// </summary>
        public long OpenPurchaseOrdersCount => Model.OpenPurchaseOrdersCount;

        /// <summary>
        /// Number of open invoices
        /// </summary>
        public long OpenInvoicesOrdersCount => Model.OpenInvoicesOrdersCount;

        /// <summary>
        /// Gets the Sales Rep name
        /// </summary>
        public string SalesRepName => Model.SalesRepName;

        #endregion

        #region Methods

        /// <summary>
        /// Opens the last sales order of the customer
        /// </summary>
        private void OpenLastOrder()
        {
            // A customer with no orders has no id, so the command does nothing.
            if (LastSaleOrderId == null)
                return;
            // The returned result is not awaited, so navigation failures are not seen here.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Order, LastSaleOrderId.Value);
        }

        /// <summary>
        /// Opens the customer list by name for the customer
        /// </summary>
        private void OpenCustomer()
        {
            // The shared view params carry the filter to the customer list; they have to be set
            // before ShowCustomerList reads them.
            _viewParams["InputFilterParams"] = new CustomerFilter
            {
                Name = CustomerName
            };
            // The list is matched by customer name, so customers with the same name show up
            // together.
            _viewParams["OpenCustomerListName"] = CustomerName;
            _explorer.ShowCustomerList();
        }
        #endregion
    }
}
