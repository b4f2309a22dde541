/*
 * Wraps one expiration-date report row for binding. Every data property reads straight from the
 * DTO. The row also keeps its own selection flag and a weak link back to the owning report.
 * Changing the selection raises a notification for Selected, whether the change comes through
 * SetSelection or through the ISelectableItemViewModel interface.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.ExpirationDateReport
{
    public class ExpirationDateReportItemViewModel : NotificationObject<ExpirationDateReportItemDto>, ISelectableItemViewModel
    {
        /// <summary>
        /// Holds the owning report weakly so that a row does not keep the report alive; the getter
        /// yields null until a parent has been assigned.
        /// </summary>
        private WeakReferenceEx<ExpirationDateReportViewModel> _parentViewModel;
        private bool _selected;

        public ExpirationDateReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ExpirationDateReportViewModel>(value);
        }

        public bool Selected => _selected;
        public long ItemId => Model.ItemId;
        public string ItemName => Model.ItemName;
        public string ItemDescription => Model.ItemDescription;
        public string Sku => Model.Sku;
        public DateTime? ExpirationDate => Model.ExpirationDate;
        public int? DaysToExpire => Model.DaysToExpire;
        public decimal? Qty => Model.Qty;
        public decimal? AllocatedQty => Model.AllocatedQty;
        public decimal? AvailableQty => Model.AvailableQty;
        /// <summary>
        /// Yields null instead of throwing when the row has no unit of measure.
        /// </summary>
        public string UomAbbreviation => Model.UnitOfMeasure?.Abbreviation;
        public string Warehouse => Model.Warehouse;
        public string InventoryLocation => Model.InventoryLocation;
        public ExpirationDateReportStatus Status => Model.Status;
        public IList<NameDto> SourceNumbers => Model.SourceNumbers;
        public IList<NameDto> LotNumbers => Model.LotNumbers;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Setting through the interface updates only this row and raises Selected; unlike the gift
        /// card row, it does not call back into the parent report.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
