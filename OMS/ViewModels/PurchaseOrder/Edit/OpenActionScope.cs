using System;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// A block with an opening and a closing action, so a <c>using</c> around a setter or handler
    /// runs the closing action on every way out, early returns included. Used
    /// in PurchaseOrderItemViewModel: BeforeAction runs as soon as the initializer gives it (the
    /// scope opens), and its result is handed to AfterAction on dispose; AfterActionVoid also runs
    /// on dispose.
    /// </summary>
    public sealed class OpenActionScope : IDisposable
    {
        private Func<bool, bool> _beforeAction;
        private bool _isValid = true;
        private bool _disposed;

        public Func<bool, bool> BeforeAction
        {
            get => _beforeAction;
            set
            {
                _beforeAction = value;
                if (value != null)
                {
                    _isValid = value(_isValid);
                }
            }
        }

        public Func<bool, bool> AfterAction { get; set; }

        public Action AfterActionVoid { get; set; }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            AfterAction?.Invoke(_isValid);
            AfterActionVoid?.Invoke();
        }
    }
}
