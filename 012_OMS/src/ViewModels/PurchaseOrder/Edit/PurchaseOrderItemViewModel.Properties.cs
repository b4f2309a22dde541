using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// The setter helper the line's model-backed properties call, written from its callers
    /// (Qty, Amount, QtyCasePack, CasePack, CasePerPallet, NumberOfPallets) and the field-need flags set on load.
    /// </summary>
    public partial class PurchaseOrderItemViewModel
    {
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
    }
}
