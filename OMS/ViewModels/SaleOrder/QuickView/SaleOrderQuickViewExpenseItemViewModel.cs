/*
 * Shows one sales order expense line in the quick view as read-only values taken from the wrapped
 * SaleOrderItemModel, with only Amount computed here. Every getter reads Model without a null
 * check, so Model must be assigned before any property is read.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Shared.Common.Helpers;

namespace OMS.ViewModels.SaleOrder.QuickView
{
    /// <summary>
    /// Read-only view model for an expense line in the sales order quick view.
    /// </summary>
    public class SaleOrderQuickViewExpenseItemViewModel : EditViewModel<SaleOrderItemModel>
    {
        #region Private Members
        #endregion

        #region Constructors

        /// <summary>
        /// The constructor keeps no state of its own and hands every service to the EditViewModel
        /// base.
        /// </summary>
        public SaleOrderQuickViewExpenseItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter raises no change notification, unlike properties written through SetProperty.
        /// </summary>
        public bool Selected { get; set; }

        public string ItemName => Model.Item?.Name;

        public List<OrderDescriptionModel> Descriptions => Model.Descriptions;

        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

        /// <summary>
        /// Ordered is the model's Qty under another name, and Amount uses it as one factor, with
        /// null taken as zero.
        /// </summary>
        public decimal? Ordered => Model.Qty;

        public string UnitOfMeasure => Model.UnitOfMeasure?.Abbreviation;

        public decimal? ActualCost => Model.ActualCost;
        
        public decimal? ExpenseActualCostByLinkedDocuments => Model.ExpenseActualCostByLinkedDocuments;

        /// <summary>
        /// Rate is the other factor of Amount, so a null rate gives an Amount of 0 rather than
        /// null.
        /// </summary>
        public decimal? Rate => Model.Rate;

        /// <summary>
        /// The amount is recalculated from rate times quantity, with nulls treated as zero, rather
        /// than taken from the stored model amount. Midpoints round away from zero, for example 2.5
        /// × 1.005 = 2.5125.
        /// </summary>
        public decimal Amount => RoundHelper.RoundTotal(Rate.GetValueOrDefault() * Ordered.GetValueOrDefault(), MidpointRounding.AwayFromZero);

        public SaleOrderItemStatus Status => Model.Status;

        public bool VoidedByPurchaseOrderItem => Model.VoidedByPurchaseOrderItem;

        /// <summary>
        /// This flag is passed through unchanged, and nothing in this class uses it to leave Amount
        /// out of any sum.
        /// </summary>
        public bool IncludeInSOTotal => Model.IncludeInSOTotal;

        public bool IncludeInPDF => Model.IncludeInPDF;

        public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;
        #endregion

        #region Commands Handlers
        #endregion

        #region Commands
        #endregion

        #region Public Methods
        #endregion
    }
}
