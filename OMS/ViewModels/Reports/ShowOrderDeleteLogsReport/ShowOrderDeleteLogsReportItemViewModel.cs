/*
 * Wraps one order-deletion log record as a list row for binding, passing its fields through
 * read-only. Id is the one settable field and goes through SetProperty. The row keeps a weak link
 * to its owning report view model and a selection flag that changes only through SetSelection.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.ShowOrderDeleteLogsReport
{
    public class ShowOrderDeleteLogsReportItemViewModel : NotificationObject<OrderDeleteLogsReportListItemDto>, IBaseListItemModel
    {
        #region Members
        /// <summary>
        /// Held weakly so the row does not keep its parent alive; ParentViewModel returns null if
        /// the parent was never set or has been collected.
        /// </summary>
        private WeakReferenceEx<ShowOrderDeleteLogsReportViewModel> _parentViewModel;
        private bool _selected;
        #endregion

        public ShowOrderDeleteLogsReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ShowOrderDeleteLogsReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public long? OmsId => Model.OmsId;

        public BusinessObjectType OmsType => Model.OmsType;

        public DateTime? DeletedDate => Model.DeletedDate;

        public DateTime? OrderDate => Model.OrderDate;

        public string UserName => Model.DeletedByUserName;

        public decimal? OrderAmount => Model.Amount;

        public string OrderNumber => Model.Number;

        public string OrderJsonModel => Model.OrderJsonModel;

        public string WarehouseName => Model.WarehouseName;

        public string CustomerName => Model.CustomerName;

        public string VendorName => Model.VendorName;

        public string DeletionReasonName => Model.DeletionReasonName;

        public string Notes => Model.Notes;

        /// <summary>
        /// This has no setter, so any selection change must go through SetSelection, which also
        /// raises the notification.
        /// </summary>
        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;

            // This is raised on every call, even when the value is unchanged, because no
            // comparison is made first.
            RaisePropertyChanged(() => Selected);
        }
    }
}
