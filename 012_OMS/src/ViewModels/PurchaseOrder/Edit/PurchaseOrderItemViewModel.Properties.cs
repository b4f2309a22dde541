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
    }
}
