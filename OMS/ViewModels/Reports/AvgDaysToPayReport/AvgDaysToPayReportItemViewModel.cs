/*
 * Wraps one row of the average-days-to-pay report for display. Every data property reads straight
 * from the DTO held in Model, and only Id writes back to it. The selection flag is kept in this
 * view model, not in the DTO. The parent report view model is held through a WeakReferenceEx
 * wrapper whose Target is what the getter returns.
 */
using OMS.Models.Shared.Reports.AvgDaysToPay;
using OMS.Shared.Common;
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Reports.AvgDaysToPayReport
{
    public class AvgDaysToPayReportItemViewModel : NotificationObject<AvgDaysToPayReportListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<AvgDaysToPayReportViewModel> _parentViewModel;
        private bool _selected;

        public AvgDaysToPayReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment builds a new wrapper rather than updating the old one.
            set => _parentViewModel = new WeakReferenceEx<AvgDaysToPayReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }
        public bool Selected => _selected;
        
        public BusinessObjectType OrderType => Model.Type;
        public DateTime? DueDate => Model.DueDate;
        public string OrderNumber => Model.Number;
        public string Memo => Model.Memo;
        public string AccountName => Model.AccountName;
        public decimal Amount => Model.Amount;
        public DateTime? Date => Model.Date;
        public DateTime? PaidDate => Model.PaidDate;
        public int? DaysToPay => Model.DaysToPay;
        public string CustomerName => Model.CustomerName;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Writes through the interface go to SetSelection, so a selection set there raises the
        /// same change notification as a direct SetSelection call.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
