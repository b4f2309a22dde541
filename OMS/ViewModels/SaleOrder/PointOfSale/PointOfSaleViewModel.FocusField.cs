/*
 * Holds the focus requests that the view binds to for the customer, representative, item and
 * scan-item fields, plus commands that move the cursor to the customer and rep fields. Focus is
 * requested by assigning a new SetFocusModel (or true, for the rep field) through a private setter
 * that raises change notification. The Change methods write the backing fields without any
 * notification, so they update state without sending a new focus request.
 */
using MireDex.Client.Commands;
using OMS.View.Core.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    public partial class PointOfSaleViewModel
    {
        #region Property
        public SetFocusModel ItemFocusModel
        {
            get => _itemFocusModel;
            private set
            {
                _itemFocusModel = value;
                RaisePropertyChanged(() => ItemFocusModel);
            }
        }
        
        public SetFocusModel ScanItemFocusModel
        {
            get => _scanItemFocusModel;
            private set
            {
                _scanItemFocusModel = value;
                RaisePropertyChanged(() => ScanItemFocusModel);
            }
        }
        
        public SetFocusModel IsSelectCustomerFieldFocused
        {
            get => _isSelectCustomerFieldFocused;
            private set
            {
                _isSelectCustomerFieldFocused = value;
                RaisePropertyChanged(() => IsSelectCustomerFieldFocused);
            }
        }
        
        public bool IsRepFieldFocused
        {
            get => _isRepFieldFocused;
            private set
            {
                _isRepFieldFocused = value;
                RaisePropertyChanged(() => IsRepFieldFocused);
            }
        }

        #endregion

        #region Command
        
        public DelegateCommand SetCursorToCustomerFieldCommand => GetCommand(() => SetCursorToCustomerFieldCommand, SetCursorToCustomerField);
        
        public DelegateCommand SetCursorToRepFieldCommand => GetCommand(() => SetCursorToRepFieldCommand, SetCursorToRepField);

        public void ChangeIsRepFieldFocused(bool value)
        {
            _isRepFieldFocused = value;
        }

        public void ChangeIsSelectCustomerFieldFocused(bool value)
        {
            _isSelectCustomerFieldFocused = new SetFocusModel
            {
                Focus = value,
            };
        }
        #endregion

        #region Method
        private void SetCursorToCustomerField()
        {
            // A new SetFocusModel is created on every call, so the property notifies each time,
            // even if focus was already requested.
            IsSelectCustomerFieldFocused = new SetFocusModel(){Focus = true};
        }

        private void SetCursorToRepField()
        {
            IsRepFieldFocused = true;
        }
        #endregion
    }
}
