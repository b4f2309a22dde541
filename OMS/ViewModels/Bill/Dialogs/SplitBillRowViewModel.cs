/*
 * Holds one bill item's limits and its typed split quantity; each quantity change raises
 * notifications the dialog uses to re-check saving.
 */
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Bill.Dialogs
{
    public class SplitBillRowViewModel : NotificationObject
    {
        private decimal _splitQty;

        public long BillItemId { get; set; }
        public string ItemName { get; set; }
        public decimal MaxQty { get; set; }
        public decimal ItemCost { get; set; }

        public decimal SplitQty
        {
            get => _splitQty;
            set
            {
                SetProperty(() => SplitQty, ref _splitQty, value);
                // IsValid is computed, so its change must be announced explicitly.
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        /// <summary>
        /// With MaxQty 3: 0 and 4 fail, 2.5 passes.
        /// </summary>
        public bool IsValid => SplitQty > 0m && SplitQty <= MaxQty;
    }
}
