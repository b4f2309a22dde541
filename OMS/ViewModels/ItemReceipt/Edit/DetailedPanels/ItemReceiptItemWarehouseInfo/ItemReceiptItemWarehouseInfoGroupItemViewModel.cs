/*
 * Holds the location rows that share one sale order, or the rows with no sale order in the default
 * group. For a sale-order group, ValidateQty caps the sum of row quantities at SaleOrderQty and
 * pushes the result into each row's QtyValid, which drives that row's action rule. Rows are added
 * through AddLocationCommand and removed through RemoveItem. Each change revalidates the group and
 * has the panel recompute the default row. GetAvailableQty gives a row the quantity its sale order
 * still leaves, and FillQty on the row uses it. The panel sets SaleOrder and SaleOrderQty when it
 * builds the group.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo
{
    public class ItemReceiptItemWarehouseInfoGroupItemViewModel : BaseViewModel
    {
        #region Fields
        
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private WeakReferenceEx<ItemReceiptItemWarehouseInfoDetailedPanelViewModel> _parentViewModel;
        
        #endregion

        #region Constructors

        public ItemReceiptItemWarehouseInfoGroupItemViewModel(NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams, ITransactionNavigationHelper transactionNavigationHelper) : base(navigationManager, messenger, viewParams)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        #endregion

        #region Commands

        public DelegateCommand AddLocationCommand => GetCommand(() => AddLocationCommand, AddLocation);

        /// <summary>
        /// Takes the clicked NameDescriptionDto and opens that transaction by its business object
        /// type and id.
        /// </summary>
        public DelegateCommand OpenTransactionCommand => GetCommand<DelegateCommand, Models.Shared.Base.NameDescriptionDto>(
            () => OpenTransactionCommand, OpenTransaction);

        #endregion Commands

        public ItemReceiptItemWarehouseInfoDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemReceiptItemWarehouseInfoDetailedPanelViewModel>(value);
        }

        public Models.Shared.SaleOrder.SaleOrderCustomerShortDto SaleOrder { get; set; }
        
        public decimal? SaleOrderQty { get; set; }

        #region Items

        public ObservableCollection<ItemReceiptItemWarehouseInfoItemViewModel> Items { get; set; }

        /// <summary>
        /// After removal the row no longer counts in the group sum or in the remainder that the
        /// panel assigns to the default row.
        /// </summary>
        public void RemoveItem(ItemReceiptItemWarehouseInfoItemViewModel item)
        {
            if (Items.Contains(item))
            {
                Items.Remove(item);
            }

            ValidateQty();
            ParentViewModel.UpdateDefaultQty(item);
        }

        #endregion Items

        #region Methods

        /// <summary>
        /// Only sale-order groups are capped. Example: with SaleOrderQty 10 and rows of 6 and 5,
        /// the sum is 11, so every row is marked invalid. If SaleOrderQty is null, the lifted
        /// comparison is false, so every row in that group is invalid.
        /// </summary>
        public void ValidateQty()
        {
            bool isValid;
            if (SaleOrder != null)
            {
                decimal qtySum = Items.Sum(x => x.Qty ?? 0);
                isValid = qtySum <= SaleOrderQty;
            }
            else
            {
                isValid = true;
            }
            
            // All rows get the same flag. QtyValid revalidates a row only when its flag actually
            // changes.
            foreach (var item in Items)
            {
                item.QtyValid = isValid;
            }
        }

        #endregion

        #region Private Methods

        private void AddLocation()
        {
            // Items may still be null for a group created without rows.
            Items ??= new ObservableCollection<ItemReceiptItemWarehouseInfoItemViewModel>();

            var item = DependencyLocatorBase.Resolve<ItemReceiptItemWarehouseInfoItemViewModel>();
            // The new row carries the group's SaleOrder, so on save and on the next InitData it is
            // grouped back here.
            item.Model = new Models.Shared.ItemReceipt.ItemReceiptItemLocationInfoModel { SaleOrder = SaleOrder };
            item.ParentViewModel = ParentViewModel;
            item.ParentGroup = this;
            item.Initialize().Forget();
            Items.Add(item);
        }

        private void OpenTransaction(Models.Shared.Base.NameDescriptionDto model)
        {
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id).Forget();
        }

        /// <summary>
        /// Example: with SaleOrderQty 10 and other rows holding 4 and 3, the result is 3. In the
        /// default group SaleOrderQty is null, so the result is 0 minus the other rows.
        /// </summary>
        public decimal GetAvailableQty(ItemReceiptItemWarehouseInfoItemViewModel itemViewModel)
        {
            decimal qty = Items.Where(x => x != itemViewModel).ToList().Sum(x => x.Qty ?? 0);
            return (SaleOrderQty ?? 0) - qty;
        }

        #endregion
    }
}
