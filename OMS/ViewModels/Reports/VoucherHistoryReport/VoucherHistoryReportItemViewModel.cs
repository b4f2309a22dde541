/*
 * Wraps one voucher history record as a grid row. It passes the record's fields through read-only,
 * and only Id writes back to the model. Selection is read-only on the class but writable through
 * the selectable-item interface, with both paths going through SetSelection. The parent report is
 * held through a weak reference.
 */
using System;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Models.Shared.Reports.Voucher;

namespace OMS.ViewModels.Reports.VoucherHistoryReport
{
    public class VoucherHistoryReportItemViewModel: NotificationObject<VoucherHistoryListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<VoucherHistoryReportViewModel> _parentViewModel;
        
        private bool _selected;

        #region Props

        public VoucherHistoryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment creates a new weak reference, so the row does not keep the report
            // alive.
            set => _parentViewModel = new WeakReferenceEx<VoucherHistoryReportViewModel>(value);
        }
        
        public long? Id
        {
            get => Model.Id;
            // Writes the new value into Model.Id and raises change for Id.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string VoucherNumber => Model.Number;

        public DateTime Date => Model.Date;

        public decimal? Amount => Model.Amount;

        public decimal? OpenBalance => Model.OpenBalance;
        /// <summary>
        /// Exposes the warehouse name stored on the record.
        /// </summary>
        public string CanBeUsedOnlyAt => Model.WarehouseName;

        public bool Selected => _selected;
        
        public void SetSelection(bool value)
        {
            _selected = value;
            // Raises change even when the value is unchanged.
            RaisePropertyChanged(() => Selected, false, true);
        }

        /// <summary>
        /// Explicit implementation, so callers holding only the interface can set selection while
        /// the class's own Selected stays read-only.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        #endregion
    }
}
