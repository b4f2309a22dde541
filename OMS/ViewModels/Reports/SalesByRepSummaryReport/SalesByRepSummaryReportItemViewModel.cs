/*
 * Presents one sales-rep summary row of the report, passing the list item model's figures through
 * as read-only properties while keeping selection state and a link to the owning report view model
 * on the row.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System.Collections.Generic;
using System.Linq.Expressions;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Reports.SalesByRepSummaryReport
{
    public class SalesByRepSummaryReportItemViewModel : NotificationObject<CustomerSalesRepSummaryListItemDto>, IBaseListItemModel
    {
        private WeakReferenceEx<SalesByRepSummaryReportViewModel> _parentViewModel;
        private bool _selected;

        public SalesByRepSummaryReportViewModel ParentViewModel
        {
            // Null until a parent is assigned.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SalesByRepSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            // Stores the value on the model's Id, which the getter reads back.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string SalesRepName => Model.Name;

        public IList<NameDto> AltSalesReps => Model.AltSalesReps;

        public decimal? QtySold => Model.QtySold;

        /// <summary>
        /// Maps to the model's OrderSales; Total below maps to TotalAmount.
        /// </summary>
        public decimal? TotalSales => Model.OrderSales;

        public decimal? QtyReturned => Model.QtyReturned;

        public decimal? TotalCredits => Model.TotalCredits;

        public decimal? DiscountTotal => Model.DiscountTotal;

        public decimal? Total => Model.TotalAmount;

        public decimal? OpenBalance => Model.OpenBalance;

        public decimal? SalesCount => Model.SalesCount;

        public decimal? CreditsCount => Model.CreditsCount;

        public decimal? ExcludedItemSales => Model.ExcludedItemSales;

        #region ISelectableItemViewModel Members

        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;
            // Selection is kept on this row only, so the change notification is not raised on the
            // model; SetSelection is the only way to change it.
            RaisePropertyChanged(() => Selected, raiseOnModel: false);
        }

        #endregion

    }
}
