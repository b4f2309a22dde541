using System.Collections.Generic;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// The setter helper the line's model-backed properties call, for its callers
    /// (Qty, Amount, QtyCasePack, CasePack, CasePerPallet, NumberOfPallets) and the field-need flags set on load.
    /// </summary>
    public partial class PurchaseOrderItemViewModel
    {
        /// <summary>
        /// The price-agreement statuses of the line; a line that has any is left out of repricing.
        /// </summary>
        public IList<string> AllPAgremenetStatuses { get; set; } = new List<string>();

        /// <summary>
        /// Puts the item on this new line before the line is added to the order, with the quantity
        /// remembered for the order; the result tells whether it succeeded or what stopped it.
        /// </summary>
        public async System.Threading.Tasks.Task<PurchaseOrderItemPreparationResult> PrepareForAddingToPurchaseOrder(
            OMS.Models.Shared.Item.SellingItem.SellingItemModel item, UserSettingsModel settings, bool openPoRequests)
        {
            try
            {
                await SetItemAsync(item, openPoRequests: openPoRequests, qty: settings?.Qty);
                return new PurchaseOrderItemPreparationResult { Success = true };
            }
            catch (Exception e)
            {
                return new PurchaseOrderItemPreparationResult { Success = false, Error = e };
            }
        }

        /// <summary>
        /// Writes the value to the model property of the same name and raises the change. The
        /// callback runs only when the value actually changed; the result tells whether it did.
        /// </summary>
        private bool HandlePropertyChanged<T>(Expression<Func<T>> property, T value, Action onChanged = null)
        {
            if (!SetProperty(property, Model, value))
            {
                return false;
            }

            onChanged?.Invoke();

            return true;
        }

        /// <summary>
        /// The empty-item placeholder needs no quantity, cost or amount; a line with no selected
        /// item still requires them.
        /// </summary>
        private void UpdateFields()
        {
            _needQty = SelectedItem?.IsEmpty != true;
            _needCost = SelectedItem?.IsEmpty != true;
            _needAmount = SelectedItem?.IsEmpty != true;

            RaisePropertyChanged(() => NeedQty);
            RaisePropertyChanged(() => NeedCost);
            RaisePropertyChanged(() => NeedAmount);
        }

        /// <summary>
        /// Quantity from the case count (cases x units per case) through the carton manager,
        /// called by the CasePack setter before the case breakdown is derived again. The quantity
        /// goes to the model, so the Qty setter's received-qty prompt is not raised; Amount is
        /// refreshed explicitly.
        /// </summary>
        private void CalculateCaseQty()
        {
            var result = _cartonCaseManager.CalculateByCasePack(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
            Model.QtyCasePack = result.QtyCasePack;
            Model.Qty = result.OrderItemQty;
            Validate(() => Qty);
            RaisePropertyChanged(() => Qty);
            UpdateAmount();
        }

        /// <summary>
        /// The line was built for a new order, not loaded with a saved one.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// The vendor the line is ordered from.
        /// </summary>
        public OMS.Models.Shared.Vendor.VendorListDto Vendor { get; set; }

        /// <summary>
        /// The item's quantity on hand when the line was built.
        /// </summary>
        public decimal? QuantityOnHand { get; set; }

        /// <summary>
        /// The position of the request line this line was built from.
        /// </summary>
        public int? ParentRowNumber { get; set; }

        /// <summary>
        /// Where in the warehouse the line's quantity is put.
        /// </summary>
        public System.Collections.Generic.IList<OMS.Domain.Models.PurchaseOrders.PurchaseOrderItemLocationAllocationModel> InventoryLocationAllocations
        {
            get => Model.InventoryLocationAllocations;
            set => Model.InventoryLocationAllocations = value;
        }

        /// <summary>
        /// The line's custom field values.
        /// </summary>
        public ItemCustomFieldInfo CustomFieldInfo => new(this);

        /// <summary>
        /// The custom field values of a line, as its grid shows them.
        /// </summary>
        public class ItemCustomFieldInfo
        {
            private readonly PurchaseOrderItemViewModel _item;

            public ItemCustomFieldInfo(PurchaseOrderItemViewModel item)
            {
                _item = item;
            }

            /// <summary>
            /// Makes the grid read the line's custom field and dictionary values again.
            /// </summary>
            public void UpdateItemCustomFieldInfoList()
            {
                _item.RaisePropertyChanged(nameof(Fields));
                _item.RaisePropertyChanged(nameof(Dictionaries));
            }
        }
    }
}
