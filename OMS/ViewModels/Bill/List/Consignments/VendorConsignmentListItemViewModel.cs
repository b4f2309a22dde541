/*
 * Wraps one vendor consignment DTO as a row of the consignments list. Every display property reads
 * straight from Model, so the row shows whatever DTO the parent assigns to it. Selection lives in
 * a private flag that changes only through SelectInternal, which also raises change notice for
 * Selected. The public Selected is read-only, while writes made through ISelectableItemViewModel
 * are routed to SelectInternal.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace OMS.ViewModels.Bill.List.Consignments
{
    public class VendorConsignmentListItemViewModel : EditViewModel<VendorConsignmentDto>, ISelectableItemViewModel
    {
        /// <summary>
        /// Held through WeakReferenceEx; ParentViewModel yields null while no parent has been set,
        /// because the field is then null.
        /// </summary>
        private WeakReferenceEx<VendorConsignmentsViewModel> _parentViewModel;
        private bool _selected;

        public VendorConsignmentListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
           : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public VendorConsignmentsViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<VendorConsignmentsViewModel>(value); }
        }

        public bool Selected => _selected;
        bool ISelectableItemViewModel.Selected { get => _selected; set => SelectInternal(value); }
        public long? Id => this.Model.Id;
        public string Name => this.Model.Name;
        public string UnitOfMeasure => this.Model.UnitOfMeasure;
        public string ItemName => this.Model.ItemName;
        public string VendorName => this.Model.VendorName;
        public decimal ReceivedQty => this.Model.ReceivedQty;
        public decimal? SoldQty => this.Model.SoldQty;
        public decimal? RemainingQty => this.Model.RemainingQty;


        /// <summary>
        /// Order 0 requires SellingQty to be no more than RemainingQty, and Order 1 requires it not
        /// to be negative; with RemainingQty 5, a SellingQty of 6 fails the first rule. The
        /// parent's CanCreateBill calls Validate on every row.
        /// </summary>
        [LessThanOrEqualsNumericRuleAttribute(Order = 0, OppositeProperty = nameof(RemainingQty))]
        [NotNegativeRuleAttribute(Order = 1)]
        public decimal? SellingQty => this.Model.SellingQty;
        public string Description => this.Model.Description;
        public DateTime? OrderDate => this.Model.OrderDate;
        public string Warehouse => this.Model.Warehouse;
        public IList<string> Lots => this.Model.Lots;
        public decimal CustomerConsignmentQty => this.Model.CustomerConsignmentQty;
        public decimal InReviewInvoiceQty => this.Model.InReviewInvoiceQty;
        public decimal AvailableQty => this.Model.AvailableQty;

        /// <summary>
        /// Sets the flag without telling the parent. The parent's LoadInternal uses this to tick
        /// rows when SelectAll is on.
        /// </summary>
        public void SelectInternal(bool value)
        {
            this._selected = value;
            this.RaisePropertyChanged(() => this.Selected);
        }
    }
}
