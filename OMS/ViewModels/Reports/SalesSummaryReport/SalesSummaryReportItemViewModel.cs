/*
 * Wraps one sales summary row (a date and an order total read from the model) for display in a
 * list, with a selection flag and an Id. The parent report view model is held only through a
 * WeakReferenceEx wrapper. Selection changes go through SetSelection, which raises a change
 * notification, and the interface setter routes there too.
 */
using System;
using System.Linq.Expressions;
using OMS.Models.Shared.Reports.SalesSummary;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;


namespace OMS.ViewModels.Reports.SalesSummaryReport
{
    public class SalesSummaryReportItemViewModel : EditViewModel<SalesSummaryListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {

        #region Private members


        private bool _selected;        // selected in grid list
        private WeakReferenceEx<SalesSummaryReportViewModel> _parentViewModel;

        #endregion


        #region Constructor

        public SalesSummaryReportItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion


        #region Public members

        public SalesSummaryReportViewModel ParentViewModel
        {
            // Gives null if the setter was never called.
            get { return this._parentViewModel?.Target; }
            // Every set replaces the previous wrapper with a new one.
            set { this._parentViewModel = new WeakReferenceEx<SalesSummaryReportViewModel>(value); }
        }

        #region SalesSummaryListItemDto Properties

        public DateTime Date
        {
            get { return this.Model.Date; }
        }

        public decimal OrderTotal
        {
            get { return this.Model.OrderTotal; }
        }

        #endregion

        public bool Selected
        {
            get { return _selected; }
        }

        /// <summary>
        /// Raises the notification even when the value is unchanged.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            this.RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Interface callers can write Selected, but the public property stays read-only and still
        /// notifies.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
        #endregion

        #region IBaseListItemModel

        /// <summary>
        /// Forwards both directions to the class's own Id.
        /// </summary>
        long? IIdModel.Id
        {
            get { return Id; }
            set { Id = value; }
        }

        #endregion
    }
}
