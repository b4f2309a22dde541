/*
 * Wraps one inventory details report row for display. The read-only properties pass straight
 * through to the wrapped DTO, and Id is stored back on the model through SetProperty. Selection
 * state lives only in this view model, and both selection paths go through SetSelection so that
 * every change raises a notification.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.InventoryDetailsReport
{
    public class InventoryDetailsReportItemViewModel : NotificationObject<InventoryDetailsReportListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        #region Properties

        private WeakReferenceEx<InventoryDetailsReportViewModel> _parentViewModel;
        public InventoryDetailsReportViewModel ParentViewModel
        {
            // Returns null until a parent is assigned, because the field starts out null.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InventoryDetailsReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            // The value is stored on Model rather than in a field here, so the getter and the DTO
            // always agree on the Id.
            set => SetProperty (() => Id, () => Model.Id, Model, value);
        }      

        public string Name => Model.Name;
        public decimal Qty => Model.Qty;
        public string ListingQty => Model.ListingQty;
        public ItemStockInfoType Status => Model.Status;
        public string WarehouseName => Model.WarehouseName;

        public string OriginalWarehouseName => Model.OriginalWarehouseName;
        public string DestinationWarehouseName => Model.DestinationWarehouseName;
        public string TransferOrderNumber => Model.TransferOrderNumber;
        public TransferOrderStatus? TransferStatus => Model.TransferStatus;

        private bool _selected;
        /// <summary>
        /// Read-only in public; change it through SetSelection so that bindings are notified.
        /// </summary>
        public bool Selected => _selected;

        #endregion

        #region Methods
       
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The explicit interface implementation sends interface reads and writes through the same
        /// path as the public members, so code that only knows ISelectableItemViewModel still
        /// raises the notification.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        #endregion
    }
}
